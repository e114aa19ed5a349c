// Stand-in for the effects of ImageProcessLib: each one changes the pixels as the engine's effect
// of the same name does, over the whole image or over the rectangle a selection set.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ImageProcessLib
{
    internal abstract class PixelEffect : ImageOperationBase
    {
        public override Bitmap Apply(Bitmap source)
        {
            return Apply(source, new Rectangle(Point.Empty, source.Size));
        }

        /// <summary>Runs the effect on the pixels (blue, green, red, alpha; 4 bytes a pixel) of region.</summary>
        public Bitmap Apply(Bitmap source, Rectangle region)
        {
            var image = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(image))
                g.DrawImage(source, 0, 0, source.Width, source.Height);
            var data = image.LockBits(region, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            try
            {
                int stride = region.Width * 4;
                var pixels = new byte[stride * region.Height];
                for (int y = 0; y < region.Height; y++)
                    Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * stride, stride);
                Process(pixels, region.Width, region.Height);
                for (int y = 0; y < region.Height; y++)
                    Marshal.Copy(pixels, y * stride, data.Scan0 + y * data.Stride, stride);
            }
            finally
            {
                image.UnlockBits(data);
            }
            return image;
        }

        protected abstract void Process(byte[] p, int width, int height);

        protected static byte Clamp(double value)
        {
            return (byte)(value < 0 ? 0 : value > 255 ? 255 : Math.Round(value));
        }

        /// <summary>Box-blurred copy (three passes approach a Gaussian of sigma).</summary>
        protected static byte[] Blur(byte[] p, int width, int height, double sigma)
        {
            int radius = Math.Max(1, (int)Math.Round(sigma));
            var result = (byte[])p.Clone();
            var temp = new byte[p.Length];
            for (int pass = 0; pass < 3; pass++)
            {
                BoxPass(result, temp, width, height, radius, true);
                BoxPass(temp, result, width, height, radius, false);
            }
            return result;
        }

        private static void BoxPass(byte[] src, byte[] dst, int width, int height, int radius, bool horizontal)
        {
            int lines = horizontal ? height : width, length = horizontal ? width : height;
            for (int line = 0; line < lines; line++)
            {
                for (int c = 0; c < 4; c++)
                {
                    int sum = 0, count = 0;
                    for (int i = -radius; i <= radius; i++)
                    {
                        if (i >= 0 && i < length) { sum += src[Index(line, i, width, horizontal) + c]; count++; }
                    }
                    for (int i = 0; i < length; i++)
                    {
                        dst[Index(line, i, width, horizontal) + c] = (byte)(sum / count);
                        int outIndex = i - radius, inIndex = i + radius + 1;
                        if (outIndex >= 0) { sum -= src[Index(line, outIndex, width, horizontal) + c]; count--; }
                        if (inIndex < length) { sum += src[Index(line, inIndex, width, horizontal) + c]; count++; }
                    }
                }
            }
        }

        private static int Index(int line, int i, int width, bool horizontal)
        {
            return horizontal ? (line * width + i) * 4 : (i * width + line) * 4;
        }
    }

    internal class GrayScaleEffect : PixelEffect
    {
        protected override void Process(byte[] p, int width, int height)
        {
            for (int i = 0; i < p.Length; i += 4)
                p[i] = p[i + 1] = p[i + 2] = Clamp(0.114 * p[i] + 0.587 * p[i + 1] + 0.299 * p[i + 2]);
        }
    }

    internal class SepiaEffect : PixelEffect
    {
        protected override void Process(byte[] p, int width, int height)
        {
            for (int i = 0; i < p.Length; i += 4)
            {
                double b = p[i], g = p[i + 1], r = p[i + 2];
                p[i + 2] = Clamp(0.393 * r + 0.769 * g + 0.189 * b);
                p[i + 1] = Clamp(0.349 * r + 0.686 * g + 0.168 * b);
                p[i] = Clamp(0.272 * r + 0.534 * g + 0.131 * b);
            }
        }
    }

    /// <summary>Sepia toning mixed in by Oldness (0 to 1), with faded contrast.</summary>
    internal class AntiqueEffect : PixelEffect, INMImageEffectAntique
    {
        public double Oldness { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            double k = Math.Max(0, Math.Min(1, Oldness));
            for (int i = 0; i < p.Length; i += 4)
            {
                double b = p[i], g = p[i + 1], r = p[i + 2];
                double sr = 0.393 * r + 0.769 * g + 0.189 * b, sg = 0.349 * r + 0.686 * g + 0.168 * b, sb = 0.272 * r + 0.534 * g + 0.131 * b;
                p[i + 2] = Clamp((r + (sr - r) * k) * (1 - 0.2 * k) + 25 * k);
                p[i + 1] = Clamp((g + (sg - g) * k) * (1 - 0.2 * k) + 25 * k);
                p[i] = Clamp((b + (sb - b) * k) * (1 - 0.2 * k) + 25 * k);
            }
        }
    }

    internal class GaussBlurEffect : PixelEffect, INMImageEffectGaussBlur
    {
        public double Sigma { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            if (Sigma <= 0)
                return;
            Buffer.BlockCopy(Blur(p, width, height, Sigma), 0, p, 0, p.Length);
        }
    }

    /// <summary>Unsharp mask: the difference to a blurred copy, times Sharpness, is added.</summary>
    internal class SharpenEffect : PixelEffect, INMImageEffectSharpen
    {
        public double Sharpness { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            var blurred = Blur(p, width, height, 1);
            for (int i = 0; i < p.Length; i++)
            {
                if (i % 4 == 3)
                    continue;
                p[i] = Clamp(p[i] + (p[i] - blurred[i]) * Sharpness);
            }
        }
    }

    /// <summary>A blurred, brightened copy of Radius laid over the image in screen mode.</summary>
    internal class GlowEffect : PixelEffect, INMImageEffectGlow
    {
        public int Radius { get; set; }
        public double Brightness { get; set; }
        public double Sharpness { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            var glow = Blur(p, width, height, Math.Max(1, Radius));
            double strength = Math.Max(0, Math.Min(1, Brightness > 1 ? Brightness / 100 : Brightness));
            for (int i = 0; i < p.Length; i++)
            {
                if (i % 4 == 3)
                    continue;
                double screen = 255 - (255 - p[i]) * (255 - glow[i]) / 255.0;
                p[i] = Clamp(p[i] + (screen - p[i]) * strength);
            }
        }
    }

    /// <summary>Darkens by Darkness outside the ellipse at the centre (fractions of the size).</summary>
    internal class VignetteEffect : PixelEffect, INMImageEffectVignette
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
        public double ExtendX { get; set; }
        public double ExtendY { get; set; }
        public double Darkness { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            double cx = CenterX * width, cy = CenterY * height;
            double rx = Math.Max(1e-6, RadiusX * width), ry = Math.Max(1e-6, RadiusY * height);
            double ex = Math.Max(1e-6, ExtendX * width), ey = Math.Max(1e-6, ExtendY * height);
            double darkness = Math.Max(0, Math.Min(1, Darkness));
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    double inner = Math.Sqrt(Math.Pow((x - cx) / rx, 2) + Math.Pow((y - cy) / ry, 2));
                    if (inner <= 1)
                        continue;
                    double outer = Math.Sqrt(Math.Pow((x - cx) / (rx + ex), 2) + Math.Pow((y - cy) / (ry + ey), 2));
                    double t = Math.Max(0, Math.Min(1, (inner - 1) / Math.Max(1e-6, inner - outer)));
                    double f = 1 - darkness * t;
                    int i = (y * width + x) * 4;
                    p[i] = Clamp(p[i] * f);
                    p[i + 1] = Clamp(p[i + 1] * f);
                    p[i + 2] = Clamp(p[i + 2] * f);
                }
            }
        }
    }

    /// <summary>Adds Brightness (a fraction of full scale) to the dark and middle tones.</summary>
    internal class LightAdjustmentEffect : PixelEffect, INMImageEffectLightAdjustment
    {
        public double Brightness { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            double amount = Brightness > 1 || Brightness < -1 ? Brightness / 100 : Brightness;
            for (int i = 0; i < p.Length; i++)
            {
                if (i % 4 == 3)
                    continue;
                double v = p[i] / 255.0;
                p[i] = Clamp((v + amount * (1 - v)) * 255);
            }
        }
    }

    /// <summary>Ratio above 0 warms (more red, less blue), below 0 cools.</summary>
    internal class WarmCoolEffect : PixelEffect, INMImageEffectWarmCool
    {
        public double Ratio { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            double shift = (Ratio > 1 || Ratio < -1 ? Ratio / 100 : Ratio) * 40;
            for (int i = 0; i < p.Length; i += 4)
            {
                p[i + 2] = Clamp(p[i + 2] + shift);
                p[i] = Clamp(p[i] - shift);
            }
        }
    }

    /// <summary>Saturation above 0 strengthens the colours, -1 (or -100) leaves grey.</summary>
    internal class HslEffect : PixelEffect, INMImageEffectHSL
    {
        public double Saturation { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            double factor = 1 + (Saturation > 1 || Saturation < -1 ? Saturation / 100 : Saturation);
            for (int i = 0; i < p.Length; i += 4)
            {
                double gray = 0.114 * p[i] + 0.587 * p[i + 1] + 0.299 * p[i + 2];
                p[i] = Clamp(gray + (p[i] - gray) * factor);
                p[i + 1] = Clamp(gray + (p[i + 1] - gray) * factor);
                p[i + 2] = Clamp(gray + (p[i + 2] - gray) * factor);
            }
        }
    }

    /// <summary>Automatic: stretches the lightness so that the darkest and lightest 0.5 % reach black and white.</summary>
    internal class BrightnessContrastEffect : PixelEffect, INMImageEffectBrightnessContrast
    {
        public bool Auto { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            if (!Auto)
                return;
            var histogram = new int[256];
            for (int i = 0; i < p.Length; i += 4)
                histogram[Clamp(0.114 * p[i] + 0.587 * p[i + 1] + 0.299 * p[i + 2])]++;
            int cut = width * height / 200, low = 0, high = 255, seen = 0;
            while (low < 255 && (seen += histogram[low]) <= cut) low++;
            seen = 0;
            while (high > 0 && (seen += histogram[high]) <= cut) high--;
            if (high <= low)
                return;
            double scale = 255.0 / (high - low);
            for (int i = 0; i < p.Length; i++)
            {
                if (i % 4 != 3)
                    p[i] = Clamp((p[i] - low) * scale);
            }
        }
    }

    /// <summary>Automatic: grey-world balance, each channel scaled so the three means meet.</summary>
    internal class ColorBalanceEffect : PixelEffect, INMImageEffectColorBalance
    {
        public bool Auto { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            if (!Auto)
                return;
            var sum = new double[3];
            for (int i = 0; i < p.Length; i += 4)
                for (int c = 0; c < 3; c++)
                    sum[c] += p[i + c];
            double mean = (sum[0] + sum[1] + sum[2]) / 3;
            for (int c = 0; c < 3; c++)
            {
                if (sum[c] <= 0)
                    continue;
                double factor = mean / sum[c];
                for (int i = c; i < p.Length; i += 4)
                    p[i] = Clamp(p[i] * factor);
            }
        }
    }

    /// <summary>Pixels whose red stands out by more than the Sensitive threshold take the mean of green and blue as red.</summary>
    internal class RedEyeRemovalEffect : PixelEffect, INMImageEffectRedEyeRemoval
    {
        public double Sensitive { get; set; }

        protected override void Process(byte[] p, int width, int height)
        {
            double s = Math.Max(0, Math.Min(1, Sensitive > 1 ? Sensitive / 100 : Sensitive));
            double ratio = 2.5 - 1.5 * s;
            for (int i = 0; i < p.Length; i += 4)
            {
                double b = p[i], g = p[i + 1], r = p[i + 2];
                double other = (g + b) / 2;
                if (r > 50 && r > other * ratio)
                    p[i + 2] = Clamp(other);
            }
        }
    }
}
