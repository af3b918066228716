using System.Drawing;

namespace Mars.inPhoto.Core
{
    // Handed in by the host program; receives the finished photo.
    public interface ICaptureDestination
    {
        void Save(Bitmap image);
    }

    public class CaptureResult
    {
        public ICaptureDestination Destination { get; set; }

        public Size Size { get; set; }
    }
}
