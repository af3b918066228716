/*
 * A face detector that, after detection, rescales the preview and draws the detected face on it.
 */
using System.Drawing;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Processors;

namespace Mars.inPhoto.Wdm.Processors
{
    public class WdmProcessor : FaceDetector
    {
        private readonly PreviewResizer resizer = new PreviewResizer();

        public Size PreviewSize {
            get { return resizer.TargetSize; }
            set { resizer.TargetSize = value; }
        }

        public override void Process(ProcessorContext context)
        {
            // Holds the detector's own lock, so detection and its Result cannot change during the
            // steps below.
            lock (SyncRoot)
            { 
                DetectFace(context);
                // With no detection result, the preview is left unscaled and nothing is drawn.
                if (Result == null) return;
                // A clone is passed on because the resizer scales the rectangles in place, which
                // would otherwise change the stored Result.
                context.FaceDetectionResult = Result.Clone();
                resizer.Process(context);
                FaceDrawer.DrawFace(context.Preview, context.FaceDetectionResult);
            }
        }
    }
}
