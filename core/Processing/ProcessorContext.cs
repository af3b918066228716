using System.Drawing;

namespace Mars.inPhoto.Core.Processing
{
    public class ProcessorContext
    {
        // The camera frame as it came.
        public Bitmap Source { get; set; }

        // The picture the processors change.
        public Bitmap Preview { get; set; }

        public FaceDetectionResult FaceDetectionResult { get; set; }
    }

    public class FaceDetectionResult
    {
        public Rectangle Face { get; set; }

        public Rectangle Crop { get; set; }

        public FaceDetectionResult Clone() { return (FaceDetectionResult) MemberwiseClone(); }
    }
}
