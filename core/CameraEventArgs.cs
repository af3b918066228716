/*
 * Event data for camera playback: a new frame, a start with no data, and a finish with its error.
 */
using System;
using System.Drawing;

namespace Mars.inPhoto.Core
{
    public class NewFrameEventArgs : EventArgs
    {
        public Bitmap Frame { get; set; }
    }

    public class PlayingStartedEventArgs : EventArgs
    {
    }

    public class PlayingFinishedEventArgs : EventArgs
    {
        // Null when the camera stopped without error.
        public Exception Error { get; set; }
    }
}
