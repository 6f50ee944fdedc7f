using System;
using System.Drawing;
using System.Windows.Forms;
using PELRIMEX.IO;
using PELRIMEX.API;
using PELRIMEX.Threads;
using PELRIMEX.Translate;
using PELRIMEX.Interface;
using PELRIMEX.Com;

namespace PELRIMEX.Interface
{
    /// <summary>Helper functions for Windows.Forms.</summary>
    public static class Forms
    {
        #region Methods (internal)

        internal static void UpdateColors(Form f)
        {

            // Theme colours apply only when themes are on, and only to forms with a title;
            // untitled, slim forms keep their own colours.
            if (Sett.UseThemes == false) return;

            if (Str.NotEmpty(f?.Text))
            {
                f.ForeColor = FormColors.ForeColor;
                f.BackColor = FormColors.BackColor;
            }
        }

        internal static void UpdateColors()
        {
            // Reapplies the current theme to every open form, e.g. after the theme changes.
            foreach (Form f in Application.OpenForms) UpdateColors(f);
        }

        /// <summary>
        /// On load, a form on a screen whose scaling differs from the primary screen is rescaled;
        /// otherwise the current factor and form are recorded in UI.
        /// </summary>
        static void FormLoad(object sender, EventArgs e)
        {
            var f = (Form)sender;
            var dpi = ScreenWork.GetScreenScalingFactor(f);
            if (dpi != UI.PrimaryScreenScalingFactor) UI.UpdateFormToDPI(f);
            else
            {
                UI.LastScalingFactor = dpi;
                UI.LastScaledForm = f;
            }

            // Handlers are attached only after the first scaling, so the initial placement does
            // not fire them.
            f.LocationChanged += FormLocationChanged;
            f.Resize += FormResize;
        }

        /// <summary>
        /// Tracks the last non-minimized state in the tag, so a minimized form still knows whether
        /// to come back maximized. Minimizing leaves the flag unchanged.
        /// </summary>
        static void FormResize(object sender, EventArgs e)
        {
            var f = (Form)sender;
            // Assumes Set has put a FormTagObj in Tag; a form without one throws here.
            var t = (FormTagObj)f.Tag;

            if (f.WindowState == FormWindowState.Maximized)
            {
                t.WasMaximized = true;
                return;
            }
            else if (f.WindowState == FormWindowState.Normal)
            {
                t.WasMaximized = false;
                return;
            }
        }

        static void FormLocationChanged(object sender, EventArgs e)
        {
            UI.UpdateFormToDPI((Form)sender);
        }

        /// <summary>
        /// Saves position and size when the form closes. Close is held off while saving and then
        /// allowed again; a close that an earlier handler cancelled stays cancelled and saves
        /// nothing.
        /// </summary>
        static void FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.Cancel) return;
            e.Cancel = true;
            var f = sender as Form;
            // When maximized or minimized, RestoreBounds gives the normal-state size, so that is
            // what gets stored.
            var b = f.WindowState == FormWindowState.Normal ? f.Bounds : f.RestoreBounds;
            using (var bw = Data.BW())
            {
                Try.Write(bw, new MethodInvoker(delegate ()
                {
                    // Layout: Int32 X, Int32 Y, UInt16 width, UInt16 height, then the maximized
                    // flag. SetBounds reads back in the same order, so both must change together.
                    bw.Write(b.X);
                    bw.Write(b.Y);
                    // Convert.ToUInt16 throws on a negative width or one above 65535.
                    bw.Write(Convert.ToUInt16(b.Width));
                    bw.Write(Convert.ToUInt16(b.Height));
                    bw.Write(Data.ToBytes(WasMaximized(f)));
                })
                , Sett.FormsFile(f), 0, Err.Silent);
            }
            // Closing goes ahead whatever the save result, since errors are reported silently.
            e.Cancel = false;
        }

        static void FormShown(object sender, EventArgs e)
        {
            // On first show, the about box is shown after 0.3 seconds when there are app changes
            // to show; otherwise the update check runs.
            if (Sett.ShowAppChanges) UI.ShowAboutDelayed(0.3);
            else Sett.CheckForUpdates(true, true);
        }

        static void FormDisposed(object sender, EventArgs e)
        {
            // The menu cleanup runs for every form; the control cleanups below run only for forms
            // with a title, which excludes slim forms.
            MenuX.Cleanup();

            if (Str.NotEmpty((sender as Form)?.Text))
            {
                Grid.Cleanup();
                CBtn.Cleanup();
                Btn.Cleanup();
                Lab.Cleanup();
                RTBox.Cleanup();
                TBox.Cleanup();
            }
        }

        /// <summary>
        /// Restores saved bounds from the forms file. With no file it centres on the parent or the
        /// screen; any other read error leaves the designer placement.
        /// </summary>
        static void SetBounds(Form f, SaveBounds saveBounds)
        {
            if (saveBounds == SaveBounds.None) return;

            using (var br = Try.BR(Sett.FormsFile(f), out int fileResult))
            {
                if (fileResult == 0)
                {
                    // The order of reads must match what FormClosing writes.
                    var b = new Rectangle(br.ReadInt32(), br.ReadInt32(), br.ReadUInt16(), br.ReadUInt16());

                    // In CenterParent mode the saved size is kept but the form is moved to the
                    // centre of the parent.
                    if (saveBounds == SaveBounds.CenterParent && GotParent(out Form parent))
                        b = Rect.CenterToPoint(b, Rect.GetCenterPoint(parent.Bounds));

                    // Bounds that go beyond the whole desktop, for example after a display is
                    // removed, are centred in the primary working area with the same size.
                    if (!SystemInformation.VirtualScreen.Contains(b))
                    {
                        var sb = Screen.PrimaryScreen.WorkingArea;
                        b = new Rectangle(N.SplitDif(sb.Width, b.Width), N.SplitDif(sb.Height, b.Height), b.Width, b.Height);
                    }

                    // Manual start position is needed, or Windows Forms would override the bounds
                    // on show.
                    f.StartPosition = FormStartPosition.Manual;
                    f.Bounds = b;

                    // Only the lowest bit of the stored flag byte is read.
                    if (new System.Collections.BitArray(br.ReadBytes(1)).Get(0))
                    {
                        f.WindowState = FormWindowState.Maximized;
                        // Sets the tag flag to match, so a later minimize and restore comes back
                        // maximized.
                        if (f.Tag != null) ((FormTagObj)f.Tag).WasMaximized = true;
                    }
                }
                else if (Try.FileMissing(fileResult))
                {
                    if (saveBounds == SaveBounds.CenterParent && GotParent(out Form parent))
                    {
                        f.StartPosition = FormStartPosition.Manual;
                        f.Bounds = Rect.CenterToPoint(f.Bounds, Rect.GetCenterPoint(parent.Bounds));
                    }
                    else
                        f.StartPosition = FormStartPosition.CenterScreen;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>If Form doesn't fit into current screen, fix it and show on current screen.
        /// <para>Useful when you disconnect display device.</para></summary>
        public static void UpdateLocation(Form f)
        {
            // The normal-state rectangle is tested, so a maximized form is checked by its restore
            // size.
            var b = f.WindowState == FormWindowState.Normal ? f.Bounds : f.RestoreBounds;

            if (!SystemInformation.VirtualScreen.Contains(b))
            {
                var sb = Screen.PrimaryScreen.WorkingArea;
                f.Bounds = new Rectangle(N.SplitDif(sb.Width, b.Width), N.SplitDif(sb.Height, b.Height), b.Width, b.Height);
            }
        }

        /// <summary>Check if Form was maximized.</summary>
        /// <returns>Returns true if Form was or is maximized.</returns>
        public static bool WasMaximized(Form f)
        {
            if (f.Tag != null)
            {
                var t = f.Tag as FormTagObj;
                
                // A minimized form reports its last recorded state; any other form reports its
                // current state.
                if (t != null && f.WindowState == FormWindowState.Minimized)
                    return t.WasMaximized;
            }

            return f.WindowState == FormWindowState.Maximized;
        }

        /// <summary>Restore Form WindowState (Maximized or Normal).</summary>
        /// <returns>Return WindowState restored.</returns>
        public static FormWindowState RestoreWindowState(Form f)
        {
            return f.WindowState = WasMaximized(f) ? FormWindowState.Maximized : FormWindowState.Normal;
        }

        /// <summary>
        /// Runs the designer code first, then adds a tag, icon, handlers, title, font, colours and
        /// saved bounds. The order matters: the tag must exist before SetBounds, and the title
        /// before UpdateColors, which skips untitled forms.
        /// </summary>
        public static void Set(Form f, MethodInvoker initializeComponent, string title = null, SaveBounds saveBounds = SaveBounds.None, bool checkForUpdates = false)
        {
            initializeComponent();

            f.Tag = new FormTagObj();
            f.Icon = Sett.AppIcon;
            f.AutoScaleMode = AutoScaleMode.Font;

            // Message and about forms get no update check and no disposal cleanup.
            if (!(f is FormSay) && !(f is FormAbout))
            {
                if (checkForUpdates) f.Shown += FormShown;
                f.Disposed += FormDisposed;
            }

            // Bounds are saved on close only for forms with a save mode set, and never for
            // FormSay, FormUI or FormThemes.
            if (saveBounds != SaveBounds.None && !(f is FormSay) && !(f is FormUI) && !(f is FormThemes))
                f.FormClosing += FormClosing;

            f.Load += FormLoad;

            // An empty title has three cases. The about form shows licence status. A null title
            // translates the designer text, or uses the product name when that is empty. An empty,
            // non-null string gives the product name with a note when unlicensed.
            if (Str.IsEmpty(title))
            {
                if (f.GetType() == typeof(FormAbout))
                {
                    // For store apps the holder is the current user; otherwise it is the first
                    // line of the licence client text.
                    if (Sett.Licensed)
                        f.Text = Str.Join(Sett.Product, " (", Trans.Get("License holder:"), Str.SP, Sett.IsStoreApp ? API.Env.User : Str.Split(Sett.LicenseClient, new[] { Str.NL })[0], ")");
                    else if (Sett.CheckLicenseExpired())
                        f.Text = Str.Join(Sett.Product, " (", Trans.Get("temporary license is expired"), ")");
                    else
                        f.Text = Str.Join(Sett.Product, " (", Trans.Get("non-commercial use only"), ")");
                }
                else if (title == null)
                    f.Text = Str.IsEmpty(f.Text) ? Sett.Product : Trans.Get(f.Text);
                else
                    f.Text = Sett.Product + (Sett.Licensed ? Str.Empty : Str.Join(" (", Trans.Get("non-commercial use only"), ")"));
            }
            else
            {
                f.Text = title;
            }

            f.Font = Sett.Font;

            // Colours are set after the title, because UpdateColors skips forms without one.
            UpdateColors(f);

            // Bounds are restored last, after the font, so a font-scaled size does not override
            // them.
            SetBounds(f, saveBounds);
        }

        /// <summary>
        /// A borderless, untitled form with no icon, taskbar entry or saved bounds. Its empty title
        /// means theme colours and control cleanup skip it.
        /// </summary>
        public static void SetSlim(Form f, MethodInvoker initializeComponent)
        {
            initializeComponent();

            f.Disposed += FormDisposed;

            f.Text = Str.Empty;

            f.ControlBox = f.ShowIcon = f.ShowInTaskbar = false;
            f.FormBorderStyle = FormBorderStyle.None;
            f.StartPosition = FormStartPosition.Manual;
            f.AutoScaleMode = AutoScaleMode.Font;
            f.Font = Sett.Font;

            UpdateColors(f);
        }

        public static bool IsActive(Form f) => (f != null && Form.ActiveForm == f);
        /// <summary>
        /// Unlike IsActive this takes no null check, so a null form reports not active only when
        /// some form is active.
        /// </summary>
        public static bool NotActive(Form f) => Form.ActiveForm != f;

        #region Find By Title string

        /// <summary>Check if there's an open form by its Title</summary>
        /// <returns>Returns true if form is open and its title starts with given title</returns>
        public static bool IsOpen(string title)
        {
            // Matching is by title prefix and case-sensitive, so "Data" also matches "Database".
            // The first match in open order wins.
            foreach (Form f in Application.OpenForms)
                if (f.Text.StartsWith(title))
                    return true;

            return false;
        }

        /// <summary>Check if there's not an open form by its Title</summary>
        /// <returns>Returns true if no open form's title starts with given title</returns>
        public static bool NotOpen(string title) => !IsOpen(title);

        /// <summary>Find and try to activate window by its Title.</summary>
        public static bool Activate(string title, Form exclude = null, FormActivationType a = FormActivationType.Minimize)
        {
            foreach (Form f in Application.OpenForms)
                if ((exclude == null || exclude != f) && f.Text.StartsWith(title))
                {
                    // Hybrid first tries to activate without minimizing; only if that fails does
                    // it minimize and restore.
                    if (a == FormActivationType.Hybrid)
                    {
                        if (Activate(f, false)) return true;
                        else return Activate(f, true);
                    }
                    else return Activate(f, a == FormActivationType.Minimize);
                }

            return false;
        }

        /// <summary>Find and try to activate window by its Title.</summary>
        /// <param name="found">Returns found window by its Title.</param>
        public static bool Activate(string title, out Form found, Form exclude = null, FormActivationType a = FormActivationType.Minimize)
        {
            foreach (Form f in Application.OpenForms)
                if ((exclude == null || exclude != f) && f.Text.StartsWith(title))
                {
                    found = f;

                    if (a == FormActivationType.Hybrid)
                    {
                        if (Activate(f, false)) return true;
                        else return Activate(f, true);
                    }
                    else return Activate(f, a == FormActivationType.Minimize);
                }

            found = null;
            return false;
        }

        /// <summary>Find window by its title.</summary>
        /// <returns>Returns found window or null.</returns>
        public static Form Get(string title)
        {
            foreach (Form w in Application.OpenForms)
                if (w.Text.StartsWith(title))
                    return w;

            return null;
        }

        #endregion

        #region Find By Type string

        /// <summary>Find and get parent window or null.
        /// <para>First, it returns "ActiveForm",</para>
        /// <para>after that it tries to find one that is visible.</para></summary>
        /// <returns>Return parent window found or null.</returns>
        public static Form GetParent()
        {
            // The active form is returned as is; the fallback below may un-minimize the first
            // visible form it finds as a side effect.
            var parent = Form.ActiveForm;
            if (parent != null) return parent;

            try
            {
                var forms = Application.OpenForms;
                for (int i = 0, l = forms.Count; i < l; i++)
                {
                    var f = forms[i];
                    if (f.Visible)
                    {
                        if (f.WindowState == FormWindowState.Minimized)
                            f.WindowState = WasMaximized(f) ? FormWindowState.Maximized : FormWindowState.Normal;

                        return f;
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>Find and get parent window, where true if parent is not null.
        /// <para>First, it uses the "ActiveForm",</para>
        /// <para>after that it tries to find one that is visible.</para></summary>
        public static bool GotParent(out Form parent)
        {
            // A minimized parent counts as none, so centring does not use its bounds.
            return (parent = GetParent()) != null && (parent.WindowState != FormWindowState.Minimized);
        }

        /// <summary>Get Form from controllers parent property.
        /// <para>It always gets topmost Parent as Form.</para></summary>
        internal static Form Get(Control child)
        {
            if (child == null) return null;

            while (child.Parent != null) child = child.Parent;

            if (!(child is Form)) return null;
            else return child as Form;
        }

        /// <summary>Open Form only if it is already not open.
        /// <para>Check if Form's type is equal 'typeof(Form)'.</para></summary>
        /// <returns>Return true if form is already open.</returns>
        public static bool Show(Type t, bool minimizeForm = true, bool showDialog = true)
        {
            Form f;

            // Matching is by exact type, so subclasses do not count. An open form is only
            // activated, and the type is not created again.
            if (IsOpen(t, out f))
            {
                if (NotActive(f)) Activate(f, minimizeForm);
                return true;
            }

            // Creates the form through a non-public constructor as well. A form shown without a
            // dialog stays open, so only a dialog is disposed here.
            f = (Form)Activator.CreateInstance(t, true);
            if (showDialog) using (f) f.ShowDialog(); else f.Show();

            return false;
        }

        /// <summary>Open Form only if it is already not open.
        /// <para>Check if Form's type is equal "typeof(Form)".</para></summary>
        /// <param name="found">Returns open form.</param>
        /// <returns>Return true if form is already open.</returns>
        public static bool Show(Type t, out Form found, bool minimizeForm = true, bool showDialog = true)
        {
            if (IsOpen(t, out found))
            {
                if (NotActive(found)) Activate(found, minimizeForm);
                return true;
            }

            // A form shown without a dialog stays open, so only a dialog is disposed here.
            var f = (Form)Activator.CreateInstance(t, true);
            if (showDialog) using (f) f.ShowDialog(); else f.Show();

            return false;
        }

        /// <summary>Open and show Dialog only if Form is not already open.
        /// <para>Check if Form's type is equal "typeof(Form)".</para></summary>
        /// <returns>Return true if Form is already open.</returns>
        public static bool Open(Type t, bool showDialog = true)
        {
            if (IsOpen(t)) return true;

            var f = (Form)Activator.CreateInstance(t, true);
            if (showDialog) using (f) f.ShowDialog(); else f.Show();

            return false;
        }

        /// <summary>Open and show Dialog only if Form is not already open.
        /// <para>Check if Form's type is equal "typeof(Form)".</para></summary>
        /// <param name="found">Returns found window</param>
        /// <returns>Return true if Form is already open.</returns>
        public static bool Open(Type t, out Form found, bool showDialog = true)
        {
            if (IsOpen(t, out found)) return true;

            var f = (Form)Activator.CreateInstance(t, true);
            if (showDialog) using (f) f.ShowDialog(); else f.Show();

            return false;
        }

        /// <summary>Check if there's already an open Form of Type by comparing "typeof(Form)".</summary>
        /// <returns>Returns true if Form is already open.</returns>
        public static bool IsOpen(Type t)
        {
            foreach (Form f in Application.OpenForms)
                if (f.GetType() == t)
                    return true;

            return false;
        }

        /// <summary>Check if there's not an open Form of Type by comparing "typeof(Form)".</summary>
        /// <returns>Returns true if Form is not open.</returns>
        public static bool NotOpen(Type t) => !IsOpen(t);

        /// <summary>Check if there's already an open Form of Type by comparing "typeof(Form)".</summary>
        /// <param name="found">Returns open form.</param>
        /// <returns>Returns true if Form is already open.</returns>
        public static bool IsOpen(Type t, out Form found)
        {
            foreach (Form f in Application.OpenForms)
                if (f.GetType() == t)
                {
                    found = f;
                    return true;
                }

            found = null;
            return false;
        }

        /// <summary>Close Form only if it's open.
        /// <para>Check if Form type is equal "typeof(Form)".</para></summary>
        /// <returns>Returns true if found open form and closed it.</returns>
        public static bool Close(Type t)
        {
            Form form = null;
            bool found = false;

            // Only the first form of this type is closed. Exceptions from Close, including a
            // cancelled close, are ignored.
            foreach (Form f in Application.OpenForms)
                if (f.GetType() == t)
                {
                    form = f;
                    found = true;
                    break;
                }

            try
            {
                form?.Close();
            }
            catch { }

            return found;
        }

        /// <summary>Close Form only if it's open.
        /// <para>Check if Form type is equal "typeof(Form)".</para></summary>
        /// <param name="found">Returns true if found open form and closed it or false if there's no open form.</param>
        public static void Close(Type t, out bool found)
        {
            Form form = null;
            found = false;

            foreach (Form f in Application.OpenForms)
                if (f.GetType() == t)
                {
                    form = f;
                    found = true;
                    break;
                }

            try
            {
                form?.Close();
            }
            catch { }
        }

        /// <summary>Try to send keypress.</summary>
        public static void SendKey(string keyString, int msWaitAfter = 0)
        {
            try
            {
                // The key name is wrapped in braces, e.g. "ESC" becomes "{ESC}"; a plain character
                // is sent the same way.
                SendKeys.Send(Str.Join("{", keyString, "}"));

                if (msWaitAfter > 0) Th.Wait(msWaitAfter);
            }
            catch { }
        }

        /// <summary>Try to force window activation. Use for window bugs that can sometimes occur.</summary>
        public static void Activation(Form f)
        {
            // Only acts when no window in the application is active. Escape dismisses whatever
            // holds focus, then the form is raised with short waits in between.
            if (Form.ActiveForm == null)
            {
                Th.Wait(50);

                SendKey("ESC", 100);
                f.BringToFront();
                Th.Wait(100);

                f.Activate();
            }
        }

        /// <summary>After some delay, if there's no active window, try to force window activation.
        /// <para>Use for window bugs that can sometimes occur.</para></summary>
        public static void Activation(Form f, double afterSeconds)
        {
            Timers.JustRunOnce(afterSeconds, new MethodInvoker(delegate () { Activation(f); }));
        }

        /// <summary>If there's no active window, try to force window activation. Just run it again after 1 second.
        /// <para>Use for window bugs that can sometimes occur.</para></summary>
        public static void LazyActivation(Form f)
        {
            // Tries now and once more after one second, if activation is still missing by then.
            Activation(f);
            Activation(f, 1);
        }

        /// <summary>Activate Form and bring it to front.
        /// <para>Check if Form is Minimized and unminimize if needed.</para></summary>
        /// <returns>Returns true if Form is ActiveForm.</returns>
        public static bool Activate(Form f, bool minimizeForm = true)
        {
            // In minimize mode an inactive form is minimized and then restored, which makes
            // Windows bring it forward. The 100 ms wait lets the minimize finish.
            if (minimizeForm)
            {
                if (f.WindowState != FormWindowState.Minimized && Form.ActiveForm != f)
                {
                    f.WindowState = FormWindowState.Minimized;
                    Th.Wait(100);
                }

                RestoreWindowState(f);
            }
            else if (Form.ActiveForm != f)
            {
                // Without minimizing, Escape closes any menu or popup that may block activation
                // first.
                SendKey("ESC", 100);

                if (f.WindowState == FormWindowState.Minimized)
                    RestoreWindowState(f);
            }

            if (Form.ActiveForm != f) Th.Wait(100);

            f.BringToFront();
            f.Activate();

            return Form.ActiveForm == f;
        }

        /// <summary>Find and try to activate Form by its Type comparing "typeof(Form)".</summary>
        public static bool Activate(Type t, FormActivationType a = FormActivationType.Hybrid)
        {
            foreach (Form f in Application.OpenForms)
                if (f.GetType() == t)
                {
                    if (a == FormActivationType.Hybrid)
                    {
                        if (Activate(f, false)) return true;
                        else return Activate(f, true);
                    }
                    else return Activate(f, a == FormActivationType.Minimize);
                }

            return false;
        }

        /// <summary>Find and try to activate Form by its Type comparing 'typeof(Form)'.</summary>
        /// <param name="found">Returns found window</param>
        public static bool Activate(Type t, out Form found, FormActivationType a = FormActivationType.Minimize)
        {
            foreach (Form f in Application.OpenForms)
                if (f.GetType() == t)
                {
                    found = f;
                    
                    if (a == FormActivationType.Hybrid)
                    {
                        if (Activate(f, false)) return true;
                        else return Activate(f, true);
                    }
                    else return Activate(f, a == FormActivationType.Minimize);
                }

            found = null;
            return false;
        }

        /// <summary>Find Form by its Type comparing "typeof(Form)" and try to activate it.</summary>
        /// <param name="doBefore">Do defined action before activating Form, if it's found.</param>
        /// <returns>Returns true if Form is ActiveForm.</returns>
        public static bool Activate(Type t, MethodInvoker doBefore, FormActivationType a = FormActivationType.Minimize)
        {
            foreach (Form f in Application.OpenForms)
                if (f.GetType() == t)
                {
                    if (doBefore != null) doBefore();

                    if (a == FormActivationType.Hybrid)
                    {
                        if (Activate(f, false)) return true;
                        else return Activate(f, true);
                    }
                    else return Activate(f, a == FormActivationType.Minimize);
                }

            return false;
        }

        /// <summary>Find Form by its Type comparing "typeof(Form)" and try to activate it.</summary>
        /// <param name="doBefore">Do defined action before activating Form, if it's found.</param>
        /// <param name="found">Returns found window</param>
        /// <returns>Returns true if Form is ActiveForm.</returns>
        public static bool Activate(Type t, MethodInvoker doBefore, out Form found, FormActivationType a = FormActivationType.Minimize)
        {
            foreach (Form f in Application.OpenForms)
                if (f.GetType() == t)
                {
                    found = f;

                    if (doBefore != null) doBefore();

                    if (a == FormActivationType.Hybrid)
                    {
                        if (Activate(f, false)) return true;
                        else return Activate(f, true);
                    }
                    else return Activate(f, a == FormActivationType.Minimize);
                }

            found = null;
            return false;
        }

        /// <summary>Activate Form and bring it to front.
        /// <para>Check if Form is Minimized and unminimize if needed.</para></summary>
        /// <param name="formNotFoundMessage">Specify message if Form is not found.</param>
        /// <returns>Returns true if Form is ActiveForm.</returns>
        public static bool Activate(Type t, string formNotFoundMessage)
        {
            var result = Activate(t, out Form found, FormActivationType.Minimize);

            if (found == null)
                UI.Say(formNotFoundMessage);

            return result;
        }

        /// <summary>Activate Form and bring it to front.
        /// <para>Check if Form is Minimized and unminimize if needed.</para></summary>
        /// <param name="formNotFoundMessage">Specify message if Form is not found.</param>
        /// <param name="found">Returns found window</param>
        /// <returns>Returns true if Form is ActiveForm.</returns>
        public static bool Activate(Type t, out Form found, string formNotFoundMessage)
        {
            var result = Activate(t, out found, FormActivationType.Minimize);

            if (found == null)
                UI.Say(formNotFoundMessage);

            return result;
        }

        /// <summary>Find window by its Type.</summary>
        /// <returns>Returns Form or null. Use Form.Focus() to set it topmost or flash.</returns>
        public static Form Get(Type t)
        {
            foreach (Form w in Application.OpenForms)
                if (w.GetType() == t)
                    return w;

            return null;
        }

        #endregion

        #region Find By Tag int or string

        /// <summary>Find if Form with Tag of type FormTagObj and its ID property equal is already open.</summary>
        /// <returns>Returns true if Form is open.</returns>
        public static bool IsOpen(int id)
        {
            foreach (Form f in Application.OpenForms)
                if (f.Tag != null && id == ((FormTagObj)f.Tag).ID)
                    return true;

            return false;
        }

        /// <summary>Find if Form with Tag of type FormTagObj and its ID property equal is not open.</summary>
        /// <returns>Returns true if Form is not open.</returns>
        public static bool NotOpen(int id) => !IsOpen(id);

        /// <summary>Find Form with Tag of type FormTagObj and its ID property equal and close it.</summary>
        public static void Close(int id)
        {
            Form form = null;

            foreach (Form f in Application.OpenForms)
                if (f.Tag != null && id == ((FormTagObj)f.Tag).ID)
                {
                    form = f;
                    break;
                }

            try
            {
                form?.Close();
            }
            catch { }
        }

        /// <summary>Find Form with Tag of type FormTagObj and its ID property equal is and try to activate it.</summary>
        /// <returns>Returns true if Form was found and activated.</returns>
        public static bool Activate(int id, FormActivationType a = FormActivationType.Minimize)
        {
            foreach (Form f in Application.OpenForms)
                if (f.Tag != null && id == ((FormTagObj)f.Tag).ID)
                {
                    if (a == FormActivationType.Hybrid)
                    {
                        if (Activate(f, false)) return true;
                        else return Activate(f, true);
                    }
                    else return Activate(f, a == FormActivationType.Minimize);
                }

            return false;
        }

        /// <summary>Find window by its ID tag.</summary>
        /// <returns>Returns Form or null.</returns>
        public static Form Get(int id)
        {
            foreach (Form f in Application.OpenForms)
                if (f.Tag != null && id == ((FormTagObj)f.Tag).ID)
                    return f;

            return null;
        }

        #endregion

        #region Find control under Mouse

        /// <summary>Find and check if Mouse is over Control.</summary>
        public static bool IsMouseOver(Control c, out System.Drawing.Point mousePositionOnControl, bool sendFocus = false)
        {
            mousePositionOnControl = c.PointToClient(Cursor.Position);
            var mouseOver = c.ClientRectangle.Contains(mousePositionOnControl);

            if (mouseOver && sendFocus) c.Focus();

            return mouseOver;
        }

        /// <summary>Find and check if Mouse is over DataGridView.</summary>
        public static bool IsMouseOver(DataGridView grid, out System.Drawing.Point mousePositionOnControl, out DataGridView.HitTestInfo h, bool sendFocus = false)
        {
            var result = IsMouseOver((Control)grid, out mousePositionOnControl, sendFocus);
            h = result ? grid.HitTest(mousePositionOnControl.X, mousePositionOnControl.Y) : null;

            return result;
        }

        /// <summary>Find and check if Mouse is over TreeView.</summary>
        public static bool IsMouseOver(TreeView tree, out System.Drawing.Point mousePositionOnControl, out TreeViewHitTestInfo h, bool sendFocus = false)
        {
            var result = IsMouseOver((Control)tree, out mousePositionOnControl, sendFocus);
            h = result ? tree.HitTest(mousePositionOnControl.X, mousePositionOnControl.Y) : null;

            return result;
        }

        /// <summary>Get child of given Control that is under mouse.
        /// <para>Don't work if Control parent properties are configured.</para>
        /// <para>Use IsMouseOver(), if there's no controllers, rather than GotControlUnderMouse().</para></summary>
        public static bool GotControlUnderMouse(Control parent, out Control controlUnderMouse, out System.Drawing.Point mousePositionOnControl, bool sendFocus = false)
        {
            mousePositionOnControl = parent.PointToClient(Cursor.Position);
            controlUnderMouse = parent.GetChildAtPoint(mousePositionOnControl);

            // A hit on a nested control does not count; only direct children of the parent match.
            if (controlUnderMouse != null && controlUnderMouse.Parent == parent)
            {
                mousePositionOnControl = controlUnderMouse.PointToClient(Cursor.Position);
                if (sendFocus) controlUnderMouse.Focus();
                return true;
            }

            return false;
        }

        /// <summary>Find and get control hit info under mouse.
        /// <para>Check if parent has some controller currently under mouse.</para></summary>
        public static bool GotControlUnderMouse(Control parent, out Control controlUnderMouse, out System.Drawing.Point mousePositionOnControl, out object hitTestInfo, bool sendFocus = false)
        {
            // Hit info is produced only for grids and tree views; other controls under the mouse
            // return false.
            if (GotControlUnderMouse(parent, out controlUnderMouse, out mousePositionOnControl, sendFocus))
            {
                if (controlUnderMouse is DataGridView)
                {
                    hitTestInfo = (controlUnderMouse as DataGridView).HitTest(mousePositionOnControl.X, mousePositionOnControl.Y);
                    return true;
                }
                else if (controlUnderMouse is TreeView)
                {
                    hitTestInfo = (controlUnderMouse as TreeView).HitTest(mousePositionOnControl.X, mousePositionOnControl.Y);
                    return true;
                }
            }

            hitTestInfo = null;
            return false;
        }
        #endregion

        #endregion
    }
}
