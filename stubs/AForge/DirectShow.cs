// Stand-in for AForge's DirectShow device layer, which needs Windows and a camera: each image
// file in the folder named by the environment variable VIDEO_INPUT_DEVICES is one camera, and
// the file is read as its next frame. Only the members the camera module calls.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using AForge.Video;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        // The environment variable that names the folder of cameras.
        public const string VideoInputDevice = "VIDEO_INPUT_DEVICES";
    }

    public class FilterInfoCollection : ReadOnlyCollection<FilterInfo>
    {
        private static readonly string[] ImageExtensions = { ".bmp", ".gif", ".jpeg", ".jpg", ".png" };

        public FilterInfoCollection(string category) : base(Find(category)) { }

        private static FilterInfo[] Find(string category)
        {
            var folder = Environment.GetEnvironmentVariable(category);
            var devices = string.IsNullOrEmpty(folder) || !Directory.Exists(folder) ? new FilterInfo[0] :
                Directory.GetFiles(folder).Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .OrderBy(f => f, StringComparer.Ordinal).Select(f => new FilterInfo(f)).ToArray();
            // What the callers expect when there is no device.
            if (devices.Length == 0) throw new ApplicationException("No video input devices found");
            return devices;
        }
    }

    public class FilterInfo
    {
        public FilterInfo(string monikerString)
        {
            MonikerString = monikerString;
            Name = Path.GetFileNameWithoutExtension(monikerString);
        }

        public string Name { get; private set; }

        public string MonikerString { get; private set; }

        // There is no COM filter here: null for a present device, IOException for a missing one.
        public static object CreateFilter(string filterMoniker)
        {
            if (!File.Exists(filterMoniker)) throw new IOException("Video device not found: " + filterMoniker);
            return null;
        }
    }

    public class VideoCaptureDevice
    {
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private readonly string name;
        private Thread thread;
        private int framesReceived;
        private Size frameSize;
        private int bpp;

        public VideoCaptureDevice(FilterInfo device)
        {
            Source = device.MonikerString;
            name = device.Name;
        }

        public string Source { get; private set; }

        // Frames are scaled to this size when it is set, else they keep the image's size.
        public Size DesiredFrameSize { get; set; }

        // 32 gives 32 bpp frames; the device's own format is 24 bpp RGB.
        public int DesiredBpp { get; set; }

        public event EventHandler<NewFrameEventArgs> NewFrame;
        public event EventHandler<PlayingStartedEventArgs> PlayingStarted;
        public event EventHandler<ReasonToFinishPlaying> PlayingFinished;
        public event EventHandler<VideoSourceErrorEventArgs> VideoSourceError;

        // Frames received since the last read; reading resets the count.
        public int FramesReceived { get { return Interlocked.Exchange(ref framesReceived, 0); } }

        public bool IsRunning { get { var t = thread; return t != null && t.IsAlive; } }

        public void Start()
        {
            if (IsRunning) return;
            stopEvent.Reset();
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void SignalToStop() { stopEvent.Set(); }

        public void WaitForStop()
        {
            var t = thread;
            if (t != null) t.Join();
            thread = null;
        }

        public void Stop() { SignalToStop(); WaitForStop(); }

        // The driver's settings and format dialogs are written to the console instead.
        public void DisplayPropertyPage(IntPtr parentWindow) { Console.WriteLine("Settings of {0}: {1}", name, Source); }

        public void DisplayPinPropertyPage(IntPtr parentWindow)
        {
            Console.WriteLine("Format of {0}: {1}x{2}, {3} bpp", name, frameSize.Width, frameSize.Height, bpp);
        }

        // About ten frames a second; no frame while the file is missing, as from an unplugged camera.
        private void Run()
        {
            var started = false;
            do
            {
                var frame = ReadFrame();
                if (frame == null) continue;
                Interlocked.Increment(ref framesReceived);
                if (!started)
                {
                    started = true;
                    Raise(PlayingStarted, new PlayingStartedEventArgs { FrameSize = frameSize, BitsPerPixel = bpp });
                }
                Raise(NewFrame, new NewFrameEventArgs(frame));
                frame.Dispose();
            } while (!stopEvent.WaitOne(100));
            Raise(PlayingFinished, ReasonToFinishPlaying.StoppedByUser);
        }

        private Bitmap ReadFrame()
        {
            byte[] bytes;
            try { bytes = File.ReadAllBytes(Source); }
            catch (IOException) { return null; }
            using (var image = Image.FromStream(new MemoryStream(bytes)))
            {
                frameSize = DesiredFrameSize.IsEmpty ? image.Size : DesiredFrameSize;
                var frame = new Bitmap(frameSize.Width, frameSize.Height,
                    DesiredBpp == 32 ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb);
                using (var graphics = Graphics.FromImage(frame)) { graphics.DrawImage(image, 0, 0, frameSize.Width, frameSize.Height); }
                bpp = Image.GetPixelFormatSize(frame.PixelFormat);
                return frame;
            }
        }

        private void Raise<T>(EventHandler<T> handler, T args) { if (handler != null) handler(this, args); }
    }
}
