// Stand-in face detection: no served package detects faces here, so DetectFace finds the
// bounding box of skin-coloured pixels (a common RGB skin rule) instead of a trained model.
using System;
using System.Drawing;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Processors
{
    public abstract class FaceDetector : ProcessorBase
    {
        // Skin must cover at least this part of the picture to count as a face.
        private const double MinFaceShare = 0.01;
        private readonly object syncRoot = new object();

        public object SyncRoot { get { return syncRoot; } }

        // How far each edge of the face moves toward a newly found one per frame; 1 = at once.
        public double FaceTrackingSpeed { get; set; }

        // Null when no face is found.
        public FaceDetectionResult Result { get; private set; }

        public void ResetResult() { lock (syncRoot) { Result = null; } }

        public void DetectFace(ProcessorContext context)
        {
            lock (syncRoot)
            {
                var found = FindSkin(context.Preview);
                if (found.IsEmpty) { Result = null; return; }
                var face = Result == null ? found : Rectangle.FromLTRB(
                    Step(Result.Face.Left, found.Left), Step(Result.Face.Top, found.Top),
                    Step(Result.Face.Right, found.Right), Step(Result.Face.Bottom, found.Bottom));
                var crop = face;
                crop.Inflate(face.Width / 2, face.Height / 2);
                Result = new FaceDetectionResult { Face = face, Crop = crop };
            }
        }

        private int Step(int from, int to) { return from + (int) Math.Round((to - from) * FaceTrackingSpeed); }

        private static Rectangle FindSkin(Bitmap image)
        {
            var pixels = Pixels.Read(image);
            int left = image.Width, top = image.Height, right = -1, bottom = -1, count = 0;
            for (var i = 0; i < pixels.Length; i++)
            {
                int r = (pixels[i] >> 16) & 255, g = (pixels[i] >> 8) & 255, b = pixels[i] & 255;
                if (r <= 95 || g <= 40 || b <= 20 || r - g <= 15 || r <= b ||
                    Math.Max(r, Math.Max(g, b)) - Math.Min(r, Math.Min(g, b)) <= 15) continue;
                int x = i % image.Width, y = i / image.Width;
                left = Math.Min(left, x); right = Math.Max(right, x);
                top = Math.Min(top, y); bottom = Math.Max(bottom, y);
                count++;
            }
            if (count < pixels.Length * MinFaceShare) return Rectangle.Empty;
            return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }
    }
}
