/*
 * Defines the contract a camera module implements. The host connects, captures, rotates and pauses
 * through the abstract members, and learns of frames, connections, losses and finished captures
 * through four events. Derived classes raise those events only through the protected On methods.
 * They also set PreviewFrameSize themselves, since its setter is protected.
 */
using System;
using System.Drawing;

namespace Mars.inPhoto.Core
{
    /// <summary>
    /// What the host program drives a camera module through, and hears frames, connection, loss
    /// and captures from.
    /// </summary>
    public abstract class ApplicationControllerBase
    {
        public event Action<Bitmap> NextPreviewFrame;
        public event Action<string> CameraConnected;
        // Expected is false when the camera was lost; the message then tells why.
        public event Action<bool, string> CameraDisconnected;
        public event Action<CaptureResult> CaptureCompleted;

        /// <summary>
        /// Stays empty until a derived class assigns it.
        /// </summary>
        public Size PreviewFrameSize { get; protected set; }

        public abstract string CurrentCameraID { get; }

        public abstract bool IsCameraConnected { get; }

        public abstract void ConfigureWorker();

        public abstract void EnableExposureControl(bool enable);

        public abstract void ConnectCamera(ICameraInfo cameraInfo);

        // Returns true when nothing was captured.
        public abstract bool CaptureImage(ICaptureDestination destination);

        public abstract void SetDetectorOptions();

        public abstract void ApplyRotationSettings();

        public abstract void RotateLeft();

        public abstract void RotateRight();

        public abstract void RotationReset();

        public abstract void UpdateAeAf();

        public abstract void Stop();

        public abstract void Pause();

        public abstract void Resume();

        protected void OnNextPreviewFrame(Bitmap frame)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null call; each On method does the same.
            var handler = NextPreviewFrame;
            if (handler != null) handler(frame);
        }

        protected void OnCameraConnected(string displayName)
        {
            var handler = CameraConnected;
            if (handler != null) handler(displayName);
        }

        /// <summary>
        /// The parameterless form reports an expected disconnect with no message.
        /// </summary>
        protected void OnCameraDisconnected() { OnCameraDisconnected(true, null); }

        protected void OnCameraDisconnected(bool expected, string message)
        {
            var handler = CameraDisconnected;
            if (handler != null) handler(expected, message);
        }

        protected void OnCaptureCompleted(CaptureResult result)
        {
            var handler = CaptureCompleted;
            if (handler != null) handler(result);
        }
    }
}
