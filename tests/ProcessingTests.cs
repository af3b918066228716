/*
 * Checks the processing chain on frames from file cameras: face tracking that fits the preview to
 * the live-view size, detector options, rotation and its saved setting, the demo mark, full-size
 * captures and exposure control. Captures go to a Destination that only keeps the saved bitmap, so
 * a test can read the photo's pixels and compare them with the picture it expects.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Mars.Common;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Protection;
using Xunit;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;

namespace Tests
{
    public class ProcessingTests : CameraTest
    {
        private class Destination : ICaptureDestination
        {
            /// <summary>
            /// Set by Save; tests read its pixels after CaptureImage returns.
            /// </summary>
            public Bitmap Photo;

            public void Save(Bitmap image) { Photo = image; }
        }

        [Fact]
        public void FaceIsTrackedOnAPreviewFittedToTheLiveViewSize()
        {
            Connect("face", FacePicture());

            var frame = NextFrame();
            // With a face found, the 640x480 frame is scaled by 0.5 to the 320x240 live view.
            Assert.Equal(new Size(320, 240), frame.Size);
            // The picture holds only blue and skin colours, so lime and red pixels can only come
            // from marks drawn on the frame.
            Assert.True(Contains(frame, Color.Lime));
            Assert.True(Contains(frame, Color.Red));
        }

        [Fact]
        public void DetectorOptionsSkipFaceTracking()
        {
            Connect("face", FacePicture());

            // SetDetectorOptions applies the changed setting; without tracking the frame keeps its
            // 640x480 size and gets no lime mark.
            CoreSettings.Default.EnableFaceTracking = false;
            Controller.SetDetectorOptions();

            var frame = NextFrame();
            Assert.Equal(new Size(640, 480), frame.Size);
            Assert.False(Contains(frame, Color.Lime));
        }

        [Fact]
        public void RotationTurnsLiveViewAndIsSaved()
        {
            // A portrait live view, so only a turned picture fills it exactly.
            Controller.SetLiveViewSize(new Size(480, 640));
            Connect("face", FacePicture());

            // RotateRight turns 640x480 into 480x640 and saves Rotate90FlipNone to settings.
            Controller.RotateRight();
            var frame = NextFrame();
            // Only a face found in the turned picture fits it to 480x640 and draws it.
            Assert.Equal(new Size(480, 640), frame.Size);
            Assert.True(Contains(frame, Color.Lime));
            Assert.Equal(RotateFlipType.Rotate90FlipNone, CoreSettings.Default.Rotation);
            // From 90, two left turns give 270.
            Controller.RotateLeft();
            Controller.RotateLeft();
            Assert.Equal(RotateFlipType.Rotate270FlipNone, CoreSettings.Default.Rotation);
            Controller.RotationReset();
            Assert.Equal(RotateFlipType.RotateNoneFlipNone, CoreSettings.Default.Rotation);
            // The unturned 640x480 picture fitted into 480x640: scale is the smaller of 480/640
            // and 640/480, so 0.75, giving 480x360.
            Assert.Equal(new Size(480, 360), NextFrame().Size);

            CoreSettings.Default.Rotation = RotateFlipType.Rotate90FlipNone;
            // ApplyRotationSettings brings the setting written directly above into the running
            // processing.
            Controller.ApplyRotationSettings();
            Assert.Equal(new Size(480, 640), NextFrame().Size);
        }

        [Fact]
        public void DemoTextMarksTheLiveView()
        {
            // The run is expected to be in demo mode, which marks the live view with light grey
            // 192,192,192.
            Assert.True(ProtectionStatus.DemoMode);
            Connect("wall", Picture(Color.Gray));

            Assert.True(Contains(NextFrame(), Color.FromArgb(192, 192, 192)));
        }

        [Fact]
        public void CaptureGivesTheTurnedFullPhotoWithoutDrawings()
        {
            CaptureResult reported = null;
            Controller.CaptureCompleted += result => reported = result;
            Connect("face", FacePicture());
            Controller.RotateRight();
            // Waits for a frame processed after the turn, so the capture uses the new rotation.
            NextFrame().Dispose();

            var destination = new Destination();
            // With a camera, CaptureImage returns false here; with none it returns true.
            Assert.False(Controller.CaptureImage(destination));

            var expected = FacePicture();
            expected.RotateFlip(RotateFlipType.Rotate90FlipNone);
            Assert.Equal(expected.Size, destination.Photo.Size);
            // Every eighth pixel of the photo must match the turned source exactly, so no tracking
            // marks or demo text may be on it.
            for (var x = 0; x < expected.Width; x += 8)
                for (var y = 0; y < expected.Height; y += 8)
                    Assert.Equal(expected.GetPixel(x, y).ToArgb(), destination.Photo.GetPixel(x, y).ToArgb());
            Assert.Same(destination, reported.Destination);
            Assert.Equal(expected.Size, reported.Size);
            // The capture leaves no files in the application's temp folder.
            Assert.Empty(Directory.GetFiles(AppInfo.TempDir));
        }

        [Fact]
        public void ExposureControlBringsADarkPhotoToMidGrey()
        {
            Connect("dark", Picture(Color.FromArgb(30, 30, 30)));
            NextFrame().Dispose();

            // Without exposure control the captured grey equals the picture's 30.
            Assert.Equal(30, CapturedGrey());
            Controller.EnableExposureControl(true);
            // With it the photo is brought near mid-grey, within 126 to 130.
            Assert.InRange(CapturedGrey(), 126, 130);
        }

        private int CapturedGrey()
        {
            var destination = new Destination();
            Controller.CaptureImage(destination);
            // Reads the middle pixel of the 640x480 photo; the picture is flat grey, so one
            // channel gives the level.
            return destination.Photo.GetPixel(320, 240).G;
        }
    }
}
