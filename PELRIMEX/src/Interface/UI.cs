/*
 * Gives WinForms helpers for message and question dialogs built on FormSay, theme loading and
 * saving across the six color sets, per-monitor DPI font scaling, clipboard access, and wiring of
 * drag-to-move and drag-and-drop handlers. TBox mirrors RTBox as a registry of text boxes.
 * Settings changes flow through Update, which applies font, theme and language separately. Each
 * part ends in UpdateFonts, UpdateColors or UpdateTexts, which fan out to the control registries.
 * Scaling values and the screen count are cached lazily in static fields, where 0 means not yet
 * computed.
 */
using PELRIMEX.API;
using PELRIMEX.Com;
using PELRIMEX.IO;
using PELRIMEX.Translate;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace PELRIMEX.Interface
{
    /// <summary>
    /// Holds an ID, an arbitrary payload object and a WasMaximized flag that only this assembly can
    /// write.
    /// </summary>
    public class FormTagObj
    {
        internal bool WasMaximized = false;
        public int ID;
        public object Obj;
    }

    public static class TBox
    {
        /// <summary>
        /// Registry of text boxes that follow theme changes; it is touched only under UI.Lock.
        /// </summary>
        static readonly List<TextBox> TBoxes = new List<TextBox>();

        public static void Add(params TextBox[] tBoxes)
        {
            lock (UI.Lock)
                for (int i = 0, iLen = tBoxes.Length; i < iLen; i++)
                {
                    TextBox tBox = tBoxes[i];
                    tBox.ForeColor = GridColors.ForeColor;
                    tBox.BackColor = GridColors.BackColor;
                    TBoxes.Add(tBox);
                }
        }

        /// <summary>
        /// Colors the given boxes once without registering them, so a later theme switch through
        /// UpdateColors() leaves them unchanged.
        /// </summary>
        public static void Set(params TextBox[] tBoxes) => UpdateColors(tBoxes);

        internal static void Cleanup()
        {
            lock (UI.Lock)
                for (int i = 0, iLen = TBoxes.Count; i < iLen; i++)
                    if (TBoxes[i].Parent == null)
                    {
                        TBoxes.RemoveAt(i);
                        // Backing up i and iLen after RemoveAt re-examines the slot that the next
                        // box moved into, so consecutive parentless boxes are all removed.
                        i--; iLen--;
                    }
        }

        internal static void UpdateColors()
        {
            lock (UI.Lock)
                for (int i = 0, iLen = TBoxes.Count; i < iLen; i++)
                {
                    TextBox tBox = TBoxes[i];
                    tBox.ForeColor = GridColors.ForeColor;
                    tBox.BackColor = GridColors.BackColor;
                }
        }

        public static void UpdateColors(params TextBox[] tBoxes)
        {
            for (int i = 0, iLen = tBoxes.Length; i < iLen; i++)
            {
                TextBox tBox = tBoxes[i];
                tBox.ForeColor = GridColors.ForeColor;
                tBox.BackColor = GridColors.BackColor;
            }
        }
    }

    public static class UI
    {
        internal static bool ThemeEdited { get; set; } = false;
        /// <summary>
        /// Form last rescaled by UpdateFormToDPI. Together with LastScalingFactor, it lets a
        /// repeated call for the same form and factor skip the work.
        /// </summary>
        internal static Form LastScaledForm;

        /// <summary>
        /// Shared lock for the control registries (buttons, labels, grids, menus and text boxes).
        /// Add, Cleanup and the registry updates all hold it.
        /// </summary>
        internal static readonly object Lock = new object();
        public static readonly NotifyIcon NIcon = new NotifyIcon();

        static public void SetNIcon(Icon icon = null, string text = null)
        {
            // Null arguments fall back to the app's icon and product name; every call makes the
            // tray icon visible.
            NIcon.Icon = icon ?? Sett.AppIcon;
            NIcon.Text = text ?? Sett.Product;
            NIcon.Visible = true;
        }

        private static Form _EmptyForm = null;
        /// <summary>
        /// Created on first access and then kept. PrimaryScreenScalingFactor takes its Graphics
        /// from it, and UpdateFonts keeps its font current.
        /// </summary>
        public static Form EmptyForm => _EmptyForm ?? (_EmptyForm = new Form());

        private static float _PrimaryScreenScalingFactor = 0f;
        public static float PrimaryScreenScalingFactor
        {
            get
            {
                // A value of 0 marks the factor as not yet measured. DpiX over the 96 DPI baseline
                // gives the factor, e.g. 144 / 96 = 1.5. Setting it to 0 forces a new measurement.
                if (_PrimaryScreenScalingFactor > 0) return _PrimaryScreenScalingFactor;
                else using (var g = EmptyForm.CreateGraphics()) return _PrimaryScreenScalingFactor = g.DpiX / 96f;
            }
            internal set { _PrimaryScreenScalingFactor = value; }
        }

        private static float _LastScalingFactor = 0f;
        internal static float LastScalingFactor
        {
            get
            {
                // Until a scaling has been recorded, it defaults to the primary screen factor.
                if (_LastScalingFactor > 0) return _LastScalingFactor;
                else return _LastScalingFactor = PrimaryScreenScalingFactor;
            }
            set { _LastScalingFactor = value; }
        }

        private static int _ScreenCount = 0;
        public static int ScreenCount
        {
            get
            {
                // MonitorCount is read once and cached. The internal setter lets callers refresh
                // it, and setting 0 forces a re-read.
                if (_ScreenCount > 0) return _ScreenCount;
                else return _ScreenCount = SystemInformation.MonitorCount;
            }
            internal set { _ScreenCount = value; }
        }

        public static bool Say(string text, bool critical = false, Err showErr = Err.Dialog, bool coverParent = false)
        {
            // Silent mode or empty text shows nothing and returns false. Dialog blocks until the
            // FormSay closes; any other mode opens it modeless and returns at once.
            if (showErr == Err.Silent || Str.IsEmpty(text)) return false;
            if (showErr == Err.Dialog)
                using (FormSay f = new FormSay(text, critical, critical, true, coverParent, null, true)) { f.ShowDialog(); }
            else
                new FormSay(text, critical, critical, true, coverParent, null, false).Show();

            return true;
        }

        public static bool Say(Exception ex, string topText, Err showErr = Err.Dialog, string fileToSaveErrorTo = null)
        {
            if (showErr == Err.Silent) return false;

            // Message layout is: optional top text, Str.NLL, the exception message, Str.NLL, then
            // the stack trace. When a file path is given and Files.WriteText succeeds, the saved
            // location is appended only to the shown text; the file keeps the text as it was
            // before.
            StringBuilder sb = new StringBuilder(Str.NotEmpty(topText) ? topText : Str.Empty);
            if (Str.NotEmpty(topText)) sb.Append(Str.NLL);
            sb.Append(ex.Message);
            sb.Append(Str.NLL);
            sb.Append(ex.StackTrace);
            if (Str.NotEmpty(fileToSaveErrorTo) && Files.WriteText(fileToSaveErrorTo, sb.ToString(), false, showErr))
            {
                sb.Append(Str.NLL);
                sb.Append(Trans.Get("Error saved to") + Str.SP);
                sb.Append(fileToSaveErrorTo);
            }
            // Always shown as critical.
            return Say(sb.ToString(), true, showErr);
        }
        public static bool Say(Exception ex, Err showErr = Err.Dialog, string fileToSaveErrorTo = null) => Say(ex, null, showErr, fileToSaveErrorTo);

        public static bool SayFileMissing(string file, Err showErr = Err.Dialog) => Say(Str.JoinNL(Trans.Get("File missing:"), file), true, showErr);
        public static bool SayDirMissing(string path, Err showErr = Err.Dialog) => Say(Str.JoinNL(Trans.Get("Directory missing:"), path), true, showErr, false);

        internal static void SayDataProcessingIssue(Exception ex, string file, Err showErr = Err.Dialog)
        {
            if (showErr == Err.Silent) return;
            // Only the file's name from Paths.GetName goes into the heading, not the full path.
            Say(ex, Trans.Get("Data processing issue:") + " " + Paths.GetName(file), showErr);
        }

        public static bool Ask(string text, bool critical = false, bool coverParent = false, string okBtnText = null)
        {
            // Modal; returns true only when the dialog closes with OK.
            using (FormSay f = new FormSay(text, critical, true, false, coverParent, okBtnText, true)) { return f.ShowDialog() == DialogResult.OK; }
        }
        public static void Ask(string text, MethodInvoker onOK, bool critical = false, bool coverParent = false, string okBtnText = null)
        {
            FormSay f = new FormSay(text, critical, true, false, coverParent, okBtnText, true);
            // Modeless: returns immediately and runs onOK from FormClosed only if the result is
            // OK. Any other way of closing runs nothing.
            f.FormClosed += (sender, e) => { if (f.DialogResult == DialogResult.OK) onOK(); };
            f.Show();
        }
        public static bool Ask(Exception ex, string topText = null)
        {
            // Same text layout as Say(Exception, ...), without saving to a file, shown as a
            // critical question.
            StringBuilder sb = new StringBuilder(Str.NotEmpty(topText) ? topText : Str.Empty);
            if (Str.NotEmpty(topText)) sb.Append(Str.NLL);
            sb.Append(ex.Message);
            sb.Append(Str.NLL);
            sb.Append(ex.StackTrace);
            return Ask(sb.ToString(), true);
        }

        public static bool AskColor(ref Color selected)
        {
            using (ColorDialog cd = new ColorDialog())
            {
                cd.SolidColorOnly = true;
                cd.AnyColor = true;
                cd.AllowFullOpen = true;
                cd.FullOpen = true;
                // selected is the dialog's starting color; it is overwritten only when the user
                // confirms with OK.
                cd.Color = selected;
                if (cd.ShowDialog() == DialogResult.OK)
                {
                    selected = cd.Color;
                    return true;
                }
                else return false;
            }
        }

        public static bool Retry(string text, bool coverParent = false, string okBtnText = "Try again")
        {
            // Any result other than No counts as a retry, so closing the dialog another way also
            // returns true.
            using (FormSay f = new FormSay(text, true, true, false, coverParent, okBtnText, true)) { return !(f.ShowDialog() == DialogResult.No); }
        }

        public static bool Retry(Exception ex, string topText = null, bool coverParent = false)
        {
            // Only the message is included, with no stack trace, and topText is separated by
            // Str.NL.
            StringBuilder sb = new StringBuilder(Str.NotEmpty(topText) ? topText : Str.Empty);
            if (Str.NotEmpty(topText)) sb.Append(Str.NL);
            sb.Append(ex.Message);
            return Retry(sb.ToString(), coverParent);
        }

        internal static bool ShowSettings(bool onStart)
        {
            // When not licensed, settings are not read and the method still returns true.
            if (Sett.Licensed)
            {
                // At start, read failures are reported through Err.Show; on later calls they go
                // through a dialog.
                bool done = Sett.ReadSettings(onStart ? Err.Show : Err.Dialog);
                if (Sett.UseThemes == true) // only if specified
                {
                    // At start, the theme form opens only if reading failed; later calls always
                    // open it. OK saves the settings, while cancel returns false.
                    if (!onStart || !done)
                        using (FormUI f = new FormUI())
                        {
                            if (f.ShowDialog() == DialogResult.OK) Sett.WriteSettings(Err.Dialog);
                            else return false; // canceled
                        }
                }
            }
            return true;
        }
        public static bool ShowSettings() => ShowSettings(false);

        /// <summary>
        /// Delays through Timers.JustRunOnce, by 0.3 s by default.
        /// </summary>
        public static void ShowAboutDelayed(double secDelay = .3, bool showHelp = false)
            => Timers.JustRunOnce(secDelay, () => ShowAbout(showHelp));
        public static void ShowAbout(bool showHelp = false)
        {
            // An already open FormAbout is activated instead of opening a second one.
            if (!Forms.Activate(typeof(FormAbout), FormActivationType.Hybrid)) using (FormAbout f = new FormAbout(showHelp)) { f.ShowDialog(); }
        }

        public static bool SayAppRuns(Err showErr = Err.Dialog)
            => Say(Trans.Get("Another instance is already running."), false, showErr);
        public static bool SayAppRunsElsewhere(Err showErr = Err.Dialog)
             => Say(Trans.Get("App is already running, from a different directory."), false, showErr);

        internal static bool LoadTheme(string theme, Err showErr = Err.Show)
        {
            // An empty name resets all six color sets to their defaults instead of reading a file.
            if (Str.IsEmpty(theme)) { BtnColors.Reset(); CBtnColors.Reset(); FormColors.Reset(); GridColors.Reset(); LabColors.Reset(); MenuColors.Reset(); }
            else
                using (BinaryReader br = Try.BR(Str.Join(Sett.ThemesPath, theme, ".dat"), out int _err, 0u, showErr, "Theme", null))
                    if (_err == 0)
                    {
                        // The read order must match the write order in SaveTheme, because the sets
                        // share one binary stream.
                        BtnColors.Read(br); CBtnColors.Read(br); FormColors.Read(br); GridColors.Read(br); LabColors.Read(br); MenuColors.Read(br);
                    }
                    else
                    {
                        // Only a missing file triggers recovery: the user is told, the default
                        // theme is applied through UpdateTheme(Str.Empty), and settings are saved.
                        // Other read errors just return false.
                        if (Try.FileMissing(_err))
                        {
                            Say(Str.Join(Trans.Get("File missing:"), Str.NL, theme, ".dat"), true, showErr);
                            UpdateTheme(Str.Empty);
                            Sett.WriteSettings(showErr);
                        }
                        return false;
                    }
            return true;
        }
        internal static bool SaveTheme(string theme, bool alwaysOverride = false)
        {
            if (Str.IsEmpty(theme)) return false;

            string file = theme + ".dat";
            string path = Sett.ThemesPath + file;
            bool ret;
            // Writes when the file is new, when alwaysOverride is set, or when the user agrees to
            // overwrite. If the user declines, nothing is written and false is returned.
            if (!File.Exists(path) || alwaysOverride || Ask(Trans.Get("File already exists:") + " " + file + Str.NL + Trans.Get("Override?")))
                using (BinaryWriter bw = Data.BW())
                    ret = Try.Write(bw, () =>
                    {
                        // Same set order as LoadTheme reads.
                        BtnColors.Write(bw); CBtnColors.Write(bw); FormColors.Write(bw); GridColors.Write(bw); LabColors.Write(bw); MenuColors.Write(bw);
                    }, path, 0, Err.Dialog, 4, "Theme", EncryptionType.None, null);
            else return false;
            return ret;
        }

        /// <summary>
        /// Rescales the settings font from the primary screen to another screen: 9 pt with primary
        /// factor 1.0 on a 1.5 screen gives 9 / 1.0 * 1.5 = 13.5 pt.
        /// </summary>
        private static Font GetScaledFont(float scalingFactor) => new Font(Sett.Font.FontFamily, Sett.Font.SizeInPoints / PrimaryScreenScalingFactor * scalingFactor, Sett.Font.Style);

        private static Font GetDpiFont(Form f)
        {
            // With one monitor, or with a monitor that matches the primary factor, the settings
            // font is returned unchanged.
            if (ScreenCount > 1)
            {
                float scalingFactor = ScreenWork.GetScreenScalingFactor(f);
                if (scalingFactor != PrimaryScreenScalingFactor) return GetScaledFont(scalingFactor);
                else return Sett.Font;
            }
            else return Sett.Font;
        }

        internal static void UpdateFormToDPI(Form f)
        {
            if (ScreenCount > 1)
            {
                float scalingFactor = ScreenWork.GetScreenScalingFactor(f);
                // Skips the work when the same form is rescaled again at the same factor.
                if (LastScaledForm != f || LastScalingFactor != scalingFactor)
                {
                    LastScalingFactor = scalingFactor;
                    LastScaledForm = f;
                    // The size is captured before the font change and restored afterwards, so the
                    // new font leaves the form's size as it was.
                    Size size = f.Size;
                    f.Font = GetScaledFont(scalingFactor);
                    // Grid and menu fonts are updated from the form once its font has changed.
                    Grid.UpdateFonts(f);
                    MenuX.UpdateFonts(f);
                    f.Size = size;
                }
            }
        }

        internal static void UpdateFormsLocation()
        {
            foreach (Form f in Application.OpenForms) Forms.UpdateLocation(f);
        }

        internal static void UpdateFonts()
        {
            // EmptyForm gets the plain settings font. Each open form gets its DPI-adjusted font
            // and grid fonts, and menus are then updated once for all forms.
            EmptyForm.Font = Sett.Font;
            foreach (Form f in Application.OpenForms)
            {
                f.Font = GetDpiFont(f);
                Grid.UpdateFonts(f);
            }
            MenuX.UpdateFonts();
        }
        internal static void UpdateColors()
        {
            // Repaints every registry from the current color sets; called after a theme has been
            // loaded or reset.
            Forms.UpdateColors();
            Grid.UpdateColors();
            TBox.UpdateColors();
            RTBox.UpdateColors();
            Lab.UpdateColors();

            Btn.UpdateColors();
            CBtn.UpdateColors();
        }
        internal static void UpdateTexts()
        {
            MenuX.UpdateTexts();
            SKey.UpdateTexts();
            Grid.UpdateTexts();
            Lab.UpdateTexts();

            Btn.UpdateTexts();
            CBtn.UpdateTexts();
        }
        internal static bool UpdateTheme(string theme = null)
        {
            // Null reapplies the current colors, and the current theme name recolors without
            // reloading. Any other name is stored only after LoadTheme succeeds.
            if (theme == null || theme == Sett.Theme || LoadTheme(theme))
            {
                if (theme != null) Sett.Theme = theme;
                UpdateColors();
                return true;
            }
            else return false; // theme didn't load
        }
        internal static void Update(Font font, string lang, string theme, Err showErr = Err.Show)
        {
            // Font, theme and language are applied independently, each only when it differs. Theme
            // and language are stored only after they load, so one failure leaves the other
            // changes applied.
            if (font != Sett.Font) { Sett.Font = font; UpdateFonts(); }
            if (theme != Sett.Theme && LoadTheme(theme, showErr)) { Sett.Theme = theme; UpdateColors(); }
            if (lang != Sett.Lang && Trans.Init(Sett.LangsPath, lang, showErr)) { Sett.Lang = lang; UpdateTexts(); }
        }

        public static Font TryGetFont(string fontFamilyName, float sizeInPoints, FontStyle fontStyle)
        {
            Font Get(string name)
            {
                try
                {
                    if (new FontFamily(name).IsStyleAvailable(fontStyle))
                        return new Font(name, sizeInPoints, fontStyle); // Style may not be available
                    else return new Font(name, sizeInPoints);
                }
                catch { }
                return null;
            }
            // Fallback chain: the requested family, then the message box font's family at the same
            // size and style, then SystemFonts.MessageBoxFont itself at its own size. Get returns
            // null when construction throws, e.g. for a family that is not installed, and drops
            // the style when the family lacks it.
            return Get(fontFamilyName) ?? Get(SystemFonts.MessageBoxFont.FontFamily.Name) ?? SystemFonts.MessageBoxFont;
        }
        public static Font TryGetFontBold(string fontFamilyName, float sizeInPoints)
        {
            Font Get(string name)
            {
                try
                {
                    if (new FontFamily(name).IsStyleAvailable(FontStyle.Bold))
                        return new Font(name, sizeInPoints, FontStyle.Bold); // Style may not be available
                    else return new Font(name, sizeInPoints);
                }
                catch { }
                return null;
            }
            // Same chain as TryGetFont, with Bold as the style.
            return Get(fontFamilyName) ?? Get(SystemFonts.MessageBoxFont.FontFamily.Name) ?? SystemFonts.MessageBoxFont;
        }
        public static Font TryGetFontBold(float sizeInPoints)
        {
            Font Get(string name)
            {
                try
                {
                    if (new FontFamily(name).IsStyleAvailable(FontStyle.Bold))
                        return new Font(name, sizeInPoints, FontStyle.Bold); // Style may not be available
                    else return new Font(name, sizeInPoints);
                }
                catch { }
                return null;
            }
            // Starts directly from the message box font's family, since no family name is given.
            return Get(SystemFonts.MessageBoxFont.FontFamily.Name) ?? SystemFonts.MessageBoxFont;
        }

        public static void SetFonts(Font f, params Control[] controls)
        {
            for (int i = 0, iLen = controls.Length; i < iLen; i++)
                controls[i].Font = f;
        }
        public static void SetForeColor(Color c, params Control[] controls)
        {
            for (int i = 0, iLen = controls.Length; i < iLen; i++)
                controls[i].ForeColor = c;
        }
        public static void SetBackColor(Color c, params Control[] controls)
        {
            for (int i = 0, iLen = controls.Length; i < iLen; i++)
                controls[i].BackColor = c;
        }

        /// <summary>
        /// The client area is converted to screen coordinates so it can be compared with
        /// Control.MousePosition, which is in screen coordinates.
        /// </summary>
        public static bool IsMouseOver(Control c) => c.RectangleToScreen(c.ClientRectangle).Contains(Control.MousePosition);

        public static bool GetClipboardText(out string text, int maxLen)
        {         
            if (Clipboard.ContainsText())
            {
                // A maxLen of 0 or less means no limit. Otherwise longer text is cut and marked,
                // e.g. maxLen 5 turns abcdefgh into abcde...
                if (maxLen > 0 && Clipboard.GetText().Length > maxLen) text = Clipboard.GetText().Substring(0, maxLen) + "...";
                else text = Clipboard.GetText();
                return true;
            }
            else
            {
                // The out value is empty rather than null when the clipboard holds no text.
                text = Str.Empty;
                return false;
            }
        }
        public static bool GetClipboardText(out string text) => GetClipboardText(out text, 0);
        public static string GetClipboardText(int maxLen) { GetClipboardText(out string text, maxLen); return text; }
        public static string GetClipboardText() => GetClipboardText(0);
        public static void SetClipboardText(string text)
        {
            // Clipboard access needs an STA thread, so the set runs on a dedicated STA thread and
            // the caller blocks on Join until it finishes.
            var t = new Thread(() => Clipboard.SetText(text));
            t.SetApartmentState(ApartmentState.STA); t.Start(); t.Join();
        }

        public static void SuspendLayout(params Control[] controls)
        {
            foreach (Control c in controls) c.SuspendLayout();
        }
        public static void ResumeLayout(params Control[] controls)
        {
            foreach (Control c in controls) c.ResumeLayout();
        }

        public static void SetMoveForm(Form f, params Control[] controls)
        {
            // Each call adds new handlers, so calling it twice for the same controls makes each
            // press start FormWork.Move twice.
            f.MouseDown += (sender, e) => FormWork.Move(f, e);
            void SetMF_NMD(Control con)
            {
                // A SplitContainer gets handlers on both panels, and Label, Panel and
                // TableLayoutPanel are wired directly. Other control types are left alone, and
                // children are not visited.
                if (con is SplitContainer s) { s.Panel1.MouseDown += (sender, e) => FormWork.Move(f, e); s.Panel2.MouseDown += (sender, e) => FormWork.Move(f, e); }
                else if (con is Label || con is Panel || con is TableLayoutPanel) con.MouseDown += (sender, e) => FormWork.Move(f, e);
            }
            foreach (Control c in controls) SetMF_NMD(c);
        }
        public static void SetMoveFormRecursive(Form f, params Control[] controls)
        {
            f.MouseDown += (sender, e) => FormWork.Move(f, e);
            void SetMF_NMD(Control con)
            {
                // Recurses into both SplitContainer panels and into the children of Panel and
                // TableLayoutPanel; labels are wired but not descended into.
                if (con is SplitContainer s)
                {
                    s.Panel1.MouseDown += (sender, e) => FormWork.Move(f, e); s.Panel2.MouseDown += (sender, e) => FormWork.Move(f, e);
                    foreach (Control c in s.Panel1.Controls) SetMF_NMD(c); foreach (Control c in s.Panel2.Controls) SetMF_NMD(c);
                }
                else if (con is Label) con.MouseDown += (sender, e) => FormWork.Move(f, e);
                else if (con is Panel || con is TableLayoutPanel) { con.MouseDown += (sender, e) => FormWork.Move(f, e); foreach (Control c in con.Controls) SetMF_NMD(c); }
            }
            // When no controls are given, every top-level control of the form is walked.
            if (controls.Length > 0) foreach (Control c in controls) SetMF_NMD(c);
            else foreach (Control c in f.Controls) SetMF_NMD(c);
        }

        public static void SetMoveForm(Form f, MethodInvoker doBefore, params Control[] controls)
        { // Panels and labels can't set focus, therefore cannot lose it
            // doBefore runs before each move and may be null.
            f.MouseDown += (sender, e) => { doBefore?.Invoke(); FormWork.Move(f, e); };
            void SetMF_NMD(Control con)
            {
                if (con is SplitContainer s) { s.Panel1.MouseDown += (sender, e) => { doBefore?.Invoke(); FormWork.Move(f, e); }; s.Panel2.MouseDown += (sender, e) => { doBefore?.Invoke(); FormWork.Move(f, e); }; }
                else if (con is Label || con is Panel || con is TableLayoutPanel) con.MouseDown += (sender, e) => { doBefore?.Invoke(); FormWork.Move(f, e); }; 
            }
            foreach (Control c in controls) SetMF_NMD(c);
        }
        public static void SetMoveFormRecursive(Form f, MethodInvoker doBefore, params Control[] controls)
        { // Panels and labels can't set focus, therefore cannot lose it
            f.MouseDown += (sender, e) => { doBefore?.Invoke(); FormWork.Move(f, e); };
            void SetMF_NMD(Control con)
            {
                if (con is SplitContainer s)
                {
                    s.Panel1.MouseDown += (sender, e) => { doBefore?.Invoke(); FormWork.Move(f, e); }; s.Panel2.MouseDown += (sender, e) => { doBefore?.Invoke(); FormWork.Move(f, e); };
                    foreach (Control c in s.Panel1.Controls) SetMF_NMD(c); foreach (Control c in s.Panel2.Controls) SetMF_NMD(c);
                }
                else if (con is Label) con.MouseDown += (sender, e) => { doBefore?.Invoke(); FormWork.Move(f, e); };
                else if (con is Panel || con is TableLayoutPanel) { con.MouseDown += (sender, e) => { doBefore?.Invoke(); FormWork.Move(f, e); }; foreach (Control c in con.Controls) SetMF_NMD(c); }
            }
            // Same traversal as the recursive overload without doBefore, including the fallback to
            // the form's own controls.
            if (controls.Length > 0) foreach (Control c in controls) SetMF_NMD(c);
            else foreach (Control c in f.Controls) SetMF_NMD(c);
        }

        public static void SetDragDrop(DragEventHandler dragEnter, DragEventHandler dragDrop, params Control[] controls)
        {
            // Each given control and its whole child tree get AllowDrop and both handlers.
            foreach (Control c in controls) { c.AllowDrop = true; c.DragEnter += dragEnter; c.DragDrop += dragDrop; SetDragDrop(c.Controls, dragEnter, dragDrop); }
        }

        public static void SetDragDrop(Control.ControlCollection cc, DragEventHandler dragEnter, DragEventHandler dragDrop)
        {
            // The recursion ends at controls that have no children.
            foreach (Control c in cc) { c.AllowDrop = true; c.DragEnter += dragEnter; c.DragDrop += dragDrop; SetDragDrop(c.Controls, dragEnter, dragDrop); }
        }
    }
}
