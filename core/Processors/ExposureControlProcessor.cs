/*
 * Rescales the working picture's pixels in place, keeping alpha.
 */
using System;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Processors
{
    // One gain on all channels, so that the picture's mean brightness becomes mid-grey.
    public class ExposureControlProcessor : ProcessorBase
    {
        public override void Process(ProcessorContext context)
        {
            var pixels = Pixels.Read(context.Preview);
            double sum = 0;
            foreach (var p in pixels) sum += 0.299 * ((p >> 16) & 255) + 0.587 * ((p >> 8) & 255) + 0.114 * (p & 255);
            // An all-black picture has a zero sum and is left as is, which also avoids dividing by
            // zero.
            if (sum == 0) return;
            // Gain is 128 over the mean luma: a mean of 64 gives 2, so a channel of 100 becomes
            // 200 and one of 200 clips to 255.
            var gain = 128 * pixels.Length / sum;
            for (var i = 0; i < pixels.Length; i++)
            {
                var p = pixels[i];
                pixels[i] = (p & unchecked((int) 0xFF000000)) | (Scale(p >> 16, gain) << 16) |
                            (Scale(p >> 8, gain) << 8) | Scale(p, gain);
            }
            Pixels.Write(context.Preview, pixels);
        }

        /// <summary>
        /// The mask drops the higher bits the shift leaves, including alpha.
        /// </summary>
        private static int Scale(int channel, double gain) { return Math.Min(255, (int) ((channel & 255) * gain)); }
    }
}
