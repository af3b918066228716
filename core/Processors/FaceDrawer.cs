using System.Drawing;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Processors
{
    public static class FaceDrawer
    {
        // Draws the face rectangle in green and the crop rectangle in red.
        public static void DrawFace(Bitmap image, FaceDetectionResult result)
        {
            using (var graphics = Graphics.FromImage(image))
            using (var facePen = new Pen(Color.Lime, 2))
            using (var cropPen = new Pen(Color.Red, 2))
            {
                graphics.DrawRectangle(facePen, result.Face);
                graphics.DrawRectangle(cropPen, result.Crop);
            }
        }
    }
}
