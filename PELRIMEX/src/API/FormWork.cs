using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace PELRIMEX.API
{
    /// <summary>Top-level window helpers.</summary>
    public static class FormWork
    {
    #region Native

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32")]
        private static extern bool ReleaseCapture();
        [DllImport("user32")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32")]
        private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32")]
        private static extern IntPtr GetDesktopWindow();
        [DllImport("user32")]
        public static extern IntPtr GetShellWindow();
        [DllImport("user32", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);
        [DllImport("user32")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT rect);
        [DllImport("user32")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);
        [DllImport("user32")]
        private static extern bool IsWindowVisible(IntPtr hWnd);
        [DllImport("user32")]
        private static extern bool IsIconic(IntPtr hWnd);
        [DllImport("user32")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);
        [DllImport("user32", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string className, string windowName);
        [DllImport("user32", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName);

        private const int WM_CLOSE = 0x0010;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int HTCAPTION = 2;
        private const int SW_HIDE = 0;
        private const int SW_SHOWMINNOACTIVE = 7;
        private const int SW_SHOWNA = 8;
        private const int SW_RESTORE = 9;

    #endregion

    #region Windows

        /// <summary>Drags a borderless form while the left button is held.</summary>
        public static void Move(Form f, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(f.Handle, WM_NCLBUTTONDOWN, (IntPtr)HTCAPTION, IntPtr.Zero);
            }
        }

        public static IntPtr ForeWindow => GetForegroundWindow();

        public static string ForeWindowTitle => GetWindowTitle(ForeWindow);

        public static Size ForeWindowClientSize
        {
            get
            {
                GetClientRect(ForeWindow, out RECT r);
                return new Size(r.Right - r.Left, r.Bottom - r.Top);
            }
        }

        public static IntPtr DesktopWindow => GetDesktopWindow();

        /// <summary>The window's title (GetWindowText sends no message to other processes' windows, so a hung window can't block it).</summary>
        public static string GetWindowTitle(IntPtr hWnd)
        {
            var sb = new StringBuilder(256);
            GetWindowText(hWnd, sb, sb.Capacity);
            return sb.ToString();
        }

        public static void CloseWindow(IntPtr hWnd) => PostMessage(hWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);

        public static void SetForeWindow(IntPtr hWnd) => SetForegroundWindow(hWnd);

        /// <summary>Visible titled top-level windows other than the shell (desktop) window.</summary>
        private static List<IntPtr> GetAppWindows(IntPtr except, bool skipMinimized)
        {
            var list = new List<IntPtr>();
            IntPtr shell = GetShellWindow();
            EnumWindows((h, l) =>
            {
                if (h != except && h != shell && IsWindowVisible(h) && GetWindowTitle(h).Length > 0 && !(skipMinimized && IsIconic(h)))
                    list.Add(h);
                return true;
            }, IntPtr.Zero);
            return list;
        }

    #endregion

    #region Minimize, hide and restore

        private static List<IntPtr> MinimizedWindows = new List<IntPtr>();
        private static List<IntPtr> HiddenWindows = new List<IntPtr>();
        private static IntPtr HiddenDesktopIcons = IntPtr.Zero;

        /// <summary>Minimizes the visible windows; RestoreMinimizedWindows restores only these.</summary>
        public static void MinimizeWindows()
        {
            foreach (IntPtr h in GetAppWindows(IntPtr.Zero, true))
            {
                ShowWindow(h, SW_SHOWMINNOACTIVE);
                MinimizedWindows.Add(h);
            }
        }

        public static void RestoreMinimizedWindows()
        {
            foreach (IntPtr h in MinimizedWindows)
                if (IsIconic(h)) ShowWindow(h, SW_RESTORE);

            MinimizedWindows.Clear();
        }

        /// <summary>Hides the visible windows except one; RestoreHiddenWindows shows only these again.</summary>
        public static void HideVisibleWindows(IntPtr except)
        {
            foreach (IntPtr h in GetAppWindows(except, false))
            {
                ShowWindow(h, SW_HIDE);
                HiddenWindows.Add(h);
            }
        }

        public static void RestoreHiddenWindows()
        {
            foreach (IntPtr h in HiddenWindows)
                if (!IsWindowVisible(h)) ShowWindow(h, SW_SHOWNA);

            HiddenWindows.Clear();
        }

        /// <summary>The desktop icons view: under Progman, or under a WorkerW window when the wallpaper changes.</summary>
        private static IntPtr GetDesktopIconsView()
        {
            IntPtr view = FindWindowEx(FindWindow("Progman", null), IntPtr.Zero, "SHELLDLL_DefView", null);

            for (IntPtr w = IntPtr.Zero; view == IntPtr.Zero && (w = FindWindowEx(IntPtr.Zero, w, "WorkerW", null)) != IntPtr.Zero;)
                view = FindWindowEx(w, IntPtr.Zero, "SHELLDLL_DefView", null);

            return view;
        }

        public static void HideDesktopIcons()
        {
            IntPtr view = GetDesktopIconsView();
            if (view != IntPtr.Zero && IsWindowVisible(view))
            {
                ShowWindow(view, SW_HIDE);
                HiddenDesktopIcons = view;
            }
        }

        public static void ShowDesktopIcons()
        {
            if (HiddenDesktopIcons != IntPtr.Zero)
            {
                ShowWindow(HiddenDesktopIcons, SW_SHOWNA);
                HiddenDesktopIcons = IntPtr.Zero;
            }
        }

    #endregion
    }
}
