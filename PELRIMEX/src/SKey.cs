/*
 * Holds the interface texts for modifier keys and hotkey prompts, and turns key codes into
 * readable names and digits. The seven public static strings start as English defaults and
 * UpdateTexts overwrites each one with the result of Trans.Get on that same English text, so
 * readers see whatever was assigned last. GetKeyName maps one exact Keys value to a fixed English
 * label that is never passed through Trans. IsNumber turns top-row and numpad digit keys into the
 * digit they stand for.
 */
using System.Windows.Forms;
using PELRIMEX.Translate;

namespace PELRIMEX
{
    /// <summary>Keys utility.</summary>
    public static class SKey
    {
        /// <summary>
        /// Modifier label; it is public and writable, so any code may replace it, and UpdateTexts
        /// does so with the translated text.
        /// </summary>
        public static string Ctrl = "Ctrl";

        public static string Shift = "Shift";

        public static string Alt = "Alt";

        public static string Win = "Win";

        /// <summary>
        /// The prompt texts, like the modifier labels above, stay in English until UpdateTexts
        /// runs.
        /// </summary>
        public static string SetHotkey = "Set hotkey";

        public static string IsNotAvailable = "is unavailable";

        public static string PressKeys = "Press the keys..";

        /// <summary>
        /// Each lookup key is a literal rather than the field's current value. Calling this again,
        /// for example after the language changes, therefore looks up the English keys afresh
        /// instead of translating text that is already translated. A new field needs both its
        /// default here and a matching Trans.Get line with the same text.
        /// </summary>
        public static void UpdateTexts()
        {
            Ctrl = Trans.Get("Ctrl");
            Shift = Trans.Get("Shift");
            Alt = Trans.Get("Alt");
            Win = Trans.Get("Win");
            SetHotkey = Trans.Get("Set hotkey");
            IsNotAvailable = Trans.Get("is unavailable");
            PressKeys = Trans.Get("Press the keys..");
        }

        /// <summary>
        /// Only a bare key code gets a label. The modifier flags in Keys sit above the key code
        /// bits, so a combined value such as Keys.Control | Keys.A matches no case and returns the
        /// initial value.
        /// </summary>
        public static string GetKeyName(Keys keyCode)
        {
            // This stays the result for every code not listed below, including values that carry
            // modifier bits.
            var keyName = Str.Empty;

            switch (keyCode)
            {
                // Mouse buttons have codes in the Keys enum too, so a mouse button passed in also
                // gets a label.
                case Keys.LButton: keyName = "L_Mouse"; break;
                case Keys.RButton: keyName = "R_Mouse"; break;
                case Keys.Cancel: keyName = "Cancel"; break;
                case Keys.MButton: keyName = "M_Mouse"; break;
                case Keys.XButton1: keyName = "X1_Mouse"; break;
                case Keys.XButton2: keyName = "X2_Mouse"; break;
                case Keys.Back: keyName = "Backspace"; break;
                case Keys.Tab: keyName = "Tab"; break;
                case Keys.LineFeed: keyName = "LineFeed"; break;
                case Keys.Clear: keyName = "Clear"; break;
                // Keys.Enter has the same value as Keys.Return, so the Enter key is also named
                // Return.
                case Keys.Return: keyName = "Return"; break;
                case Keys.ShiftKey: keyName = "ShiftKey"; break;
                case Keys.ControlKey: keyName = "CtrlKey"; break;
                // Keys.Menu is the generic Alt key code. The left and right Alt codes get their
                // own labels further down.
                case Keys.Menu: keyName = "AltKey"; break;
                case Keys.Pause: keyName = "Pause"; break;
                case Keys.Capital: keyName = "Caps_Lock"; break;
                // Keys.HangulMode shares this value with KanaMode, so it is also named Kana.
                case Keys.KanaMode: keyName = "Kana"; break;
                case Keys.JunjaMode: keyName = "Junja"; break;
                case Keys.FinalMode: keyName = "Final"; break;
                // Keys.KanjiMode shares this value with HanjaMode, so it is also named Hanja.
                case Keys.HanjaMode: keyName = "Hanja"; break;
                case Keys.Escape: keyName = "Escape"; break;
                case Keys.IMEConvert: keyName = "Convert"; break;
                case Keys.IMENonconvert: keyName = "NonConvert"; break;
                case Keys.IMEAccept: keyName = "Accept"; break;
                case Keys.IMEModeChange: keyName = "Change"; break;
                case Keys.Space: keyName = "Space"; break;
                // Prior and Next are the Page Up and Page Down codes under their older names, and
                // Capital above is Caps Lock.
                case Keys.Prior: keyName = "Page_Up"; break;
                case Keys.Next: keyName = "Page_Down"; break;
                case Keys.End: keyName = "End"; break;
                case Keys.Home: keyName = "Home"; break;
                case Keys.Left: keyName = "Left_Arrow"; break;
                case Keys.Up: keyName = "Up_Arrow"; break;
                case Keys.Right: keyName = "Right_Arrow"; break;
                case Keys.Down: keyName = "Down_Arrow"; break;
                case Keys.Select: keyName = "Select"; break;
                case Keys.Print: keyName = "Print"; break;
                case Keys.Execute: keyName = "Execute"; break;
                case Keys.Snapshot: keyName = "Print_Screen"; break;
                case Keys.Insert: keyName = "Insert"; break;
                case Keys.Delete: keyName = "Delete"; break;
                case Keys.Help: keyName = "Help"; break;
                // Top-row digits get the bare digit text. The numpad digits further down add a
                // suffix so the two sets stay distinct.
                case Keys.D0: keyName = "0"; break;
                case Keys.D1: keyName = "1"; break;
                case Keys.D2: keyName = "2"; break;
                case Keys.D3: keyName = "3"; break;
                case Keys.D4: keyName = "4"; break;
                case Keys.D5: keyName = "5"; break;
                case Keys.D6: keyName = "6"; break;
                case Keys.D7: keyName = "7"; break;
                case Keys.D8: keyName = "8"; break;
                case Keys.D9: keyName = "9"; break;
                case Keys.A: keyName = "A"; break;
                case Keys.B: keyName = "B"; break;
                case Keys.C: keyName = "C"; break;
                case Keys.D: keyName = "D"; break;
                case Keys.E: keyName = "E"; break;
                case Keys.F: keyName = "F"; break;
                case Keys.G: keyName = "G"; break;
                case Keys.H: keyName = "H"; break;
                case Keys.I: keyName = "I"; break;
                case Keys.J: keyName = "J"; break;
                case Keys.K: keyName = "K"; break;
                case Keys.L: keyName = "L"; break;
                case Keys.M: keyName = "M"; break;
                case Keys.N: keyName = "N"; break;
                case Keys.O: keyName = "O"; break;
                case Keys.P: keyName = "P"; break;
                case Keys.Q: keyName = "Q"; break;
                case Keys.R: keyName = "R"; break;
                case Keys.S: keyName = "S"; break;
                case Keys.T: keyName = "T"; break;
                case Keys.U: keyName = "U"; break;
                case Keys.V: keyName = "V"; break;
                case Keys.W: keyName = "W"; break;
                case Keys.X: keyName = "X"; break;
                case Keys.Y: keyName = "Y"; break;
                case Keys.Z: keyName = "Z"; break;
                // The left and right Windows keys each get their own label; there is no combined
                // Windows key code in this switch.
                case Keys.LWin: keyName = "L_Win"; break;
                case Keys.RWin: keyName = "R_Win"; break;
                case Keys.Apps: keyName = "Apps"; break;
                case Keys.Sleep: keyName = "Sleep"; break;
                // For example, Keys.NumPad5 becomes "5_NumPad", while Keys.D5 above becomes "5".
                case Keys.NumPad0: keyName = "0_NumPad"; break;
                case Keys.NumPad1: keyName = "1_NumPad"; break;
                case Keys.NumPad2: keyName = "2_NumPad"; break;
                case Keys.NumPad3: keyName = "3_NumPad"; break;
                case Keys.NumPad4: keyName = "4_NumPad"; break;
                case Keys.NumPad5: keyName = "5_NumPad"; break;
                case Keys.NumPad6: keyName = "6_NumPad"; break;
                case Keys.NumPad7: keyName = "7_NumPad"; break;
                case Keys.NumPad8: keyName = "8_NumPad"; break;
                case Keys.NumPad9: keyName = "9_NumPad"; break;
                case Keys.Multiply: keyName = "Multiply"; break;
                case Keys.Add: keyName = "Add"; break;
                case Keys.Separator: keyName = "Separator"; break;
                case Keys.Subtract: keyName = "Substract"; break;
                case Keys.Decimal: keyName = "Decimal"; break;
                case Keys.Divide: keyName = "Divide"; break;
                case Keys.F1: keyName = "F1"; break;
                case Keys.F2: keyName = "F2"; break;
                case Keys.F3: keyName = "F3"; break;
                case Keys.F4: keyName = "F4"; break;
                case Keys.F5: keyName = "F5"; break;
                case Keys.F6: keyName = "F6"; break;
                case Keys.F7: keyName = "F7"; break;
                case Keys.F8: keyName = "F8"; break;
                case Keys.F9: keyName = "F9"; break;
                case Keys.F10: keyName = "F10"; break;
                case Keys.F11: keyName = "F11"; break;
                case Keys.F12: keyName = "F12"; break;
                case Keys.F13: keyName = "F13"; break;
                case Keys.F14: keyName = "F14"; break;
                case Keys.F15: keyName = "F15"; break;
                case Keys.F16: keyName = "F16"; break;
                case Keys.F17: keyName = "F17"; break;
                case Keys.F18: keyName = "F18"; break;
                case Keys.F19: keyName = "F19"; break;
                case Keys.F20: keyName = "F20"; break;
                case Keys.F21: keyName = "F21"; break;
                case Keys.F22: keyName = "F22"; break;
                case Keys.F23: keyName = "F23"; break;
                case Keys.F24: keyName = "F24"; break;
                case Keys.NumLock: keyName = "Num_Lock"; break;
                case Keys.Scroll: keyName = "Scroll_Lock"; break;
                case Keys.LShiftKey: keyName = "L_Shift"; break;
                case Keys.RShiftKey: keyName = "R_Shift"; break;
                case Keys.LControlKey: keyName = "L_Ctrl"; break;
                case Keys.RControlKey: keyName = "R_Ctrl"; break;
                case Keys.LMenu: keyName = "L_Alt"; break;
                case Keys.RMenu: keyName = "R_Alt"; break;
                case Keys.BrowserBack: keyName = "Browser_Back"; break;
                case Keys.BrowserForward: keyName = "Browser_Forward"; break;
                case Keys.BrowserRefresh: keyName = "Browser_Refresh"; break;
                case Keys.BrowserStop: keyName = "Browser_Stop"; break;
                case Keys.BrowserSearch: keyName = "Browser_Search"; break;
                case Keys.BrowserFavorites: keyName = "Browser_Favorites"; break;
                case Keys.BrowserHome: keyName = "Browser_Home"; break;
                case Keys.VolumeMute: keyName = "Volume_Mute"; break;
                case Keys.VolumeDown: keyName = "Volume_Down"; break;
                case Keys.VolumeUp: keyName = "Volume_Up"; break;
                case Keys.MediaNextTrack: keyName = "Media_Next"; break;
                case Keys.MediaPreviousTrack: keyName = "Media_Prev"; break;
                case Keys.MediaStop: keyName = "Media_Stop"; break;
                case Keys.MediaPlayPause: keyName = "Media_Play"; break;
                case Keys.LaunchMail: keyName = "Mail"; break;
                case Keys.SelectMedia: keyName = "Select_Media"; break;
                case Keys.LaunchApplication1: keyName = "Launch_App1"; break;
                case Keys.LaunchApplication2: keyName = "LAunch_App2"; break;
                // These labels follow the characters printed on a US layout. On other layouts the
                // same key code may produce a different character.
                case Keys.OemSemicolon: keyName = "Semicolon"; break;
                case Keys.Oemplus: keyName = "Plus"; break;
                case Keys.Oemcomma: keyName = "Comma"; break;
                case Keys.OemMinus: keyName = "Minus"; break;
                case Keys.OemPeriod: keyName = "Period"; break;
                case Keys.OemQuestion: keyName = "Question_Mark"; break;
                case Keys.Oemtilde: keyName = "Tilde"; break;
                case Keys.OemOpenBrackets: keyName = "Open_Brackets"; break;
                case Keys.OemPipe: keyName = "Pipe"; break;
                case Keys.OemCloseBrackets: keyName = "Close_Brackets"; break;
                case Keys.OemQuotes: keyName = "Quotes"; break;
                case Keys.Oem8: keyName = "OEM_8"; break;
                case Keys.OemBackslash: keyName = "Backslash"; break;
                case Keys.ProcessKey: keyName = "Process_Key"; break;
                case Keys.Packet: keyName = "Packet_Key"; break;
                case Keys.Attn: keyName = "Attn"; break;
                case Keys.Crsel: keyName = "Crsel"; break;
                case Keys.Exsel: keyName = "Exsel"; break;
                case Keys.EraseEof: keyName = "Erase_Eof"; break;
                case Keys.Play: keyName = "Play"; break;
                case Keys.Zoom: keyName = "Zoom"; break;
                case Keys.NoName: keyName = "Unknown"; break;
                case Keys.Pa1: keyName = "PA1"; break;
                case Keys.OemClear: keyName = "OEM_Clear"; break;
            }

            // The caller always gets a string back, even for unlisted codes.
            return keyName ?? Str.Empty;
        }

        /// <summary>If key is number, set the number parameter.</summary>
        public static bool IsNumber(Keys key, out int number)
        {
            // The raw code is stored first. When the method returns false it is left in number,
            // not a digit, so callers must check the return value before using number.
            number = (int)key;

            // 0
            if (number > 47 && number < 58)
            {
                // Codes 48 to 57 are Keys.D0 through Keys.D9. For example, Keys.D7 is 55, and 55 -
                // 48 gives 7.
                number -= 48;
                return true;
            }

            // Numpad 0
            if (number > 95 && number < 106)
            {
                // Codes 96 to 105 are Keys.NumPad0 through Keys.NumPad9. For example, Keys.NumPad3
                // is 99, and 99 - 96 gives 3.
                number -= 96;
                return true;
            }

            // Every other code lands here, including a digit combined with modifier bits. For
            // example, Keys.Shift | Keys.D1 is far above 105, so it fails both ranges.
            return false;
        }
    }
}
