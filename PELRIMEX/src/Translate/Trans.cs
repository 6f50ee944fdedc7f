/*
 * Loads a translation table from two binary files and applies it to strings and Windows Forms
 * controls. Init reads the English source file, keeping each entry's numeric ID and source text,
 * then reads the language file and attaches each translated text to the source entry with the same
 * ID. All state is static and shared: Texts, TextsCount and the Translate flag, which stays false
 * until Init has loaded both files; until then Get returns its input and most Set overloads leave
 * controls untouched. Lookups scan the list in order by exact source text or ID, and an empty
 * translation falls back to the original.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELRIMEX.Translate
{
    public static class Trans
    {
        private static string SourceFile;
        private static string TranslationFile;
        /// <summary>
        /// Filled by Init in file order; every lookup walks it from the start and stops at the
        /// first match.
        /// </summary>
        private static List<Text> Texts;
        /// <summary>
        /// Checked by the public methods; it is false both before Init and after an Init that
        /// returned early.
        /// </summary>
        private static bool Translate;
        /// <summary>
        /// Cached count used as the loop bound by all lookups.
        /// </summary>
        private static int TextsCount;

        /// <summary>
        /// Initializes Translator
        /// </summary>
        /// <param name="path">Files' location</param>
        /// <param name="langFileNameNoExt">Language's file name without extension</param>
        /// <param name="showErr">Show read errors</param>
        public static bool Init(string path, string langFileNameNoExt, Err showErr = Err.Show)
        {
            // Translation is off during loading and after any early return, so a failed load
            // leaves Get returning its input.
            Translate = false;
            // An empty language name means the source language itself, which counts as success
            // with nothing loaded.
            if (Str.IsEmpty(langFileNameNoExt))
            {
                return true;
            }

            // path is joined as is, so it must already end with a directory separator.
            SourceFile = path + "en.dat";
            TranslationFile = path + langFileNameNoExt + ".lang";
            // If either file is missing, only Translate has changed and false is returned.
            if (File.Exists(SourceFile) && File.Exists(TranslationFile))
            {
                // A new list and count on each load drop texts from any earlier Init call.
                Texts = new List<Text>();
                TextsCount = 0;
                using (BinaryReader br = IO.Try.BR(SourceFile, out int err, 0, showErr))
                {
                    // An empty source file ends Init with translation off.
                    if (IO.Try.FileIsEmpty(err))
                    {
                        return false;
                    }

                    // On any other non-zero error code the file is not parsed, and Texts stays
                    // empty.
                    if (err == 0)
                    {
                        bool UseBigInt;
                        long Length = br.BaseStream.Length;
                        // Header layout: a 32-bit code page that decodes every text in this file,
                        // three length-prefixed blocks that are skipped, then a flag choosing
                        // 32-bit or 16-bit IDs and one number of that width, which is also
                        // skipped.
                        Encoding Code = Encoding.GetEncoding(br.ReadInt32());

                        // Each skipped block is a length byte n followed by n + 1 bytes; for
                        // example, a byte of 4 skips 5 more bytes.
                        br.ReadBytes(br.ReadByte() + 1);
                        br.ReadBytes(br.ReadByte() + 1);
                        br.ReadBytes(br.ReadByte() + 1);

                        if (UseBigInt = br.ReadBoolean())
                        {
                            br.ReadInt32();
                        }
                        else
                        {
                            br.ReadInt16();
                        }

                        // Body layout: repeated sections, each with an ID-width number and a
                        // length-prefixed block that are skipped, then one byte giving the number
                        // of texts in the section, at most 255.
                        while (br.BaseStream.Position < Length)
                        {
                            if (UseBigInt)
                            {
                                br.ReadInt32();
                            }
                            else
                            {
                                br.ReadInt16();
                            }

                            br.ReadBytes(br.ReadByte() + 1);

                            int NoOfTexts = br.ReadByte();
                            for (int i = 0; i < NoOfTexts; i++)
                            {
                                Text t = new Text
                                {
                                    ID = UseBigInt ? br.ReadInt32() : br.ReadInt16()
                                };
                                // A length byte from 1 to 255 is the byte count itself; 0 means a
                                // UInt16 follows holding the count minus one, so 0 then 299 reads
                                // 300 bytes and long texts can reach 65536 bytes.
                                int Len = br.ReadByte();
                                t.From = Code.GetString(
                                    br.ReadBytes(Len == 0 ? br.ReadUInt16() + 1 : Len)
                                );
                                // A negative ID flags a trailing 32-bit checksum, which the source
                                // file skips; the entry is stored under the positive ID, so -17
                                // becomes 17.
                                if (t.ID < 0)
                                {
                                    t.ID *= -1;
                                    br.ReadUInt32();
                                }
                                Texts.Add(t);
                            }
                        }

                        // Set only after a full parse; if parsing was skipped it stays 0 and every
                        // lookup finds nothing.
                        TextsCount = Texts.Count;
                    }
                }

                // The language file has the same layout, but its entries are matched to the source
                // entries by ID instead of being added.
                using (BinaryReader br = IO.Try.BR(TranslationFile, out int err, 0, showErr))
                {
                    if (IO.Try.FileIsEmpty(err))
                    {
                        return false;
                    }

                    if (err == 0)
                    {
                        long Length = br.BaseStream.Length;
                        // Uses the language file's own code page, which may differ from the source
                        // file's.
                        Encoding Code = Encoding.GetEncoding(br.ReadInt32());

                        br.ReadBytes(br.ReadByte() + 1);
                        br.ReadBytes(br.ReadByte() + 1);
                        br.ReadBytes(br.ReadByte() + 1);

                        bool UseBigInt;
                        if (UseBigInt = br.ReadBoolean())
                        {
                            br.ReadInt32();
                        }
                        else
                        {
                            br.ReadInt16();
                        }

                        while (br.BaseStream.Position < Length)
                        {
                            if (UseBigInt)
                            {
                                br.ReadInt32();
                            }
                            else
                            {
                                br.ReadInt16();
                            }

                            br.ReadBytes(br.ReadByte() + 1);

                            int NoOfTexts = br.ReadByte();
                            for (int i = 0; i < NoOfTexts; i++)
                            {
                                int ID = UseBigInt ? br.ReadInt32() : br.ReadInt16();
                                int Len = br.ReadByte();
                                string Text = Code.GetString(
                                    br.ReadBytes(Len == 0 ? br.ReadUInt16() + 1 : Len)
                                );
                                if (ID < 0)
                                {
                                    // For checksum entries, the stored value must equal the
                                    // CRC-32C of the text re-encoded with this file's code page;
                                    // on a mismatch the entry is dropped and the source text stays
                                    // in use.
                                    if (br.ReadUInt32() != Hash.Crc32C.Get(Code.GetBytes(Text)))
                                    {
                                        continue;
                                    }
                                    ID *= -1;
                                }
                                // Only the first source entry with this ID receives the text; IDs
                                // missing from the source file are ignored, and a later line with
                                // the same ID overwrites an earlier one.
                                for (int j = 0; j < TextsCount; j++)
                                {
                                    if (Texts[j].ID == ID)
                                    {
                                        Texts[j].To = Text;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached whenever both files existed and neither was reported empty, even if an
                // error code skipped parsing.
                Translate = true;
            }
            return Translate;
        }

        /// <summary>
        /// Gets translation of text
        /// </summary>
        /// <param name="text">Text to translate</param>
        /// <returns>Translated text</returns>
        public static string Get(string text)
        {
            // Only the first entry whose source equals text is checked; if its translation is
            // empty the input comes back unchanged, and later duplicates are not searched.
            if (Translate)
            {
                for (int i = 0; i < TextsCount; i++)
                {
                    Text t = Texts[i];
                    if (t.From == text)
                    {
                        if (t.To.Length > 0)
                        {
                            return t.To;
                        }
                        break;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Gets translation of text
        /// </summary>
        /// <param name="texts">Texts to translate</param>
        /// <returns>Translated texts</returns>
        public static string[] GetTexts(params string[] texts)
        {
            // Without translation the same array instance is returned; otherwise a new array of
            // the same length and order.
            if (!Translate)
            {
                return texts;
            }

            List<string> ts = new List<string>();
            for (int i = 0, l = texts.Length; i < l; i++)
            {
                ts.Add(
                    Get(texts[i])
                );
            }
            return ts.ToArray();
        }

        /// <summary>
        /// Gets translation of format string
        /// </summary>
        /// <param name="text">Format string</param>
        /// <param name="translate">Strings needing translation</param>
        /// <returns>Translated format string</returns>
        public static string Get(string text, params string[] translate)
        {
            // Each listed string is looked up, and every occurrence of it inside text is replaced
            // by its translation, in the order given, so a later string is searched in text
            // already changed by earlier replacements.
            if (Translate)
            {
                foreach (string s in translate)
                {
                    for (int i = 0; i < TextsCount; i++)
                    {
                        if (Texts[i].From == s)
                        {
                            if (Texts[i].To.Length > 0)
                            {
                                text = text.Replace(s, Texts[i].To);
                            }
                            break;
                        }
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Gets translation of special encoded text
        /// </summary>
        /// <param name="text">Text to translate</param>
        /// <param name="id">ID of encoded translated text</param>
        public static string Get(string text, int id)
        {
            // Matches by the numeric ID from the files instead of by text; text is only the
            // fallback when the ID is unknown or its translation is empty.
            if (Translate)
            {
                for (int i = 0; i < TextsCount; i++)
                {
                    if (Texts[i].ID == id)
                    {
                        if (Texts[i].To.Length > 0)
                        {
                            return Texts[i].To;
                        }
                        break;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Used by Set(Form) for a child's own children; Set(Control) does not descend further, so
        /// controls below that level keep their text.
        /// </summary>
        private static void Set(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                Set(control);
            }
        }

        public static void Set(Button b)
        {
            // Same lookup as Get, but the button keeps its text when no translation applies.
            if (Translate && !Str.IsEmpty(b.Text))
            {
                for (int i = 0; i < TextsCount; i++)
                {
                    if (Texts[i].From == b.Text)
                    {
                        if (Texts[i].To.Length > 0)
                        {
                            b.Text = Texts[i].To;
                        }
                        break;
                    }
                }
            }
        }

        public static void Set(ToolStripMenuItem t)
        {
            // Same lookup as Get, applied only to this item and not to its drop-down items.
            if (Translate && Str.NotEmpty(t.Text))
            {
                for (int i = 0; i < TextsCount; i++)
                {
                    if (Texts[i].From == t.Text)
                    {
                        if (Texts[i].To.Length > 0)
                        {
                            t.Text = Texts[i].To;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets translation
        /// </summary>
        /// <param name="c">Control to translate</param>
        public static void Set(Control c)
        {
            if (Translate)
            {
                if (Str.NotEmpty(c.Text))
                {
                    for (int i = 0; i < TextsCount; i++)
                    {
                        if (Texts[i].From == c.Text)
                        {
                            if (Texts[i].To.Length > 0)
                            {
                                c.Text = Texts[i].To;
                            }
                            break;
                        }
                    }
                }

                // For a combo box the string items are translated too; items of other types are
                // left as they are.
                if (c is ComboBox)
                {
                    Set(c as ComboBox);
                }
            }
        }

        /// <summary>
        /// Sets translation
        /// </summary>
        /// <param name="controls">Controls to translate</param>
        public static void Set(params Control[] controls)
        {
            if (Translate)
            {
                foreach (Control c in controls)
                {
                    Set(c);
                }
            }
        }

        private static void Set(ComboBox c)
        {
            if (Translate)
            {
                int l = c.Items.Count;
                if (l > 0)
                {
                    for (int i = 0; i < l; i++)
                    {
                        if (c.Items[i] is string)
                        {
                            // Get returns the item unchanged when no translation exists, so every
                            // string item is reassigned either way.
                            c.Items[i] = Get(c.Items[i] as string);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets translation
        /// </summary>
        /// <param name="c">Form to translate</param>
        public static void Set(Form c)
        {
            if (Translate)
            {
                // Translates the form's own caption first, then each direct child and that child's
                // children; deeper nesting is not visited.
                Set((Control)c);

                int l = c.Controls.Count;
                if (l > 0)
                {
                    for (int i = 0; i < l; i++)
                    {
                        Set(c.Controls[i]);
                        if (c.Controls[i].HasChildren)
                        {
                            Set(c.Controls[i].Controls);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets translation
        /// </summary>
        /// <param name="c">Control to translate</param>
        /// <param name="translate">Strings to translate</param>
        public static void Set(Control c, params string[] translate)
        {
            if (Translate && Str.NotEmpty(c.Text))
            {
                // A RichTextBox is read through Interface.RTBox.GetText, and the result is written
                // back through Text even when nothing was replaced.
                string text = c is RichTextBox ? Interface.RTBox.GetText(c as RichTextBox) : c.Text;
                foreach (string s in translate)
                {
                    for (int i = 0; i < TextsCount; i++)
                    {
                        if (Texts[i].From == s)
                        {
                            if (Texts[i].To.Length > 0)
                            {
                                text = text.Replace(s, Texts[i].To);
                            }
                            break;
                        }
                    }
                }
                c.Text = text;
            }
        }

        /// <summary>
        /// ID lookup as in Get(text, id); the control keeps its text when the ID is unknown or its
        /// translation is empty.
        /// </summary>
        public static void Set(Control c, int id)
        {
            if (Translate)
            {
                for (int i = 0; i < TextsCount; i++)
                {
                    if (Texts[i].ID == id)
                    {
                        if (Texts[i].To.Length > 0)
                        {
                            c.Text = Texts[i].To;
                        }
                        break;
                    }
                }
            }
        }

        public static void Set(RichTextBox c)
        {
            if (Translate && Str.NotEmpty(c.Text))
            {
                // The whole box text must match a source entry exactly; partial matches are not
                // translated.
                string text = Interface.RTBox.GetText(c);
                for (int i = 0; i < TextsCount; i++)
                {
                    if (Texts[i].From == text)
                    {
                        if (Texts[i].To.Length > 0)
                        {
                            c.Text = Texts[i].To;
                        }
                        break;
                    }
                }
            }
        }

        private static void Set(ToolStripItem c)
        {
            // Has no Translate check of its own; its callers in this class check it first.
            if (Str.NotEmpty(c.Text))
            {
                for (int i = 0; i < TextsCount; i++)
                {
                    if (Texts[i].From == c.Text)
                    {
                        if (Texts[i].To.Length > 0)
                        {
                            c.Text = Texts[i].To;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Walks only menu items; other item types, such as separators, are skipped along with
        /// anything below them.
        /// </summary>
        private static void SetRecursive(ToolStripItem c)
        {
            if (c is ToolStripMenuItem)
            {
                Set(c);

                ToolStripMenuItem m = c as ToolStripMenuItem;
                int l = m.DropDownItems.Count;
                if (l > 0)
                {
                    for (int i = 0; i < l; i++)
                    {
                        SetRecursive(m.DropDownItems[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Sets translation
        /// </summary>
        /// <param name="recursive">Set translation recursively</param>
        /// <param name="items">Menu items</param>
        public static void Set(Boolean recursive, params ToolStripItem[] items)
        {
            if (Translate)
            {
                foreach (ToolStripItem item in items)
                {
                    if (recursive)
                    {
                        SetRecursive(item);
                    }
                    else if (item is ToolStripMenuItem)
                    {
                        // Without recursion only the given menu items are translated, not their
                        // drop-down items.
                        Set(item);
                    }
                }
            }
        }

        /// <summary>
        /// Sets translation
        /// </summary>
        /// <param name="recursive">Set translation recursively</param>
        /// <param name="menus">Menu items</param>
        public static void Set(Boolean recursive, params MenuStrip[] menus)
        {
            if (Translate)
            {
                foreach (MenuStrip menu in menus)
                {
                    // Applies the same rules as the item overload to every top-level item of each
                    // menu strip.
                    int l = menu.Items.Count;
                    if (l > 0)
                    {
                        for (int i = 0; i < l; i++)
                        {
                            if (recursive)
                            {
                                SetRecursive(menu.Items[i]);
                            }
                            else if (menu.Items[i] is ToolStripMenuItem)
                            {
                                Set(menu.Items[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets translation
        /// </summary>
        /// <param name="recursive">Set translation recursively</param>
        /// <param name="menus">Menu items</param>
        public static void Set(Boolean recursive, params ContextMenuStrip[] menus)
        {
            if (Translate)
            {
                foreach (ContextMenuStrip menu in menus)
                {
                    // Context menus follow the same rules as menu strips.
                    int l = menu.Items.Count;
                    if (l > 0)
                    {
                        for (int i = 0; i < l; i++)
                        {
                            if (recursive)
                            {
                                SetRecursive(menu.Items[i]);
                            }
                            else if (menu.Items[i] is ToolStripMenuItem)
                            {
                                Set(menu.Items[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigns the given text whether or not a translation exists, so it also sets captions
        /// when translation is off.
        /// </summary>
        private static void SetWithoutTypeCheck(ToolStripItem c, string text)
        {
            if (Translate)
            {
                for (int i = 0; i < TextsCount; i++)
                {
                    if (Texts[i].From == text)
                    {
                        if (Texts[i].To.Length > 0)
                        {
                            c.Text = Texts[i].To;
                            return;
                        }
                        break;
                    }
                }
            }

            c.Text = text;
        }

        public static void Set(ToolStripItem c, string text)
        {
            // Separators keep their text; every other item gets the translation of text, or text
            // itself when none exists.
            if (!(c is ToolStripSeparator))
            {
                if (Translate)
                {
                    for (int i = 0; i < TextsCount; i++)
                    {
                        if (Texts[i].From == text)
                        {
                            if (Texts[i].To.Length > 0)
                            {
                                c.Text = Texts[i].To;
                                return;
                            }
                            break;
                        }
                    }
                }

                c.Text = text;
            }
        }

        public static void Set(ToolStripItem c, params string[] texts)
        {
            // Positional: the n-th menu item among the drop-down items gets texts[n], and other
            // items such as separators take no entry. For items Open, separator, Exit with texts
            // "Open", "Exit", Open gets texts[0] and Exit gets texts[1]. texts needs at least one
            // entry per menu item, or the indexing throws.
            if (c is ToolStripMenuItem)
            {
                ToolStripMenuItem m = c as ToolStripMenuItem;
                int l = m.DropDownItems.Count;

                int j = 0;
                if (l > 0)
                {
                    for (int i = 0; i < l; i++)
                    {
                        if (m.DropDownItems[i] is ToolStripMenuItem)
                        {
                            SetWithoutTypeCheck(m.DropDownItems[i], texts[j++]);
                        }
                    }
                }
            }
        }

        public static void Set(MenuStrip c, params string[] texts)
        {
            // Here texts[i] goes to Items[i] whatever the item type; an empty entry leaves that
            // item alone, and texts may be shorter than Items but not longer.
            int l = texts.Length;
            if (l > 0)
            {
                for (int i = 0; i < l; i++)
                {
                    if (Str.NotEmpty(texts[i]))
                    {
                        SetWithoutTypeCheck(c.Items[i], texts[i]);
                    }
                }
            }
        }

        public static void Set(ContextMenuStrip c, params string[] texts)
        {
            // Follows the same positional rule as the drop-down overload: only menu items take
            // entries from texts.
            int l = c.Items.Count;
            int j = 0;
            if (l > 0)
            {
                for (int i = 0; i < l; i++)
                {
                    if (c.Items[i] is ToolStripMenuItem)
                    {
                        SetWithoutTypeCheck(c.Items[i], texts[j++]);
                    }
                }
            }
        }
    }
}
