using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELRIMEX.API
{
    /// <summary>Screen helpers.</summary>
    public static class ScreenWork
    {
        [DllImport("user32")]
        private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        private const int WM_DISPLAYCHANGE = 0x007E;
        private static readonly IntPtr HWND_BROADCAST = (IntPtr)0xFFFF;

        /// <summary>DPI scale (1 = 96 DPI) seen by the form.</summary>
        public static float GetScreenScalingFactor(Form f)
        {
            using (Graphics g = f.CreateGraphics()) return g.DpiX / 96f;
        }

        /// <summary>DPI scale (1 = 96 DPI) of the screen; the process sees one DPI for all monitors.</summary>
        public static float GetScreenScalingFactor(Point p)
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero)) return g.DpiX / 96f;
        }

        /// <summary>Captures an area of the screen; false on failure.</summary>
        public static bool GetScreenShot(Rectangle bounds, out Bitmap bmp)
        {
            bmp = null;
            try
            {
                bmp = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                }
                return true;
            }
            catch
            {
                bmp?.Dispose();
                bmp = null;
                return false;
            }
        }

        /// <summary>Both bitmaps have the same size and pixels; false when a is null.</summary>
        public static bool BitmapMatch(Bitmap a, Bitmap b)
        {
            if (a == null || b == null || a.Size != b.Size) return false;

            var rect = new Rectangle(Point.Empty, a.Size);
            BitmapData da = a.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData db = b.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                int len = rect.Width * 4;
                byte[] ra = new byte[len], rb = new byte[len];

                for (int y = 0; y < rect.Height; y++)
                {
                    Marshal.Copy(da.Scan0 + y * da.Stride, ra, 0, len);
                    Marshal.Copy(db.Scan0 + y * db.Stride, rb, 0, len);

                    for (int x = 0; x < len; x++)
                        if (ra[x] != rb[x]) return false;
                }
                return true;
            }
            finally
            {
                a.UnlockBits(da);
                b.UnlockBits(db);
            }
        }

        /// <summary>Tells all top-level windows that the display settings changed.</summary>
        public static void PostDisplayChanged()
        {
            Screen s = Screen.PrimaryScreen;
            PostMessage(HWND_BROADCAST, WM_DISPLAYCHANGE, (IntPtr)s.BitsPerPixel, (IntPtr)((s.Bounds.Height << 16) | (s.Bounds.Width & 0xFFFF)));
        }
    }
}
