using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELRIMEX.API
{
    public static class Mouse
    {
        [DllImport("user32")]
        private static extern bool SetCursorPos(int x, int y);

        public static void MoveToPosition(int x, int y) => SetCursorPos(x, y);
    }

    /// <summary>Windows virtual-key codes.</summary>
    public enum VKeys
    {
        Win_Left = 0x5B,
        Win_Right = 0x5C
    }

    public static class Keyboard
    {
        [DllImport("user32")]
        private static extern short GetAsyncKeyState(int vKey);

        /// <summary>Ctrl, Shift or Alt is held.</summary>
        public static bool ControlKeysPressed => (Control.ModifierKeys & (Keys.Control | Keys.Shift | Keys.Alt)) != Keys.None;

        /// <summary>The key is held now.</summary>
        public static bool IsPressed(VKeys key) => GetAsyncKeyState((int)key) < 0;
    }
}
