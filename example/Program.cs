/*
 * A console host that builds the camera controller over a worker and prints its events. It
 * reconnects the camera saved in settings, then runs one text command per input line until quit or
 * end of input. Frames arrive through an event and are kept in a shared field under a lock, so
 * commands can save the newest one. A failing command is reported and the loop goes on. On
 * leaving, the camera is stopped and the settings are saved.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Processing;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;

namespace Mars.inPhoto.Wdm.Example
{
    // Does the host program's part: joins the module to a worker and drives it from standard input.
    internal static class Program
    {
        /// <summary>
        /// Writes the finished capture as a PNG file at the path given in the capture command.
        /// </summary>
        private class FileDestination : ICaptureDestination
        {
            private readonly string path;

            public FileDestination(string path) { this.path = path; }

            public void Save(Bitmap image) { image.Save(path, ImageFormat.Png); }
        }

        /// <summary>
        /// Guards lastFrame between the frame event and the preview command.
        /// </summary>
        private static readonly object frameLock = new object();
        private static Bitmap lastFrame;

        private static void Main()
        {
            var controller = new ApplicationController(new Worker());
            controller.ConfigureWorker();
            controller.SetLiveViewSize(new Size(640, 480));
            controller.NextPreviewFrame += frame =>
            {
                // The handler keeps each new frame and disposes the one it replaces, so only the
                // newest is held.
                lock (frameLock) { if (lastFrame != null) lastFrame.Dispose(); lastFrame = frame; }
            };
            controller.CameraConnected += name => Console.WriteLine("connected: {0}, {1}x{2}", name,
                controller.PreviewFrameSize.Width, controller.PreviewFrameSize.Height);
            controller.CameraDisconnected += (expected, message) =>
                Console.WriteLine(message == null ? "disconnected" : "disconnected: " + message);
            controller.CaptureCompleted += result =>
                Console.WriteLine("captured: {0}x{1}", result.Size.Width, result.Size.Height);

            var cameras = new CameraList().Get();
            // Reconnects the camera whose ID equals the saved CameraName; with no match the
            // program starts unconnected until connect is used.
            var saved = cameras.FirstOrDefault(c => c.ID == CoreSettings.Default.CameraName);
            if (saved != null) controller.ConnectCamera(saved);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                try
                {
                    int number;
                    switch (words[0])
                    {
                        case "list":
                            // connect indexes whichever list was fetched last, so the numbers
                            // printed here stay valid until the next list.
                            cameras = new CameraList().Get();
                            for (var i = 0; i < cameras.Count; i++) Console.WriteLine("{0}: {1}", i, cameras[i].Name);
                            break;
                        case "connect":
                            // An out-of-range or non-numeric index is reported rather than thrown.
                            if (int.TryParse(words[1], out number) && number >= 0 && number < cameras.Count)
                                controller.ConnectCamera(cameras[number]);
                            else Console.WriteLine("no camera {0}; see list", words[1]);
                            break;
                        case "size": controller.SetLiveViewSize(new Size(int.Parse(words[1]), int.Parse(words[2]))); break;
                        case "preview":
                            lock (frameLock)
                            {
                                // Saving under the lock keeps the event from disposing the frame
                                // mid-save.
                                if (lastFrame == null) Console.WriteLine("no frame yet");
                                else lastFrame.Save(words[1], ImageFormat.Png);
                            }
                            break;
                        case "capture":
                            // A true result is reported as no frame yet.
                            if (controller.CaptureImage(new FileDestination(words[1]))) Console.WriteLine("no frame yet");
                            break;
                        case "left": controller.RotateLeft(); break;
                        case "right": controller.RotateRight(); break;
                        case "reset": controller.RotationReset(); break;
                        case "tracking":
                            // Any word other than on turns tracking off; the setting is changed
                            // before SetDetectorOptions is called.
                            CoreSettings.Default.EnableFaceTracking = words[1] == "on";
                            controller.SetDetectorOptions();
                            break;
                        case "exposure": controller.EnableExposureControl(words[1] == "on"); break;
                        case "pause": controller.Pause(); break;
                        case "resume": controller.Resume(); break;
                        // IntPtr.Zero passes no parent window.
                        case "settings": controller.ShowCameraSettings(IntPtr.Zero); break;
                        case "format": controller.ShowCameraFormat(IntPtr.Zero); break;
                        case "status":
                            Console.WriteLine("{0}, camera {1}, frame {2}x{3}",
                                controller.IsCameraConnected ? "connected" : "not connected", controller.CurrentCameraID,
                                controller.PreviewFrameSize.Width, controller.PreviewFrameSize.Height);
                            break;
                        case "stop": controller.Stop(); break;
                        default: Console.WriteLine("unknown command: {0}", words[0]); break;
                    }
                }
                catch (Exception e)
                {
                    // A missing argument makes words[1] or words[2] throw, as does a bad number
                    // for size; the message is printed after the command word and the loop
                    // continues.
                    Console.WriteLine("{0}: {1}", words[0], e.Message);
                }
            }
            // Reached after quit or end of input, so in either case the camera stops and the
            // settings are saved.
            controller.Stop();
            CoreSettings.Default.Save();
        }
    }
}
