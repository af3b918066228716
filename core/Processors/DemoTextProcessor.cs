/*
 * A processor that stamps a text overlay onto the working picture in place.
 */
using System.Drawing;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Processors
{
    // Draws Text across the middle of the picture, half-transparent.
    public class DemoTextProcessor : ProcessorBase
    {
        public string Text { get; set; }

        public override void Process(ProcessorContext context)
        {
            var image = context.Preview;
            // The font height follows the picture width, so 640 pixels wide gives 40-pixel text;
            // alpha 128 of 255 makes the white half-transparent.
            using (var graphics = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, image.Width / 16f, GraphicsUnit.Pixel))
            using (var brush = new SolidBrush(Color.FromArgb(128, Color.White)))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                // The layout rectangle is the whole picture, so long text wraps within it.
                graphics.DrawString(Text, font, brush, new RectangleF(0, 0, image.Width, image.Height), format);
            }
        }
    }
}
