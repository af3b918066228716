/*
 * Gives each test a temporary folder whose PNG files the camera module lists as cameras. It also
 * gives each test a controller wired to queues that collect its preview frames and its connect and
 * disconnect events. Tests add or connect cameras through AddCamera and Connect, then block on
 * NextEvent or NextFrame, each with a five-second limit. Shared static settings are reset in the
 * constructor because tests write to them, and Dispose stops the controller before deleting the
 * folder.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Wdm;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // A folder of image cameras and a controller joined to a worker as the host program does it.
    public abstract class CameraTest : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        protected readonly ApplicationController Controller;
        protected readonly BlockingCollection<Bitmap> Frames = new BlockingCollection<Bitmap>();
        protected readonly BlockingCollection<string> Events = new BlockingCollection<string>();

        protected CameraTest()
        {
            Directory.CreateDirectory(Folder);
            // Points camera discovery at the temporary folder, before the first CameraList or
            // controller below is made.
            Environment.SetEnvironmentVariable("VIDEO_INPUT_DEVICES", Folder);
            // Settings are process-wide singletons that earlier tests change, so each one used is
            // reset here; this is also why test parallelization is off.
            var settings = Mars.inPhoto.Core.Properties.Settings.Default;
            settings.Rotation = RotateFlipType.RotateNoneFlipNone;
            settings.EnableFaceDetection = settings.EnableFaceTracking = settings.EnableImageProcessing = true;
            settings.FaceTrackingSpeed = 0.5;
            Mars.inPhoto.Wdm.Properties.Settings.Default.FrameSize = Size.Empty;
            Mars.inPhoto.Wdm.Properties.Settings.Default.Bpp = 0;
            Mars.inPhoto.Wdm.Properties.Settings.Default.CameraCheckInterval = 300;
            Controller = new ApplicationController(new Worker());
            Controller.ConfigureWorker();
            // Default live view; a frame is fitted to it only when a face is found, so plain
            // pictures arrive at 640x480.
            Controller.SetLiveViewSize(new Size(320, 240));
            // Each delivered bitmap is queued for the test, which then owns and disposes it.
            Controller.NextPreviewFrame += Frames.Add;
            Controller.CameraConnected += name => Events.Add("connected " + name);
            Controller.CameraDisconnected += (expected, message) => Events.Add("disconnected " + expected + " " + message);
        }

        // A 640x480 picture of one colour, with a skin-coloured face where one is given.
        public static Bitmap Picture(Color background, Rectangle face = default(Rectangle))
        {
            var image = new Bitmap(640, 480);
            using (var graphics = Graphics.FromImage(image))
            using (var brush = new SolidBrush(Color.FromArgb(224, 172, 140)))
            {
                graphics.Clear(background);
                // With the default empty rectangle nothing is filled, so the picture is one
                // colour.
                graphics.FillRectangle(brush, face);
            }
            return image;
        }

        /// <summary>
        /// A 120x160 face centred on the 640x480 picture: its middle is (320, 240).
        /// </summary>
        protected static Bitmap FacePicture() { return Picture(Color.RoyalBlue, new Rectangle(260, 160, 120, 160)); }

        /// <summary>
        /// Saves the picture as name.png and looks the camera up in a fresh list; Single fails the
        /// test if no camera, or more than one, has that name.
        /// </summary>
        protected ICameraInfo AddCamera(string name, Bitmap image)
        {
            image.Save(Path.Combine(Folder, name + ".png"), ImageFormat.Png);
            return new CameraList().Get().Single(c => c.Name == name);
        }

        protected void Connect(string name, Bitmap image)
        {
            Controller.ConnectCamera(AddCamera(name, image));
            // Waits up to five seconds for the event raised on connection before the test goes on.
            Assert.Equal("connected " + name, NextEvent());
        }

        protected string NextEvent()
        {
            string e;
            Assert.True(Events.TryTake(out e, 5000), "no event");
            return e;
        }

        // Skips a frame that may have been processed before the last change.
        protected Bitmap NextFrame()
        {
            Bitmap frame;
            while (Frames.TryTake(out frame)) frame.Dispose();
            // Of the next two frames only the second is kept, since the first may have been in
            // processing when the change was made.
            for (var i = 0; i < 2; i++)
            {
                if (frame != null) frame.Dispose();
                Assert.True(Frames.TryTake(out frame, 5000), "no frame");
            }
            return frame;
        }

        protected static bool Contains(Bitmap image, Color color)
        {
            // Compares exact ARGB values, checking each pixel in turn, row by row.
            return Enumerable.Range(0, image.Width * image.Height)
                .Any(i => image.GetPixel(i % image.Width, i / image.Width).ToArgb() == color.ToArgb());
        }

        public void Dispose()
        {
            // Stop releases the camera before its image file is deleted with the folder.
            Controller.Stop();
            Directory.Delete(Folder, true);
        }
    }
}
