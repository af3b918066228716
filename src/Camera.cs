/*
 * Wraps an AForge DirectShow capture device and re-raises its start, frame and finish events as
 * core events. Start applies the desired frame size and bit depth when they are set, attaches the
 * device handlers, then starts the device and a watchdog timer. On each tick the timer checks
 * whether frames arrived or whether the device filter can still be created, and turns a lost
 * device into an error finish. Both finish paths detach the handlers before raising
 * PlayingFinished. Stop, Close and the watchdog share syncRoot, and Dispose closes the device and
 * drops it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using AForge.Video;
using AForge.Video.DirectShow;
using Mars.Common.Exceptions;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
    // имплентация работы с камерой через AForge
    public class Camera : ICamera
    {
        /// <summary>
        /// Set by the first Dispose call, so later calls do no more work.
        /// </summary>
        private volatile bool disposed;
        private VideoCaptureDevice cameraDevice;
        private readonly System.Timers.Timer timer;
        /// <summary>
        /// While true, CameraDeviceOnNewFrame drops frames even though the device keeps capturing.
        /// </summary>
        private bool paused;

        public string DisplayName { get; private set; }

        public string ID { get; private set; }

        public Size LastFrameSize { get; private set; }

        public int LastBpp { get; private set; }

        public Size DesiredFrameSize { get; set; }

        public int DesiredBpp { get; set; }

        /// <summary>
        /// Milliseconds; setting it also changes the interval of a running timer.
        /// </summary>
        public double CameraCheckInterval
        {
            get { return timer.Interval; }
            set { timer.Interval = value; }
        }

        private readonly object syncRoot = new object();
        
        public Camera(CameraInfo info)
        {
            timer = new System.Timers.Timer { Interval = 2000 };
            timer.Elapsed += VerifyCameraIsAlive;
            DisplayName = info.Name;
            ID = info.ID;
            // The ID is the DirectShow moniker string taken from CameraInfo.
            cameraDevice = new VideoCaptureDevice(new FilterInfo(info.ID));
        }

        private void VerifyCameraIsAlive(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (syncRoot)
            {
                // A tick can still be delivered after the timer was stopped, so it is ignored
                // here.
                if (!timer.Enabled) return;
                // AForge's FramesReceived counts frames since the property was last read, so each
                // tick checks only the last interval.
                var cameraSeemsAlive = cameraDevice.FramesReceived > 0;
                // The device counts as lost only when no frames arrived and its filter cannot be
                // created; the filter check runs only when no frames came.
                if (!cameraSeemsAlive && !IsCameraAlive) 
                    CameraDeviceVideoSourceError(this, new VideoSourceErrorEventArgs("Camera device is disconnected"));
            }
        }

        protected bool IsCameraAlive
        {
            get
            {
                object filter = null;
                try
                {
                    // An IOException here is treated as the device being gone; any created filter
                    // is released in finally.
                    filter = FilterInfo.CreateFilter(cameraDevice.Source);
                }
                catch (IOException)
                {
                    return false;
                }
                finally
                {
                    if (filter != null) Marshal.ReleaseComObject(filter);
                }
                return true;
            }
        }

        public bool IsRunning
        {
            // The device is null after Close.
            get { lock (syncRoot) { return cameraDevice != null && cameraDevice.IsRunning; } }
        }

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event EventHandler<Core.NewFrameEventArgs> NewFrame = (s, e) => { };

        public event EventHandler<Core.PlayingStartedEventArgs> PlayingStarted = (s, e) => { };

        public event EventHandler<Core.PlayingFinishedEventArgs> PlayingFinished = (s, e) => { };

        // вызов обработчика события при захвате камерой первого кадра
        private void CameraDevicePlayingStarted(object sender, AForge.Video.PlayingStartedEventArgs eventArgs)
        {
            // The first frame's size and bit depth are stored before PlayingStarted, because the
            // listener reads LastFrameSize.
            LastFrameSize = eventArgs.FrameSize;
            LastBpp = eventArgs.BitsPerPixel;
            PlayingStarted(this, new Core.PlayingStartedEventArgs());
        }

        // остановка работы камеры
        private void CameraDevicePlayingFinished(object sender, ReasonToFinishPlaying reason)
        {
            // The finish reason is not passed on, so this path raises PlayingFinished with no
            // Error.
            UnsubscribeFromCameraEvents();
            PlayingFinished(this, new Core.PlayingFinishedEventArgs());
        }

        // обработчик события получения нового кадра
        private void CameraDeviceOnNewFrame(object sender, AForge.Video.NewFrameEventArgs eventArgs)
        {
            if (!paused) NewFrame(this, new Core.NewFrameEventArgs {Frame = eventArgs.Frame});
        }

        private void CameraDeviceVideoSourceError(object sender, VideoSourceErrorEventArgs eventArgs)
        {
            // The watchdog stops with the error, so a lost camera is reported once; the device is
            // told to stop once unsubscribed, so it is no longer read and reports nothing more.
            timer.Stop();
            UnsubscribeFromCameraEvents();
            cameraDevice.SignalToStop();
            PlayingFinished(this, new Core.PlayingFinishedEventArgs {
                Error = new MarsException(eventArgs.Description) });
        }

        // запуск работы устройства
        public void Start()
        {
            lock (syncRoot)
            {
                // An empty size or zero bit depth keeps the device default; for example, the
                // setting defaults of "0, 0" and 0 leave both unset.
                if (!DesiredFrameSize.IsEmpty) { cameraDevice.DesiredFrameSize = DesiredFrameSize; }
                if (DesiredBpp > 0)            { cameraDevice.DesiredBpp       = DesiredBpp;       }
                cameraDevice.NewFrame += CameraDeviceOnNewFrame;
                cameraDevice.PlayingStarted += CameraDevicePlayingStarted;
                cameraDevice.PlayingFinished += CameraDevicePlayingFinished;
                cameraDevice.VideoSourceError += CameraDeviceVideoSourceError;
                cameraDevice.Start(); 
                // The watchdog starts after the device, and it first checks after one interval.
                timer.Start();
            }
        }

        private void UnsubscribeFromCameraEvents()
        {
            cameraDevice.NewFrame -= CameraDeviceOnNewFrame;
            cameraDevice.PlayingStarted -= CameraDevicePlayingStarted;
            cameraDevice.PlayingFinished -= CameraDevicePlayingFinished;
            cameraDevice.VideoSourceError -= CameraDeviceVideoSourceError;
        }

        public void Stop()
        {
            lock (syncRoot)
            {
                timer.Stop();
                // The timer is stopped even when the device is already gone.
                if (cameraDevice == null) return;
                cameraDevice.SignalToStop();
                // Blocks until the device's capture thread has ended.
                cameraDevice.WaitForStop();
            }
        }

        public void Pause(bool pause) { paused = pause;}

        public void DisplayPropertyPage(IntPtr parentWindow) { cameraDevice.DisplayPropertyPage(parentWindow); }

        public void DisplayPinPropertyPage(IntPtr parent) { cameraDevice.DisplayPinPropertyPage(parent); }

        private void Close()
        {
            lock (syncRoot)
            {
                if (cameraDevice == null) return;
                // Stop takes syncRoot again, which is allowed because Monitor locks are reentrant
                // on the same thread.
                Stop();
                cameraDevice.Stop();
                cameraDevice = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // When called from the finalizer, disposing is false and Close is skipped.
                if (disposing) { Close(); }
            }
            disposed = true;
        }

        ~Camera() { Dispose(false); }
    }
}
