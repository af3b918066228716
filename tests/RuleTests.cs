/*
 * Tests helpers and processors directly, without a camera: fitting sizes and scaling rectangles,
 * quarter-turn rotation with flips, and face tracking over successive detections.
 */
using System.Drawing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Processors;
using Mars.inPhoto.Wdm.Processors;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void ResizingFitsKeepingTheAspectAndCentres()
        {
            // Scale is the smaller of the width and height ratios: 640/1280 and 360/720 are both
            // 0.5.
            Assert.Equal(0.5, ResizingUtils.CalcScale(new Size(1280, 720), new Size(640, 360)));
            // Portrait into landscape: 320/480 is about 0.667 and 240/640 is 0.375, so 0.375 is
            // used.
            Assert.Equal(0.375, ResizingUtils.CalcScale(new Size(480, 640), new Size(320, 240)));
            // 480x640 at 0.375 is 180x240; centred in a width of 320 it starts at (320 - 180) / 2
            // = 70.
            Assert.Equal(new Rectangle(70, 0, 180, 240), ResizingUtils.StretchTo(new Size(480, 640), new Size(320, 240)));
            Assert.Equal(new Rectangle(5, 10, 20, 40), new Rectangle(10, 20, 40, 80).Scale(0.5));
        }

        [Fact]
        public void RotateTurnsByQuartersAndClockwiseAfterAFlip()
        {
            var rotate = new RotateProcessor();
            rotate.RotateLeft();
            Assert.Equal(RotateFlipType.Rotate270FlipNone, rotate.RotateFlip);
            // From 270, three right turns go to 0, 90, then 180.
            for (var i = 0; i < 3; i++) rotate.RotateRight();
            Assert.Equal(RotateFlipType.Rotate180FlipNone, rotate.RotateFlip);

            rotate.RotateFlip = RotateFlipType.Rotate90FlipX;
            var before = Turned(rotate);
            // With a flip set, a right turn must equal the old result turned a further 90 degrees
            // clockwise, checked on all six pixels.
            rotate.RotateRight();
            var after = Turned(rotate);
            before.RotateFlip(RotateFlipType.Rotate90FlipNone);
            for (var i = 0; i < 6; i++) Assert.Equal(before.GetPixel(i % 2, i / 2), after.GetPixel(i % 2, i / 2));
        }

        [Fact]
        public void TrackingMovesTheFaceBySpeedAndDropsItWithoutSkin()
        {
            var detector = new WdmProcessor { FaceTrackingSpeed = 0.5 };
            Detect(detector, new Rectangle(100, 100, 100, 100));
            Assert.Equal(new Rectangle(100, 100, 100, 100), detector.Result.Face);
            // The crop is the face grown by half its size on each side: 200x200 at (50, 50).
            Assert.Equal(new Rectangle(50, 50, 200, 200), detector.Result.Crop);

            Detect(detector, new Rectangle(300, 200, 100, 100));
            // Speed 0.5 moves the face halfway from (100, 100) towards the new (300, 200), giving
            // (200, 150).
            Assert.Equal(new Rectangle(200, 150, 100, 100), detector.Result.Face);

            Detect(detector, Rectangle.Empty);
            // A picture with no skin colour clears the result.
            Assert.Null(detector.Result);
        }

        private static void Detect(FaceDetector detector, Rectangle face)
        {
            detector.DetectFace(new ProcessorContext { Preview = CameraTest.Picture(Color.RoyalBlue, face) });
        }

        // A 2x3 picture of six colours, turned by the processor.
        private static Bitmap Turned(RotateProcessor rotate)
        {
            var image = new Bitmap(2, 3);
            // Red levels 0 to 200 in steps of 40 make each of the six pixels distinct.
            for (var i = 0; i < 6; i++) image.SetPixel(i % 2, i / 2, Color.FromArgb(i * 40, 0, 0));
            var context = new ProcessorContext { Preview = image };
            rotate.Process(context);
            return context.Preview;
        }
    }
}
