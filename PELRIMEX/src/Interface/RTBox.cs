/*
 * Keeps a registry of RichTextBox controls, guarded by UI.Lock, so that theme changes can recolor
 * them, and adds text and paste helpers. Add colors boxes from GridColors and registers them.
 * UpdateColors() later repaints every registered box, and Cleanup drops any box whose Parent is
 * null. Set and UpdateColors(params) recolor boxes without registering them.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELRIMEX.Interface
{
    public static class RTBox
    {
        /// <summary>
        /// Read and written only under UI.Lock, in Add, Cleanup and UpdateColors().
        /// </summary>
        static readonly List<RichTextBox> RTBoxes = new List<RichTextBox>();

        public static void Add(params RichTextBox[] rtBoxes)
        {
            lock (UI.Lock)
                for (int i = 0, iLen = rtBoxes.Length; i < iLen; i++)
                {
                    RichTextBox rtBox = rtBoxes[i];
                    rtBox.ForeColor = GridColors.ForeColor;
                    rtBox.BackColor = GridColors.BackColor; 
                    RTBoxes.Add(rtBox);
                }
        }

        public static void Set(params RichTextBox[] rtBoxes) => UpdateColors(rtBoxes);

        public static string GetText(RichTextBox rtBox) => rtBox.Text.Replace(Str.UnixNL, Str.NL);

        public static string[] GetTextLines(RichTextBox rtBox, bool remEmpty = true) => rtBox.Text.Split(new string[] { Str.UnixNL }, remEmpty ? Str.RemEmpty : Str.RemNone);

        public static bool Paste(RichTextBox rtbox)
        {
            if (Clipboard.ContainsText())
            {
                // When nothing is selected, the caret is after the last character, and the
                // non-empty text does not end in Str.UnixNL, Str.NL is appended first so the
                // pasted text starts on its own line.
                if (rtbox.SelectionLength == 0 && rtbox.SelectionStart == rtbox.Text.Length && rtbox.TextLength > 0 && !rtbox.Text.EndsWith(Str.UnixNL)) rtbox.AppendText(Str.NL);
                rtbox.Focus();
                rtbox.Paste(DataFormats.GetFormat(DataFormats.Text));
                return true;
            }
            else return false;
        }

        internal static void Cleanup()
        {
            lock (UI.Lock)
                for (int i = 0, iLen = RTBoxes.Count; i < iLen; i++)
                    if (RTBoxes[i].Parent == null)
                    {
                        RTBoxes.RemoveAt(i);
                        // Stepping i and iLen back after RemoveAt keeps the index on the item that
                        // slid into the freed slot. For [A, B, C] with B removed at i=1, the next
                        // pass checks C at index 1.
                        i--; iLen--;
                    }
        }

        internal static void UpdateColors()
        {
            lock (UI.Lock)
                for (int i = 0, iLen = RTBoxes.Count; i < iLen; i++)
                {
                    RichTextBox rtBox = RTBoxes[i];
                    rtBox.ForeColor = GridColors.ForeColor;
                    rtBox.BackColor = GridColors.BackColor;
                }
        }

        public static void UpdateColors(params RichTextBox[] rtBoxes)
        {
            for (int i = 0, iLen = rtBoxes.Length; i < iLen; i++)
            {
                RichTextBox rtBox = rtBoxes[i];
                rtBox.ForeColor = GridColors.ForeColor;
                rtBox.BackColor = GridColors.BackColor;
            }
        }
    }
}
