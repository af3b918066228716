/*
 * Copies a bitmap's pixels out to an int array and back, one int per pixel.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Mars.inPhoto.Core.Processors
{
    // A picture's pixels as 32 bpp ARGB values, row by row.
    internal static class Pixels
    {
        public static int[] Read(Bitmap image)
        {
            var pixels = new int[image.Width * image.Height];
            // Locking as 32 bpp ARGB converts from the bitmap's own format, so each row is Width
            // ints with no padding; on a little-endian machine each int reads 0xAARRGGBB.
            var data = Lock(image, ImageLockMode.ReadOnly);
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            image.UnlockBits(data);
            return pixels;
        }

        public static void Write(Bitmap image, int[] pixels)
        {
            var data = Lock(image, ImageLockMode.WriteOnly);
            // The pixels reach the bitmap when UnlockBits runs.
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            image.UnlockBits(data);
        }

        private static BitmapData Lock(Bitmap image, ImageLockMode mode)
        {
            return image.LockBits(new Rectangle(Point.Empty, image.Size), mode, PixelFormat.Format32bppArgb);
        }
    }
}
