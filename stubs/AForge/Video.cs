// Stand-in for AForge's video event types: only the members the camera module calls.
using System;
using System.Drawing;

namespace AForge.Video
{
    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame) { Frame = frame; }

        // Owned by the device, which disposes it after the event.
        public Bitmap Frame { get; private set; }
    }

    public class PlayingStartedEventArgs : EventArgs
    {
        public Size FrameSize { get; set; }

        public int BitsPerPixel { get; set; }
    }

    public enum ReasonToFinishPlaying
    {
        StoppedByUser
    }

    public class VideoSourceErrorEventArgs : EventArgs
    {
        public VideoSourceErrorEventArgs(string description) { Description = description; }

        public string Description { get; private set; }
    }
}
