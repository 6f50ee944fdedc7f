using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELRIMEX.API;
using PELRIMEX.Translate;

namespace PELRIMEX
{
    /// <summary>One system-wide hotkey (RegisterHotKey).</summary>
    public sealed class Hotkey
    {
        [DllImport("user32")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint modifiers, uint vk);
        [DllImport("user32")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        private const int WM_HOTKEY = 0x0312;
        private const uint MOD_ALT = 1, MOD_CONTROL = 2, MOD_SHIFT = 4, MOD_WIN = 8;

        /// <summary>Hidden window that receives WM_HOTKEY for all registered hotkeys.</summary>
        private sealed class MessageWindow : NativeWindow
        {
            public MessageWindow() => CreateHandle(new CreateParams { Caption = Str.Empty });

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_HOTKEY && RegisteredHotkeys.TryGetValue(m.WParam.ToInt32(), out Hotkey hk))
                    hk.OnPressed();

                base.WndProc(ref m);
            }
        }

        private static MessageWindow Window;
        private static readonly Dictionary<int, Hotkey> RegisteredHotkeys = new Dictionary<int, Hotkey>();

        /// <summary>Name of the hotkey being recorded in the settings, or empty.</summary>
        public static string SettingUp { get; set; } = Str.Empty;

        private int ID;
        private int RetriggerMs;
        private DateTime LastPressed = DateTime.MinValue;

        public string Name { get; private set; }
        public bool Ctrl { get; set; }
        public bool Shift { get; set; }
        public bool Alt { get; set; }
        public bool Win { get; set; }
        public Keys KeyCode { get; set; } = Keys.None;
        public bool Registered { get; private set; }
        public bool GotKeys => KeyCode != Keys.None;

        /// <summary>The key combination is held now.</summary>
        public bool IsPressed
        {
            get
            {
                Keys mods = Control.ModifierKeys;
                return GotKeys && Keyboard.IsPressed((VKeys)KeyCode)
                    && Ctrl == ((mods & Keys.Control) != 0) && Shift == ((mods & Keys.Shift) != 0) && Alt == ((mods & Keys.Alt) != 0)
                    && Win == (Keyboard.IsPressed(VKeys.Win_Left) || Keyboard.IsPressed(VKeys.Win_Right));
            }
        }

        public event EventHandler HotkeyPressed;

        public Hotkey() : this(Str.Empty, 0) { }

        /// <param name="name">Key used to find the hotkey and to save it.</param>
        /// <param name="retriggerMs">A press sooner than this after the previous one is ignored.</param>
        public Hotkey(string name, int retriggerMs)
        {
            Name = name;
            RetriggerMs = retriggerMs;
        }

        /// <summary>Milliseconds before the hotkey can trigger again.</summary>
        public void CanRetriggerAfter(int ms) => RetriggerMs = ms;

        private void OnPressed()
        {
            DateTime now = DateTime.UtcNow;
            if ((now - LastPressed).TotalMilliseconds < RetriggerMs) return;

            LastPressed = now;
            HotkeyPressed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Registers the key combination (again); true if the system accepted it.</summary>
        public bool Register()
        {
            if (!Unregister() || !GotKeys) return false;

            if (Window == null) Window = new MessageWindow();

            // The lowest free id, so ids stay within the 0x0000-0xBFFF that applications may use.
            ID = 1;
            while (RegisteredHotkeys.ContainsKey(ID)) ID++;

            uint mods = (Alt ? MOD_ALT : 0) | (Ctrl ? MOD_CONTROL : 0) | (Shift ? MOD_SHIFT : 0) | (Win ? MOD_WIN : 0);
            if (Registered = RegisterHotKey(Window.Handle, ID, mods, (uint)KeyCode))
                RegisteredHotkeys[ID] = this;

            return Registered;
        }

        /// <summary>Unregisters the hotkey; true also when it was not registered.</summary>
        public bool Unregister()
        {
            if (!Registered) return true;

            if (UnregisterHotKey(Window.Handle, ID))
            {
                Registered = false;
                RegisteredHotkeys.Remove(ID);
            }
            return !Registered;
        }

        /// <summary>Unregisters the hotkey and clears its keys.</summary>
        public bool Reset()
        {
            if (!Unregister()) return false;

            Ctrl = Shift = Alt = Win = false;
            KeyCode = Keys.None;
            return true;
        }

        /// <summary>Text such as "Ctrl+Alt+L", a prompt while it is being recorded, or empty when not set.</summary>
        /// <param name="showNotAvailable">Add "not available" when the system refused the combination.</param>
        public string Status(bool showNotAvailable)
        {
            if (Str.NotEmpty(Name) && SettingUp == Name) return Trans.Get("Press the keys...");
            if (!GotKeys) return Str.Empty;

            string text = Str.Empty;
            if (Ctrl) text += Trans.Get("Ctrl") + "+";
            if (Shift) text += Trans.Get("Shift") + "+";
            if (Alt) text += Trans.Get("Alt") + "+";
            if (Win) text += Trans.Get("Win") + "+";
            text += KeyCode.ToString();

            if (showNotAvailable && !Registered) text += " (" + Trans.Get("not available") + ")";

            return text;
        }
    }
}
