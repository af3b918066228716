using System.Drawing;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Processors
{
    public class RotateProcessor : ProcessorBase
    {
        public RotateFlipType RotateFlip { get; set; }

        // Turns the picture 90 degrees counter-clockwise.
        public void RotateLeft() { Turn(-1); }

        // Turns the picture 90 degrees clockwise.
        public void RotateRight() { Turn(1); }

        public void ResetRotation() { RotateFlip = RotateFlipType.RotateNoneFlipNone; }

        /// <summary>
        /// The low two bits count clockwise quarter turns, applied before the flip (bit 4); after
        /// a flip a clockwise turn of the picture is one quarter turn less before it.
        /// </summary>
        private void Turn(int quarters)
        {
            var flip = (int) RotateFlip & 4;
            if (flip != 0) quarters = -quarters;
            RotateFlip = (RotateFlipType) (flip | (((int) RotateFlip + quarters) & 3));
        }

        public override void Process(ProcessorContext context)
        {
            if (RotateFlip != RotateFlipType.RotateNoneFlipNone) context.Preview.RotateFlip(RotateFlip);
        }
    }
}
