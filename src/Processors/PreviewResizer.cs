/*
 * Scales the preview bitmap toward TargetSize and scales the face and crop rectangles by the same
 * factor, so the drawn face lines up with the resized image.
 */
using System.Drawing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Wdm.Processors
{
    public class PreviewResizer
    {
        public Size TargetSize { get; set; }

        public void Process(ProcessorContext context)
        {
            var currentSize = context.Preview.Size;
            var scale = ResizingUtils.CalcScale(currentSize, TargetSize);
            // The result is changed in place; WdmProcessor passes a clone here so the detector's
            // own result is untouched.
            var result = context.FaceDetectionResult;
            result.Crop = result.Crop.Scale(scale);
            result.Face = result.Face.Scale(scale);
            var rect = ResizingUtils.StretchTo(currentSize, TargetSize);
            // Draws the old preview into a new bitmap of the computed size, which then replaces it
            // in the context.
            context.Preview = new Bitmap(context.Preview, rect.Size);
        }
    }
}
