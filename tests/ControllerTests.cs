/*
 * Drives the controller against file cameras and checks connection state, frame delivery, pause
 * and resume, camera switching, loss of a camera and behaviour with no camera. Events arrive as
 * "connected name" or "disconnected expected message" strings through the base class queue.
 * Console output is captured to read what the settings and format pages show.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    public class ControllerTests : CameraTest
    {
        [Fact]
        public void ConnectReportsCameraAndDeliversOwnedFrames()
        {
            Connect("desk", Picture(Color.Gray));

            Assert.True(Controller.IsCameraConnected);
            // The camera ID is the image file's full path, and it is stored as the saved camera
            // name.
            Assert.Equal(Path.Combine(Folder, "desk.png"), Controller.CurrentCameraID);
            Assert.Equal(Controller.CurrentCameraID, Mars.inPhoto.Core.Properties.Settings.Default.CameraName);
            Assert.Equal(new Size(640, 480), Controller.PreviewFrameSize);
            // The grey picture has no face, so frames keep the 640x480 camera size; a frame read
            // after later ones arrived is still usable, so it is the subscriber's own.
            NextFrame().Dispose();
            Assert.Equal(new Size(640, 480), NextFrame().Size);
        }

        [Fact]
        public void ModuleFrameSettingsReachTheDeviceAndItsFormatPage()
        {
            // Set before connecting so the device opens with them; with the base class's empty
            // size the preview kept the picture's 640x480.
            Mars.inPhoto.Wdm.Properties.Settings.Default.FrameSize = new Size(320, 200);
            Mars.inPhoto.Wdm.Properties.Settings.Default.Bpp = 32;
            Connect("desk", Picture(Color.Gray));

            Assert.Equal(new Size(320, 200), Controller.PreviewFrameSize);
            // The format page is expected to print the camera name, size and depth set above.
            Assert.Equal("Format of desk: 320x200, 32 bpp", ConsoleOutput(() => Controller.ShowCameraFormat(IntPtr.Zero)));
            Assert.Contains("desk", ConsoleOutput(() => Controller.ShowCameraSettings(IntPtr.Zero)));
        }

        [Fact]
        public void PauseStopsFramesAndResumeRestartsThem()
        {
            Connect("desk", Picture(Color.Gray));

            Controller.Pause();
            // Lets frames already in flight arrive, so AssertNoFrames drains them before its own
            // wait.
            Thread.Sleep(300);
            AssertNoFrames();
            Controller.Resume();
            NextFrame().Dispose();
        }

        [Fact]
        public void StopAndAnotherConnectReleaseTheCamera()
        {
            Connect("desk", Picture(Color.Gray));

            // Connecting a second camera first releases the first: an expected disconnect with an
            // empty message, then the new connection.
            Controller.ConnectCamera(AddCamera("door", Picture(Color.Gray)));
            Assert.Equal("disconnected True ", NextEvent());
            Assert.Equal("connected door", NextEvent());
            Controller.Stop();

            // Stop gives its own expected disconnect and clears the connection state.
            Assert.Equal("disconnected True ", NextEvent());
            Assert.False(Controller.IsCameraConnected);
            Assert.Null(Controller.CurrentCameraID);
            AssertNoFrames();
        }

        [Fact]
        public void LostCameraIsReportedOnceAndLeavesTheNextCameraAlone()
        {
            Connect("desk", Picture(Color.Gray));

            var desk = Path.Combine(Folder, "desk.png");
            // Taking the image file away makes the running device fail as a lost camera would.
            File.Move(desk, desk + ".lost");

            Assert.Equal("disconnected False Camera error: Camera device is disconnected", NextEvent());
            Assert.False(Controller.IsCameraConnected);
            // The lost device has stopped: its file put back is not read (its access time stays).
            File.SetLastAccessTime(desk + ".lost", new DateTime(2000, 1, 1));
            File.Move(desk + ".lost", desk);
            Thread.Sleep(500);
            Assert.Equal(2000, File.GetLastAccessTime(desk).Year);
            // The wait after connecting checks that the lost camera is not reported again and that
            // the new one is not disturbed.
            Connect("door", Picture(Color.Gray));
            Thread.Sleep(1500);
            Assert.Empty(Events);
            Assert.True(Controller.IsCameraConnected);
        }

        [Fact]
        public void WithoutCameraNothingHappens()
        {
            // With no camera, capture returns true and the other calls return quietly; nothing is
            // printed and no event is raised.
            Assert.True(Controller.CaptureImage(null));
            Controller.Pause();
            Controller.Resume();
            Controller.Stop();
            Assert.Equal("", ConsoleOutput(() =>
            {
                Controller.ShowCameraSettings(IntPtr.Zero);
                Controller.ShowCameraFormat(IntPtr.Zero);
            }));
            Assert.Empty(Events);
        }

        private void AssertNoFrames()
        {
            Bitmap frame;
            while (Frames.TryTake(out frame)) frame.Dispose();
            // After draining, no new frame may arrive within 500 ms.
            Assert.False(Frames.TryTake(out frame, 500));
        }

        private static string ConsoleOutput(Action action)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            action();
            Console.SetOut(console);
            // Trim drops surrounding whitespace such as a trailing newline, so an empty result
            // means nothing was printed.
            return output.ToString().Trim();
        }
    }
}
