using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELRIMEX.Graph
{
    /// <summary>
    /// Bitmap helpers. Colorize and GaussianBlur work on the given bitmap and return it.
    /// </summary>
    public static class Im
    {
        /// <summary>Disposes the old target, then keeps the source in its place.</summary>
        public static void Set(ref Bitmap target, Bitmap source)
        {
            if (target != source) target?.Dispose();
            target = source;
        }

        /// <summary>A 32 bpp copy, detached from the source and its file.</summary>
        public static Bitmap Clone(Image source)
        {
            var bmp = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.DrawImage(source, 0, 0, source.Width, source.Height);
            }
            return bmp;
        }

        /// <summary>Tints the image: each pixel keeps its brightness, in the given color.</summary>
        public static Bitmap Colorize(Bitmap image, Color color)
        {
            Process(image, (px, w, h) =>
            {
                for (int i = 0; i < px.Length; i += 4)
                {
                    int lum = (px[i + 2] * 299 + px[i + 1] * 587 + px[i] * 114) / 1000;
                    px[i] = (byte)(lum * color.B / 255);
                    px[i + 1] = (byte)(lum * color.G / 255);
                    px[i + 2] = (byte)(lum * color.R / 255);
                }
            });
            return image;
        }

        /// <summary>Gaussian blur; the kernel reaches radius pixels on each side (sigma = radius / 3).</summary>
        public static Bitmap GaussianBlur(Bitmap image, int radius)
        {
            if (radius < 1) return image;

            // Weights in 1/65536 steps; the centre takes the rounding rest, so they sum to exactly 65536.
            double sigma = Math.Max(radius / 3.0, 0.5);
            var weights = new double[radius * 2 + 1];
            double sum = 0;
            for (int i = -radius; i <= radius; i++) sum += weights[i + radius] = Math.Exp(-i * i / (2 * sigma * sigma));
            var kernel = new int[weights.Length];
            int rest = 65536;
            for (int i = 0; i < kernel.Length; i++) if (i != radius) rest -= kernel[i] = (int)(weights[i] / sum * 65536 + 0.5);
            kernel[radius] = rest;

            Process(image, (px, w, h) =>
            {
                var tmp = new byte[px.Length];
                Pass(px, tmp, w, h, kernel, radius, 4, w * 4);
                Pass(tmp, px, h, w, kernel, radius, w * 4, 4);
            });
            return image;
        }

        /// <summary>One direction of the blur: lines of count pixels, step bytes apart, next line lineStep bytes on.</summary>
        private static void Pass(byte[] src, byte[] dst, int count, int lines, int[] kernel, int radius, int step, int lineStep)
        {
            // Each line is copied with its edge pixels repeated radius times on both sides.
            var line = new int[(count + radius * 2) * 4];
            for (int l = 0; l < lines; l++)
            {
                int start = l * lineStep;
                for (int x = -radius, q = 0; x < count + radius; x++, q += 4)
                {
                    int p = start + Math.Min(count - 1, Math.Max(0, x)) * step;
                    line[q] = src[p]; line[q + 1] = src[p + 1]; line[q + 2] = src[p + 2]; line[q + 3] = src[p + 3];
                }
                for (int x = 0; x < count; x++)
                {
                    // The kernel is symmetric: the pixels at the same distance on both sides share a weight.
                    int c = (x + radius) * 4, f = kernel[radius];
                    int b = 32768 + line[c] * f, g = 32768 + line[c + 1] * f, r = 32768 + line[c + 2] * f, a = 32768 + line[c + 3] * f;
                    for (int k = 0, q = x * 4, e = (x + radius * 2) * 4; k < radius; k++, q += 4, e -= 4)
                    {
                        f = kernel[k];
                        b += (line[q] + line[e]) * f; g += (line[q + 1] + line[e + 1]) * f; r += (line[q + 2] + line[e + 2]) * f; a += (line[q + 3] + line[e + 3]) * f;
                    }
                    int o = start + x * step;
                    dst[o] = (byte)(b >> 16); dst[o + 1] = (byte)(g >> 16); dst[o + 2] = (byte)(r >> 16); dst[o + 3] = (byte)(a >> 16);
                }
            }
        }

        /// <summary>Runs work on the 32 bpp BGRA pixels of the image and writes them back.</summary>
        private static void Process(Bitmap image, Action<byte[], int, int> work)
        {
            var rect = new Rectangle(0, 0, image.Width, image.Height);
            BitmapData data = image.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            try
            {
                var px = new byte[image.Width * image.Height * 4];
                for (int y = 0; y < image.Height; y++) Marshal.Copy(data.Scan0 + y * data.Stride, px, y * image.Width * 4, image.Width * 4);
                work(px, image.Width, image.Height);
                for (int y = 0; y < image.Height; y++) Marshal.Copy(px, y * image.Width * 4, data.Scan0 + y * data.Stride, image.Width * 4);
            }
            finally
            {
                image.UnlockBits(data);
            }
        }
    }

    public static class ScreenX
    {
        /// <summary>A capture of the whole virtual screen.</summary>
        public static Bitmap ScreenShot()
        {
            Rectangle r = SystemInformation.VirtualScreen;
            var bmp = new Bitmap(r.Width, r.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.CopyFromScreen(r.Left, r.Top, 0, 0, r.Size);
            }
            return bmp;
        }
    }
}
