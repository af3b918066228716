/*
 * Couples one camera to the frame-processing worker. ConfigureWorker loads the saved settings into
 * the rotation and face-tracking processors, then registers them and the exposure processor with
 * the worker, adds a demo caption in demo mode, and hooks the worker's preview output.
 * ConnectCamera replaces any open camera and routes its events through Rx subscriptions: frames go
 * to the worker, and start and finish events raise the base class's connected and disconnected
 * notifications. Rotation, preview sizing and capture all hold worker.SyncRoot so they never
 * interleave with frame processing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reactive.Linq;
using AForge.Video.DirectShow;
using Mars.Common;
using Mars.Common.Exceptions;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Processors;
using Mars.inPhoto.Core.Protection;
using Mars.inPhoto.Wdm.Processors;

namespace Mars.inPhoto.Wdm
{
    /*
     * Предназначена для управления приложением. В рамках этого класса
     * обработчик работает единым целым с камерой и контроллером.
     */
    public class ApplicationController : ApplicationControllerBase
    {
        /// <summary>
        /// Null before the first connect, after Stop, and after the camera reports that it has
        /// finished; the members that use it check for null first.
        /// </summary>
        private Camera camera;
        private readonly Worker worker;
        private readonly RotateProcessor rotateProcessor = new RotateProcessor();
        private readonly WdmProcessor wdmProcessor = new WdmProcessor();
        private readonly DemoTextProcessor demoTextProcessor = new DemoTextProcessor();
        /// <summary>
        /// Starts disabled and in capture-only mode; only EnableExposureControl turns it on.
        /// </summary>
        private readonly ExposureControlProcessor exposureControlProcessor =
          new ExposureControlProcessor { Mode = ProcessorMode.CaptureOnly, IsEnabled = false };

        public ApplicationController(Worker worker) { this.worker = worker; }

        public override string CurrentCameraID { get { return camera == null ? null : camera.ID; } }

        public override bool IsCameraConnected { get { return camera != null && camera.IsRunning; } }

        // настройка обработчика
        public override void ConfigureWorker()
        {
            // The saved rotation and detector options are loaded into the processors before they
            // are registered, so the first frame already uses them.
            ApplyRotationSettings();
            SetDetectorOptions();
            rotateProcessor.Mode = ProcessorMode.LiveViewCaptureOnly;

            worker.AddProcessor(rotateProcessor);
            worker.AddProcessor(wdmProcessor);
            worker.AddProcessor(exposureControlProcessor);

            if (ProtectionStatus.DemoMode)
            {
                demoTextProcessor.Mode = ProcessorMode.LiveViewOnly;
                // The demo text resource is a format string, and the product name fills its
                // placeholder.
                demoTextProcessor.Text = string.Format(Core.Protection.TxtRes.DemoText, AppInfo.ProductName);
                worker.AddProcessor(demoTextProcessor);
            }

            // Preview frames produced by the worker reach this controller's listeners through
            // WorkerNextFrame.
            worker.NextFrame += WorkerNextFrame;
        }

        public override void EnableExposureControl(bool enable) { exposureControlProcessor.IsEnabled = enable; }

        private void DisposeCamera()
        {
            if (camera != null)
            {
                camera.Dispose();
                camera = null;
            }
        }

        /// <summary>
        /// The listener gets its own copy, separate from the bitmap the worker passed in.
        /// </summary>
        private void WorkerNextFrame(Bitmap previewFrame) { OnNextPreviewFrame((Bitmap) previewFrame.Clone()); }

        // подключаемся к камере
        public override void ConnectCamera(ICameraInfo cameraInfo)
        {
            // Any previous camera is disposed first, so at most one device is open.
            Stop();
            camera = new Camera((CameraInfo) cameraInfo)
            {
                CameraCheckInterval = Properties.Settings.Default.CameraCheckInterval,
                DesiredFrameSize = Properties.Settings.Default.FrameSize,
                DesiredBpp = Properties.Settings.Default.Bpp
            };
            // Handlers are attached before Start so the first PlayingStarted and frames are not
            // missed.
            SubscribeToCameraEvents();
            // The chosen device's ID is saved in the core settings.
            Core.Properties.Settings.Default.CameraName = cameraInfo.ID;
            camera.Start();
        }

        private void SubscribeToCameraEvents()
        {
            Observable.FromEventPattern<PlayingStartedEventArgs>(
                    h => camera.PlayingStarted += h, h => camera.PlayingStarted -= h)
                .Subscribe(x => CameraOnPlayingStarted());
            Observable.FromEventPattern<PlayingFinishedEventArgs>(
                    h => camera.PlayingFinished += h, h => camera.PlayingFinished -= h)
                .Subscribe(x => CameraOnPlayingFinished(x.EventArgs));
            // Every camera frame goes straight to the worker; pausing is handled inside Camera,
            // which drops frames before they are raised.
            Observable.FromEventPattern<NewFrameEventArgs>(
                    h => camera.NewFrame += h, h => camera.NewFrame -= h)
                .Subscribe(x => worker.CameraNextFrame(x.EventArgs.Frame));
        }

        private void CameraOnPlayingStarted()
        {
            // The preview size comes from the first frame the device delivered.
            PreviewFrameSize = camera.LastFrameSize;
            worker.CameraPlayingStarted();
            OnCameraConnected(camera.DisplayName);
        }

        private void CameraOnPlayingFinished(PlayingFinishedEventArgs eventArgs)
        {
            // The device has stopped, or was told to stop on an error, and unsubscribed its own
            // handlers, so the reference is dropped without disposing.
            camera = null;
            if (eventArgs.Error == null) { OnCameraDisconnected(); return; }
            // The text is the exception's message prefixed with "Camera error: ".
            var message = string.Format("Camera error: {0}", eventArgs.Error.Message);
            OnCameraDisconnected(false, message);
        }

        // производим захват изображения для снимка
        public override bool CaptureImage(ICaptureDestination destination)
        {
            // Returns true when nothing was captured (no camera, or no frame processed yet) and
            // false once a capture has been handed to the worker.
            if (camera == null) { return true; }
            Bitmap captureImage;
            // The lock keeps the worker from replacing LastResult while its source is cloned; the
            // clone can then be saved and disposed outside the lock.
            lock (worker.SyncRoot) {
                if (worker.LastResult == null ||
                    worker.LastResult.Source == null) return true;
                captureImage = (Bitmap)worker.LastResult.Source.Clone();
            }
            if (ProtectionStatus.GuardantKey != null) GuardantCheck.HandleStrict();
            // The temp directory is created on demand because Save fails if it is missing.
            if (!Directory.Exists(AppInfo.TempDir)) Directory.CreateDirectory(AppInfo.TempDir);
            var path = Path.Combine(AppInfo.TempDir, Path.GetRandomFileName());
            // The clone is disposed even when saving throws; the exception then propagates and the
            // worker never gets the path.
            try { captureImage.Save(path); } finally { captureImage.Dispose(); }
            CaptureResult result = worker.ProcessCaptured(path, destination);
            OnCaptureCompleted(result);
            return false;
        }

        public override void SetDetectorOptions()
        {
            wdmProcessor.FaceTrackingSpeed = Core.Properties.Settings.Default.FaceTrackingSpeed;
            // Tracking runs only when detection, tracking and image processing are all enabled.
            wdmProcessor.IsEnabled = Core.Properties.Settings.Default.EnableFaceDetection &&
                                     Core.Properties.Settings.Default.EnableFaceTracking &&
                                     Core.Properties.Settings.Default.EnableImageProcessing;
        }

        public override void ApplyRotationSettings()
        {
            lock(worker.SyncRoot)
            {
                // The old face result is dropped because it was found in the previous orientation.
                wdmProcessor.ResetResult();
                rotateProcessor.RotateFlip = Core.Properties.Settings.Default.Rotation;
            }
        }

        public override void RotateLeft()
        {
            lock (worker.SyncRoot)
            {
                wdmProcessor.ResetResult();
                rotateProcessor.RotateLeft();
                // The new orientation is written back to the settings so ApplyRotationSettings
                // restores it later.
                Core.Properties.Settings.Default.Rotation = rotateProcessor.RotateFlip;
            }
        }

        public override void RotateRight()
        {
            lock (worker.SyncRoot)
            {
                wdmProcessor.ResetResult();
                rotateProcessor.RotateRight();
                Core.Properties.Settings.Default.Rotation = rotateProcessor.RotateFlip;
            }
        }

        public override void RotationReset()
        {
            lock (worker.SyncRoot)
            {
                wdmProcessor.ResetResult();
                rotateProcessor.ResetRotation();
                Core.Properties.Settings.Default.Rotation = rotateProcessor.RotateFlip;
            }
        }

        /// <summary>
        /// Does nothing for this camera type.
        /// </summary>
        public override void UpdateAeAf() { }

        /// <summary>
        /// Sets the size that previews are scaled to, changed under the worker lock so a frame in
        /// progress keeps one size.
        /// </summary>
        public void SetLiveViewSize(Size size) { lock (worker.SyncRoot) { wdmProcessor.PreviewSize = size; } }

        // останов
        public override void Stop() { DisposeCamera(); }

        /// <summary>
        /// Pausing only stops frames from being passed on; the device keeps running.
        /// </summary>
        public override void Pause() { if (camera != null) camera.Pause(true); }

        public override void Resume() { if (camera != null) camera.Pause(false); }

        public void ShowCameraSettings(IntPtr parent) { if (camera != null) camera.DisplayPropertyPage(parent); }

        public void ShowCameraFormat(IntPtr parent) { if (camera != null) camera.DisplayPinPropertyPage(parent); }
    }
}
