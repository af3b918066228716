/*
 * Geometry helpers for fitting one size inside another without distortion, and for scaling a
 * rectangle by a factor.
 */
using System;
using System.Drawing;

namespace Mars.Common.Tools
{
    public static class ResizingUtils
    {
        // The factor that fits current into target keeping the aspect.
        public static double CalcScale(Size current, Size target)
        {
            // The smaller ratio wins so neither side spills over; e.g. 1280x960 into 640x400 gives
            // min(0.5, 0.4167) = 0.4167.
            return Math.Min((double) target.Width / current.Width, (double) target.Height / current.Height);
        }

        // Current scaled to fit target, centred in it.
        public static Rectangle StretchTo(Size current, Size target)
        {
            var scale = CalcScale(current, target);
            var size = new Size((int) Math.Round(current.Width * scale), (int) Math.Round(current.Height * scale));
            // Leftover space is split evenly, so that example yields 533x400 at (53, 0).
            return new Rectangle(new Point((target.Width - size.Width) / 2, (target.Height - size.Height) / 2), size);
        }

        public static Rectangle Scale(this Rectangle rect, double factor)
        {
            // Each value rounds on its own, so Right can be off by one.
            return new Rectangle((int) Math.Round(rect.X * factor), (int) Math.Round(rect.Y * factor),
                (int) Math.Round(rect.Width * factor), (int) Math.Round(rect.Height * factor));
        }
    }
}
