using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// Runs the registered processors, in the order they were added, on live-view frames and on
    /// captured photos.
    /// </summary>
    public class Worker
    {
        private readonly object syncRoot = new object();
        private readonly List<ProcessorBase> processors = new List<ProcessorBase>();

        public object SyncRoot { get { return syncRoot; } }

        // The newest live-view context; read under SyncRoot.
        public ProcessorContext LastResult { get; private set; }

        public event Action<Bitmap> NextFrame;

        public void AddProcessor(ProcessorBase processor) { lock (syncRoot) { processors.Add(processor); } }

        public void CameraNextFrame(Bitmap frame)
        {
            var context = new ProcessorContext { Source = new Bitmap(frame), Preview = new Bitmap(frame) };
            lock (syncRoot)
            {
                Run(context, ProcessorMode.LiveViewOnly);
                LastResult = context;
            }
            var handler = NextFrame;
            if (handler != null) handler(context.Preview);
        }

        // The previous camera's last frame is no longer captured.
        public void CameraPlayingStarted() { lock (syncRoot) { LastResult = null; } }

        /// <summary>
        /// Loads the photo from path, deletes the file, runs the capture processors and hands the
        /// result to the destination.
        /// </summary>
        public CaptureResult ProcessCaptured(string path, ICaptureDestination destination)
        {
            Bitmap photo;
            using (var file = new Bitmap(path)) { photo = new Bitmap(file); }
            File.Delete(path);
            var context = new ProcessorContext { Source = photo, Preview = new Bitmap(photo) };
            lock (syncRoot) { Run(context, ProcessorMode.CaptureOnly); }
            destination.Save(context.Preview);
            return new CaptureResult { Destination = destination, Size = context.Preview.Size };
        }

        private void Run(ProcessorContext context, ProcessorMode mode)
        {
            foreach (var processor in processors)
            {
                if (processor.IsEnabled && (processor.Mode & mode) != 0) processor.Process(context);
            }
        }
    }
}
