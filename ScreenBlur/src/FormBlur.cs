/*
 * Shows a borderless, topmost lock window that covers the whole virtual screen and closes through
 * CloseNow, which callers reach on an accepted typed password, a qualifying swipe, a scheduled or
 * idle timeout, or a click in preview mode. The constructor loads translated strings, images,
 * colors and, in preview, the customizing panel; FormBlur_Shown then adds the unlock menu, swipe
 * handlers and timers. A one-second count timer drives reactivation, cursor hiding, the status
 * text and the auto-unlock countdown, while a half-second timer re-fits the bounds. The private
 * Locked flag is shared state: FormClosing cancels every close while it is true, so CloseNow
 * clears it before calling Close.
 */
using PELRIMEX;
using PELRIMEX.API;
using PELRIMEX.Interface;
using PELRIMEX.IO;
using PELRIMEX.Threads;
using PELRIMEX.Translate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;

namespace ScreenBlur
{
    internal partial class FormBlur : Form
    {
        #region Declarations
        // App-level
        internal readonly LockReason Reason = LockReason.preview;
        /// <summary>
        /// Moment the form was built; w_TimerCount measures elapsed time from here for both the
        /// ten-second reactivation pulse and the auto-unlock countdown.
        /// </summary>
        private readonly DateTime LockTime = DateTime.Now;
        /// <summary>
        /// True only when Reason is preview; preview forms close on a click or long idle, skip lock
        /// logging and are the only ones that may show the customizing panel.
        /// </summary>
        private readonly bool Preview;
        /// <summary>
        /// Fixed in the constructor; when true btnUser stays hidden and no status text is ever
        /// written to it.
        /// </summary>
        private readonly bool HideUserButton;
        /// <summary>
        /// Turned on only by SetUnlockSpan; from then on each count tick compares UnlockSpan with
        /// the time since LockTime.
        /// </summary>
        private bool AutoUnlock;
        /// <summary>
        /// Rolling buffer of typed printable characters, kept at most Program.MaxPassLen long by
        /// dropping the oldest one.
        /// </summary>
        private readonly StringBuilder Pass = new StringBuilder();
        /// <summary>
        /// Cleared only by CloseNow; while true FormClosing cancels any close request.
        /// </summary>
        private bool Locked = true;

        // UI-states
        private bool DialogVisible;
        /// <summary>
        /// Refreshed on every count tick; while true DoActivate does nothing and the monitor may be
        /// turned off.
        /// </summary>
        private bool UserIdle;
        /// <summary>
        /// Set on the first deactivation while locked; afterwards, showing the cursor again also
        /// restarts the mouse-parking timer.
        /// </summary>
        private bool Deactivated;
        /// <summary>
        /// Mirrors the Cursor.Hide and Cursor.Show calls so each is made only once per state
        /// change.
        /// </summary>
        private bool CursorVisible = true;
        /// <summary>
        /// Last pointer position sampled by the count timer; ShowCursor also uses it as the centre
        /// of a small dead zone.
        /// </summary>
        private Point MousePos = new Point(0, 0);
        /// <summary>
        /// Added only to the displayed remaining time, not to the close test. With UnlockSpan 10
        /// minutes and 3 minutes elapsed, the label reads 8 minutes (7:00 plus 1:01 gives 8:01, and
        /// seconds are dropped once minutes show).
        /// </summary>
        private TimeSpan ExtraSpan = new TimeSpan(0, 1, 1);
        private TimeSpan UnlockSpan;
        /// <summary>
        /// Square around the last qualifying press; Empty means the press did not qualify and
        /// swipe_MouseUp ignores the release.
        /// </summary>
        private Rectangle MouseSwipeRect = Rectangle.Empty;

        // Language
        private readonly string SUPP;
        private readonly string FILES;
        /// <summary>
        /// SUPP and FILES are only pieces used to build FILTER.
        /// </summary>
        private readonly string FILTER;
        private readonly string SELECT;
        /// <summary>
        /// Appended once to btnUser text with a trailing newline, which KeyPress uses as the marker
        /// that it is already there.
        /// </summary>
        private readonly string CAPS;
        private readonly string PREVIEW;

        // Timers
        internal Timer TimerCount;
        /// <summary>
        /// TimerUpdate re-fits bounds, TimerCount runs the once-a-second status logic,
        /// TimerMouseMove parks the pointer and TimerUnlock retires the schedule menu; all are
        /// created in FormBlur_Shown, not in the constructor.
        /// </summary>
        internal Timer TimerUpdate;
        internal Timer TimerMouseMove;
        internal Timer TimerUnlock;

        // Menus
        private MenuX MenuUnlock;
        /// <summary>
        /// Holds the four power actions; FormBlur_Shown may insert the schedule submenu and a
        /// separator at the top, which shifts item indexes in MenuAction_ItemClicked.
        /// </summary>
        private readonly MenuX MenuAction;

        // Caps Lock toggle in bit 0; Control.IsKeyLocked reads the same on Windows, but Mono always
        // answers false
        [DllImport("user32")]
        private static extern short GetKeyState(int nVirtKey);
        #endregion

        #region UI
        /// <summary>
        /// Extra window styles are applied when the native window is created.
        /// </summary>
        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams parentParams = base.CreateParams;
                parentParams.ExStyle |= 0x02000000; // WS_EX_COMPOSITED - prevents repainting children when moving form
                parentParams.ExStyle &= ~0x00000001; // WS_EX_DLGMODALFRAME - Mono sets it for ShowIcon false even without a border, and shrinks the form
                return parentParams;
            }
        }

        /// <summary>
        /// Reason is assigned inside the Preview expression, and HideUserButton and CanCustomize
        /// both read Preview, so these assignments must stay before the code that uses them.
        /// </summary>
        internal FormBlur(LockReason reason)
        {
            Forms.SetSlim(this, InitializeComponent);

            // Translate some strings
            SUPP = Trans.Get("Supported files");
            FILES = Trans.Get("files");
            // Dialog filter in description|pattern pairs; the first entry lists all four
            // extensions so every supported file shows by default.
            FILTER = SUPP + "|*.png;*.jpeg;*.jpg;*.bmp|PNG " + FILES + " (*.png)|*.png|JPEG " + FILES + " (*.jpeg;*.jpg)|*.jpeg;*.jpg|Bitmap " + FILES + " (*.bmp)|*.bmp";
            SELECT = Trans.Get("Select a PNG, JPEG or Bitmap file");
            CAPS = Trans.Get("Caps Lock is active");
            PREVIEW = Trans.Get("Locked in preview mode") + Str.NL + Trans.Get("Click here to unlock");

            Preview = (Reason = reason) == LockReason.preview;

            // The user button is hidden only outside preview, when licensed or when lock-on-use is
            // disabled on Vista or later, and only if a per-user HideUserButton.txt file exists.
            HideUserButton = !Preview
                && (Sett.Licensed || (Program.Set.DisableLockOnUse && OS.OSVersion >= OS.Version.Vista))
                && File.Exists(Sett.File("HideUserButton.txt", ResType.PerUser));

            btnUser.Visible = !HideUserButton;

            if (Preview && !HideUserButton)
            {
                // Preview text is set early; the product name set further down skips preview forms
                // so this text survives.
                btnUser.Text = PREVIEW;
            }

            // Show blur panel
            panBlur.Visible = CanCustomize;
            // Bold is applied only when the font family supports it, since constructing an
            // unsupported style raises an error.
            if (CanCustomize && Font.FontFamily.IsStyleAvailable(FontStyle.Bold))
            {
                panBlur.Font = new Font(Font, FontStyle.Bold);
            }

            // Initialize context menu
            MenuX.InitSlim(ref MenuAction, this, MenuAction_ItemClicked, "Sleep", "Log off", "Shut down", "Restart");
            // Opening aligns item widths with btnUser, and any key press closes the menu.
            MenuAction.Opening += MenuAction_Opening;
            MenuAction.PreviewKeyDown += MenuAction_PreviewKeyDown;

            // Show a PictureBox image
            if (Sett.Licensed && Reason == LockReason.demand && Program.GotLockIm)
            {
                // A lock-image path given as the second program argument wins over the saved front
                // image, then the slot is emptied so it is used once.
                SetFrontIm(Program.Args[1]);
                Program.Args[1] = Str.Empty;
            }
            else
            {
                UpFrontIm(false);
            }

            // Show a Form background image
            UpBackIm(false, Preview);

            // Set form color opacity
            BackColor = Program.Set.BackColor;
            // Settings store opacity as a percentage, so 84 becomes 0.84.
            Opacity = Program.Set.Opacity / 100.0;

            // When customizing is possible, set blur panel values
            if (CanCustomize)
            {
                SetBtnBg(btnBackColor, Program.Set.BackColor);
                SetBtnBg(btnFrontColor, Program.Set.FrontColor);
                // TrackBar.Value throws outside Minimum..Maximum, so the stored opacity must lie
                // in 68..100 here; tbOpacity_ValueChanged ignores this change because the bar is
                // not focused.
                tbOpacity.Value = Program.Set.Opacity;
            }

            // Show product name, except over the preview hint set above
            if (!Preview)
            {
                btnUser.Text = Sett.Product;
            }

            UpdateLocations();

            // The designer code suspends layout of tableBlur, panBlur and the form and never
            // resumes it; this call is the matching resume and must stay last.
            UI.ResumeLayout(tableBlur, panBlur, this);
        }

        /// <summary>
        /// Runs once the window is first shown, so timers and menus start only after the form is on
        /// screen.
        /// </summary>
        private void FormBlur_Shown(object sender, EventArgs ev)
        {
            // Mono scales the form by its font when it loads and never reports the process as
            // responding to w_TimerUpdate, so the bounds are set again here.
            UpdateLocations();

            pboxIM.Focus();

            if (!Preview)
            {
                // Preview sessions are never logged as locks.
                Program.Log.ScreenLocked(Reason);
            }

            // Show auto-unlock options when demanding (not preview or idle)
            string[] autoUn = GetAutoUnlockSpans();

            // Init unlock timer
            TimerUnlock = Timers.New(this, 5, w_TimerUnlock, false);

            // Init unlock menu
            if (Reason == LockReason.demand && autoUn.Length > 0)
            {
                // Rewrites every unlock item text from its integer id, which is a count of
                // minutes.
                void setMenuUnlockTxt()
                {
                    for (int i = 0, len = MenuUnlock.Items.Count; i < len; i++)
                    {
                        // Item ids are minutes. 90 shows "01:30", and 1500 shows "1 day + 01:00".
                        TimeSpan span = TimeSpan.FromMinutes(MenuUnlock.ItemIntID(i));
                        string hrMin = span.Hours.ToString("00") + ":" + span.Minutes.ToString("00");

                        MenuUnlock.Items[i].Text = span.Days > 0
                            ? span.Days + " " + Trans.Get(span.Days == 1 ? "day" : "days") + " + " + hrMin
                            : hrMin;
                    }
                }

                // The span is started only when the lock file holding the unlock moment was
                // written successfully.
                void menuUnlock_ItemClicked(object s, ToolStripItemClickedEventArgs e)
                {
                    pboxIM.Focus();
                    TimeSpan unlSpan = TimeSpan.FromMinutes(MenuUnlock.ItemIntID(e));

                    if (Program.WriteLockFile(DateTime.Now + unlSpan))
                    {
                        SetUnlockSpan(unlSpan);
                    }
                }

                // Items come from the auto-unlock file, one per listed minute count.
                MenuX.InitSlim(ref MenuUnlock, this, setMenuUnlockTxt, menuUnlock_ItemClicked, autoUn);

                MenuAction.SuspendLayout();
                // Both inserts go to index 0, so the submenu ends up first and the separator
                // second.
                MenuAction.Items.Insert(0, MenuX.Separator);
                MenuAction.Items.Insert(0, MenuX.NewItem("Schedule unlock after", MenuUnlock));
                MenuAction.ResumeLayout();
                // A right click on either the form or the picture box opens the unlock menu
                // directly.
                ContextMenuStrip = pboxIM.ContextMenuStrip = MenuUnlock;

                // After the TimerUnlock interval, w_TimerUnlock removes the schedule option again
                // once both menus are closed, so scheduling is offered only for a short while
                // after locking.
                Timers.Enable(TimerUnlock);
            }

            // Bind unlock events
            if (Program.Set.UnlockOnSwipe)
            {
                // The picture box covers the primary work area, so both it and the form need the
                // handlers for a swipe to register anywhere.
                MouseDown += swipe_MouseDown;
                MouseUp += swipe_MouseUp;

                pboxIM.MouseDown += swipe_MouseDown;
                pboxIM.MouseUp += swipe_MouseUp;
            }

            // Start timers
            TimerUpdate = Timers.New(this, 0.5, w_TimerUpdate, true);
            TimerCount = Timers.Run(this, 1, w_TimerCount, false);
            // Created disabled; Activation enables it when the form had to pull itself back to the
            // front.
            TimerMouseMove = Timers.New(this, 0.2, MoveMouse, false);

            // This displays the form and pulses its activation if another app got it behind
            BringToFront();
            // BringToFront and Activate pull the window above other apps that may have taken the
            // foreground before it was shown.
            Activate();

            pboxIM.Focus();
        }

        /// <summary>
        /// Losing focus while locked triggers an immediate attempt to take it back.
        /// </summary>
        private void FormBlur_Deactivate(object sender, EventArgs e)
        {
            if (Locked)
            {
                Deactivated = true;
                Activation();
            }
        }

        /// <summary>
        /// Each printable key is appended to Pass and the whole buffer is tested. With MaxPassLen 4
        /// and buffer "abcd", typing "e" drops "a", leaves "bcde", and Unlock gets length 4.
        /// </summary>
        private void FormBlur_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Bit 0 of GetKeyState is the Caps Lock toggle state.
            if ((GetKeyState((int)Keys.CapsLock) & 1) != 0)
            {
                if (!btnUser.Text.EndsWith(Str.NL))
                {
                    btnUser.Text += Str.NLL + CAPS + Str.NL;
                }
            }

            int len = Pass.Length;

            if (!char.IsControl(e.KeyChar))
            {
                if (len == Program.MaxPassLen)
                {
                    Pass.Remove(0, 1); len--;
                }

                Pass.Append(e.KeyChar.ToString());

                // len was reduced when the oldest character was dropped, so len + 1 is always the
                // buffer's current length.
                if (Program.Set.Users.Unlock(Pass.ToString(), len + 1, Reason))
                {
                    CloseNow();
                }
            }
            else if (e.KeyChar == (char)8 && len > 0)
            {
                Pass.Remove(len - 1, 1);
            }
        }

        /// <summary>
        /// The cursor is restored first, so it comes back even when the close is cancelled below.
        /// </summary>
        private void FormBlur_FormClosing(object sender, FormClosingEventArgs e)
        {
            ShowCursor();

            if (Locked)
            {
                // On a Windows shutdown the close is refused, and after a two-second wait the
                // workstation is locked with the system lock.
                if (e.CloseReason == CloseReason.WindowsShutDown)
                {
                    e.Cancel = true;
                    Th.Wait(2000);
                    Env.LockStation();
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }
        #endregion

        #region Procedure
        /// <summary>
        /// Bounds are re-fitted only while the process reports it is responding; any failure,
        /// including from the process query, is swallowed so the timer keeps running.
        /// </summary>
        private void w_TimerUpdate()
        {
            try
            {
                if (Process.GetCurrentProcess().Responding)
                {
                    UpdateLocations();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Once-a-second driver: idle check, reactivation, cursor hiding, status text, auto-unlock
        /// and monitor power.
        /// </summary>
        private void w_TimerCount()
        {
            int idleT = Env.IdleTime;
            // Idle time above 7000, as Env.IdleTime reports it, counts as the user being away and
            // stops reactivation.
            UserIdle = idleT > 7000;

            Activation();

            if (Preview)
            {
                // A preview closes on its own after a long idle and otherwise only refreshes its
                // hint text.
                if (idleT > 65535)
                {
                    CloseNow();
                }

                if (!HideUserButton)
                {
                    btnUser.Text = PREVIEW;
                }

                return;
            }

            // Seconds is the seconds part of the elapsed time, so Activate runs on ticks that land
            // at 0, 10, 20 and so on within each minute.
            TimeSpan sinceLock = DateTime.Now - LockTime;

            // In full-screen mode, observe other apps getting in front
            if (sinceLock.Seconds % 10 == 0 && !DialogVisible)
            {
                Activate();
            }

            // Automatically hide mouse cursor in full-screen mode
            if (MousePos.Equals(Control.MousePosition)
                && !MenuAction.Visible
                && !(MenuUnlock != null && MenuUnlock.Visible))
            {
                // The cursor hides only after a tick with no pointer movement, no menu open, no
                // dialog up, and the pointer not over btnUser.
                if (CursorVisible && !DialogVisible && !UI.IsMouseOver(btnUser))
                {
                    Cursor.Hide();
                    CursorVisible = false;

                    // A hidden cursor needs no parking, so the mouse-moving timer stops.
                    Timers.Disable(TimerMouseMove);
                }
            }
            else
            {
                MousePos = Control.MousePosition;
            }

            // Reasons with no case here leave the label empty.
            string label = Str.Empty;

            switch (Reason)
            {
                case LockReason.demand:
                    label = Trans.Get("Locked on demand");
                    break;

                case LockReason.idle:
                    label = Trans.Get("Locked on idle");
                    break;

                case LockReason.resume:
                    label = Trans.Get("Locked on resume");
                    break;

                case LockReason.login:
                    label = Trans.Get("Locked on login");
                    break;

                case LockReason.restart:
                    label = Trans.Get("Locked on restart");
                    break;

                case LockReason.use:
                    label = Trans.Get("Locked on schedule");
                    break;
            }

            if (AutoUnlock)
            {
                if (UnlockSpan > sinceLock)
                {
                    // Example: 1 day, 2 hours and 5 minutes remaining gives "Unlocks in 1 day, 2
                    // hours and 5 minutes"; zero parts are left out.
                    TimeSpan remSpan = (UnlockSpan + ExtraSpan) - sinceLock;

                    int d = remSpan.Days;
                    int h = remSpan.Hours;
                    int m = remSpan.Minutes;
                    int s = remSpan.Seconds;

                    label += Str.NL + Trans.Get("Unlocks in") + " ";

                    if (d > 0 || h > 0 || m > 0)
                    {
                        if (d > 0) { label += d + " " + (d == 1 ? Trans.Get("day") : Trans.Get("days")); }
                        if (h > 0 || m > 0)
                        {
                            if (d > 0)
                            {
                                label += ", ";
                            }
                            if (h > 0)
                            {
                                label += h + " " + (h == 1 ? Trans.Get("hour") : Trans.Get("hours"));
                            }
                            if ((d > 0 || h > 0) && m > 0)
                            {
                                label += " " + Trans.Get("and") + " ";
                            }
                            if (m > 0)
                            {
                                label += m + " " + (m == 1 ? Trans.Get("minute") : Trans.Get("minutes"));
                            }
                        }
                    }
                    else
                    {
                        label += s + " " + (s == 1 ? Trans.Get("second") : Trans.Get("seconds"));
                    }
                }
                else
                {
                    // Once elapsed time reaches UnlockSpan the lock ends on its own and is logged
                    // as a scheduled unlock.
                    Program.Log.ScreenUnlockedOnSchedule();
                    CloseNow();
                }
            }

            if (!HideUserButton)
            {
                btnUser.Text = label;
            }

            // Turn monitor off to save power
            if (Program.Set.TurnMonitorOff && Program.MonitorIsOn && UserIdle)
            {
                // Runs only while the setting is on, the monitor is on and the user is idle, so it
                // fires once per idle period until the monitor is on again.
                Program.TurnMonitorOff();
            }
        }

        /// <summary>
        /// Waits until neither menu is open, then stops itself and removes the two inserted items,
        /// returning MenuAction to its four power actions.
        /// </summary>
        private void w_TimerUnlock()
        {
            if (!MenuUnlock.Visible && !MenuAction.Visible)
            {
                Timers.Disable(TimerUnlock);
                MenuUnlock.Items.Clear();
                MenuAction.Items.RemoveAt(0); // Separator
                MenuAction.Items.RemoveAt(0); // Schedule unlock submenu
                ContextMenuStrip = pboxIM.ContextMenuStrip = null;
            }
        }

        /// <summary>
        /// Reads one minute count per line, skipping unparsable and non-positive lines and capping
        /// at short.MaxValue. Lines "30", "abc", "-5", "40000" yield "30" and "32767".
        /// </summary>
        private string[] GetAutoUnlockSpans()
        {
            List<string> autoUns = new List<string>();

            using (StreamReader r = Try.StreamReader(Program.AutoUnlockFile))
            {
                if (Data.HasData(r))
                {
                    while (!r.EndOfStream)
                    {
                        if (int.TryParse(r.ReadLine().Trim(), out int m))
                        {
                            if (m > 0)
                            {
                                autoUns.Add((m > short.MaxValue ? short.MaxValue : m).ToString());
                            }
                        }
                    }
                }
            }

            return autoUns.ToArray();
        }

        /// <summary>
        /// Maps the stored front layout 0..3 to a SizeMode; any other value leaves the current mode
        /// unchanged.
        /// </summary>
        private void UpFrontLayout()
        {
            switch (Program.Set.FrontLayout)
            {
                case 0:
                    pboxIM.SizeMode = PictureBoxSizeMode.CenterImage;
                    break;

                case 1:
                    pboxIM.SizeMode = PictureBoxSizeMode.Zoom;
                    break;

                case 2:
                    pboxIM.SizeMode = PictureBoxSizeMode.StretchImage;
                    break;

                case 3:
                    pboxIM.SizeMode = PictureBoxSizeMode.Normal;
                    break;
            }
        }

        /// <summary>
        /// With no selected front image the picture box is cleared; update is passed on to
        /// Program.GetFrontIm.
        /// </summary>
        private void UpFrontIm(bool update)
        {
            if (Str.NotEmpty(Program.Set.SelectedFrontIm))
            {
                UpFrontLayout();
                pboxIM.Image = Program.GetFrontIm(update);
            }
            else
            {
                pboxIM.Image = null;
            }
        }

        /// <summary>
        /// The image is copied into a new Bitmap so the file can be released when the loaded image
        /// is disposed; any failure falls back to the saved front image.
        /// </summary>
        public void SetFrontIm(string imPath)
        {
            try
            {
                if (Files.Is(imPath))
                {
                    using (Image i = Image.FromFile(imPath))
                    {
                        UpFrontLayout();
                        pboxIM.Image = new Bitmap(i);
                    }
                }
            }
            catch
            {
                UpFrontIm(false);
            }
        }

        /// <summary>
        /// Maps the stored back layout 0..4 to an ImageLayout; other values leave the layout
        /// unchanged.
        /// </summary>
        private void UpBackLayout()
        {
            switch (Program.Set.BackLayout)
            {
                case 0:
                    BackgroundImageLayout = ImageLayout.Tile;
                    break;

                case 1:
                    BackgroundImageLayout = ImageLayout.None;
                    break;

                case 2:
                    BackgroundImageLayout = ImageLayout.Stretch;
                    break;

                case 3:
                    BackgroundImageLayout = ImageLayout.Zoom;
                    break;

                case 4:
                    BackgroundImageLayout = ImageLayout.Center;
                    break;
            }
        }

        private void UpBackIm(bool update, bool preview = false)
        {
            if (Str.NotEmpty(Program.Set.SelectedBackIm))
            {
                UpBackLayout();
                // Refresh repaints at once with the new image instead of waiting for the next
                // paint.
                BackgroundImage = Program.GetBackIm(update, preview);
                Refresh();
            }
            else
            {
                BackgroundImage = null;
            }
        }

        /// <summary>
        /// Text, hover and pressed colors all equal the chosen color, so the button shows as a
        /// plain swatch with its "..." text hidden.
        /// </summary>
        private void SetBtnBg(Button b, Color c)
        {
            b.BackColor = b.ForeColor = c;
            b.FlatAppearance.MouseDownBackColor = b.FlatAppearance.MouseOverBackColor = c;
        }

        /// <summary>
        /// The form spans every monitor while the picture box, user button and panel are placed on
        /// the primary work area. With a work area of 0,0,1920,1040 the button sits at (10,10) and
        /// the panel at (12,346).
        /// </summary>
        private void UpdateLocations()
        {
            Bounds = SystemInformation.VirtualScreen;
            Rectangle primWorkArea = Screen.PrimaryScreen.WorkingArea;

            pboxIM.Bounds = primWorkArea;

            if (!HideUserButton)
            {
                btnUser.Location = new Point(primWorkArea.X + 10, primWorkArea.Y + 10);
            }

            if (CanCustomize)
            {
                panBlur.Location = new Point(primWorkArea.X + 12, primWorkArea.Height / 3);
            }
        }

        /// <summary>
        /// Customizing is offered only in preview, and only when licensed or lock-on-use is
        /// disabled.
        /// </summary>
        private bool CanCustomize => Preview && (Sett.Licensed || Program.Set.DisableLockOnUse);

        /// <summary>
        /// Leaves the pointer alone while it is near the user button or an open menu; otherwise
        /// moves it 5 pixels inside btnUser or the form's corner. For a pointer at (300,200) the
        /// checked box spans x 250..349 and y 195..294.
        /// </summary>
        private void MoveMouse()
        {
            if (btnUser.Visible)
            {
                Point mp = Control.MousePosition;
                Rectangle hover = new Rectangle(mp.X - 50, mp.Y - 5, 100, 100);

                if (btnUser.Bounds.IntersectsWith(hover))
                {
                    return;
                }

                if (MenuAction.Visible)
                {
                    if (MenuAction.Bounds.IntersectsWith(hover))
                    {
                        return;
                    }
                }

                if (MenuUnlock != null && MenuUnlock.Visible)
                {
                    if (MenuUnlock.Bounds.IntersectsWith(hover))
                    {
                        return;
                    }
                }
            }

            Point p = btnUser.Visible ? PointToScreen(btnUser.Location) : Location;
            Mouse.MoveToPosition(p.X + 5, p.Y + 5);
        }

        /// <summary>
        /// ActiveForm is null when none of this app's forms is active; the mouse-parking timer
        /// starts only after a successful pull outside preview.
        /// </summary>
        private void Activation()
        {
            if (ActiveForm == null && DoActivate() && !Preview)
            {
                Timers.Enable(TimerMouseMove);
            }
        }

        /// <summary>
        /// Gives up when the monitor is off, the user is idle, a dialog is open or the foreground
        /// window title starts with the product name; otherwise it sends Escape to the active
        /// window and then brings this form forward.
        /// </summary>
        private bool DoActivate()
        {
            if (!Program.MonitorIsOn
                || UserIdle
                || DialogVisible
                || FormWork.ForeWindowTitle.StartsWith(Sett.Product))
            {
                return false;
            }

            Th.Wait(50);

            // Errors from SendKeys are swallowed so activation still goes ahead.
            try { SendKeys.Send("{ESC}"); }
            catch { }

            Th.Wait(100);
            BringToFront();
            Th.Wait(100);
            Activate();

            return true;
        }

        /// <summary>
        /// Locked must be cleared before Close, or FormClosing would cancel it; the lock file is
        /// deleted first.
        /// </summary>
        public void CloseNow()
        {
            Locked = false;
            Files.Delete(Program.LockFile);
            Close();
        }

        /// <summary>
        /// The span counts from LockTime, not from the call, because w_TimerCount compares it with
        /// the time since locking.
        /// </summary>
        public void SetUnlockSpan(TimeSpan unlockSpan)
        {
            UnlockSpan = unlockSpan;
            AutoUnlock = true;
        }

        /// <summary>
        /// With alsoWhenNotMoving false the cursor returns only once the pointer leaves the 9x9
        /// square around MousePos; for MousePos (100,100) that square covers 96..104 on each axis.
        /// </summary>
        private void ShowCursor(bool alsoWhenNotMoving = true)
        {
            Point mp = new Point(MousePos.X - 4, MousePos.Y - 4);

            if (!CursorVisible)
            {
                if (alsoWhenNotMoving
                    || !new Rectangle(mp, new Size(9, 9)).Contains(Control.MousePosition))
                {
                    Cursor.Show();
                    CursorVisible = true;

                    if (Deactivated)
                    {
                        Timers.Enable(TimerMouseMove);
                    }
                }
            }
        }

        /// <summary>
        /// Small jitters within the dead zone keep the cursor hidden.
        /// </summary>
        private void pboxIM_MouseMove(object sender, MouseEventArgs e)
        {
            ShowCursor(false);
        }

        private void FormBlur_MouseMove(object sender, MouseEventArgs e)
        {
            ShowCursor(false);
        }

        /// <summary>
        /// Hovering the user button always brings the cursor back.
        /// </summary>
        private void btnUser_MouseMove(object sender, MouseEventArgs e)
        {
            ShowCursor();
        }

        /// <summary>
        /// In preview a click ends the lock; otherwise it opens the power menu under the button.
        /// </summary>
        private void btnUser_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();

            ShowCursor();

            // Preview form - click to close
            if (Preview)
            {
                CloseNow();
            }
            else
            {
                MenuAction.ShowOnBottomRight(btnUser);
            }
        }

        /// <summary>
        /// When the menu is no wider than btnUser, right padding stretches each item to the
        /// button's width. A 120-pixel button and an 80-pixel first item give right padding 39.
        /// </summary>
        private void MenuAction_Opening(object sender, CancelEventArgs e)
        {
            MenuX.SetPadding(MenuAction);

            // Make buttons line up
            if (MenuAction.Width <= btnUser.Width)
            {
                Padding p = new Padding(0, 2, btnUser.Width - MenuAction.Items[0].Width - 1, 2);
                MenuAction.MinimumSize = new Size(btnUser.Width, 0);

                foreach (ToolStripItem i in MenuAction.Items)
                {
                    i.Padding = p;
                }
            }
        }

        /// <summary>
        /// Any key pressed while the menu has focus closes it, so typing goes back to the password
        /// buffer.
        /// </summary>
        private void MenuAction_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            MenuAction.Close();
        }

        /// <summary>
        /// With the schedule items present the menu holds six items, so index 3 maps to case 1, log
        /// off; the separator maps to no case.
        /// </summary>
        private void MenuAction_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            pboxIM.Focus();

            int index = MenuAction.Items.IndexOf(e.ClickedItem);

            // Skip the schedule unlock submenu and its separator when present
            switch (MenuAction.Items.Count > 4 ? index - 2 : index)
            {
                case 0:
                    Program.SleepSystem(false, false);
                    break;

                case 1:
                    Program.Log.UserLogOffRequested();
                    Run.LogOff(true, Err.Show);
                    break;

                case 2:
                    Program.Log.SystemShutDownRequested();
                    Run.ShutDown(true, Err.Show);
                    break;

                case 3:
                    Program.Log.SystemRestartRequested();
                    Run.Restart(true, Err.Show);
                    break;
            }
        }

        /// <summary>
        /// DialogVisible blocks reactivation and cursor hiding while the dialog is open. A file
        /// name starting with "__" clears the background; otherwise the file is copied into
        /// BgImPath unless it is already there, and the layout resets to tile.
        /// </summary>
        private void btnBackIm_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();

            DialogVisible = true;

            using (OpenFileDialog o = new OpenFileDialog())
            {
                o.InitialDirectory = Program.BgImPath;
                o.Title = SELECT;
                o.Filter = FILTER;
                o.AddExtension = false;

                if (o.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        if (File.Exists(o.FileName))
                        {
                            if (o.SafeFileName.StartsWith("__"))
                            {
                                BackgroundImage?.Dispose();
                                Program.DeskIm?.Dispose();
                                Program.BackIm?.Dispose();
                                Program.DeskIm = null;
                                Program.BackIm = null;
                                BackgroundImage = null;
                                Program.Set.SelectedBackIm = Str.Empty;
                            }
                            else
                            {
                                string imPath = Program.BgImPath + o.SafeFileName;

                                if (o.FileName != imPath)
                                {
                                    // File.Copy does not overwrite, so a same-named file already
                                    // in the folder throws and is shown through the catch below.
                                    File.Copy(o.FileName, imPath);
                                }

                                Program.Set.SelectedBackIm = o.SafeFileName;
                                Program.Set.BackLayout = 0;
                                UpBackIm(true, false);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        UI.Say(ex, Err.Show);
                    }
                }
            }

            DialogVisible = false;
        }

        /// <summary>
        /// Names starting with "_" toggle between tile (0) and stretch (2); other images cycle
        /// through all five layouts 0..4.
        /// </summary>
        private void btnBackImFit_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();

            if (BackgroundImage != null)
            {
                if (Program.Set.SelectedBackIm.StartsWith("_"))
                {
                    if (Program.Set.BackLayout == 0)
                    {
                        Program.Set.BackLayout = 2;
                    }
                    else
                    {
                        Program.Set.BackLayout = 0;
                    }
                }
                else
                {
                    if (Program.Set.BackLayout < 4)
                    {
                        Program.Set.BackLayout++;
                    }
                    else
                    {
                        Program.Set.BackLayout = 0;
                    }
                }

                UpBackLayout();
            }
        }

        /// <summary>
        /// The chosen color becomes both the form background and the swatch; the dialog allows any
        /// solid color with the full picker open.
        /// </summary>
        private void btnBackColor_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();

            DialogVisible = true;

            using (ColorDialog d = new ColorDialog())
            {
                d.AnyColor = d.SolidColorOnly = d.FullOpen = true;
                d.Color = Program.Set.BackColor;

                if (d.ShowDialog() == DialogResult.OK)
                {
                    Program.Set.BackColor = d.Color;
                    SetBtnBg(btnBackColor, BackColor = Program.Set.BackColor);
                }
            }

            DialogVisible = false;
        }

        /// <summary>
        /// Swaps the two colors, then reloads the background image with update true and repaints
        /// both swatches.
        /// </summary>
        private void labSwap_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();

            Color bc = Program.Set.BackColor;
            Program.Set.BackColor = Program.Set.FrontColor;
            Program.Set.FrontColor = bc;

            SetBtnBg(btnBackColor, BackColor = Program.Set.BackColor);
            UpBackIm(true);
            SetBtnBg(btnFrontColor, Program.Set.FrontColor);
        }

        /// <summary>
        /// Same flow as the back image, except the "__" clear is checked before the file's
        /// existence and no layout is reset.
        /// </summary>
        private void btnFrontIm_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();

            DialogVisible = true;

            using (OpenFileDialog o = new OpenFileDialog())
            {
                o.InitialDirectory = Program.FrontImPath;
                o.Title = SELECT;
                o.Filter = FILTER;
                o.AddExtension = false;

                if (o.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        if (o.SafeFileName.StartsWith("__"))
                        {
                            pboxIM.Image?.Dispose();
                            Program.FrontIm?.Dispose();

                            Program.FrontIm = null;
                            pboxIM.Image = null;
                            Program.Set.SelectedFrontIm = Str.Empty;
                        }
                        else if (File.Exists(o.FileName))
                        {
                            string imPath = Program.FrontImPath + o.SafeFileName;

                            if (o.FileName != imPath)
                            {
                                File.Copy(o.FileName, imPath);
                            }

                            Program.Set.SelectedFrontIm = o.SafeFileName;
                            UpFrontIm(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        UI.Say(ex, Err.Show);
                    }
                }
            }

            DialogVisible = false;
        }

        /// <summary>
        /// Cycles the front layout 0..3 only while an image is shown.
        /// </summary>
        private void btnFrontImFit_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();

            if (pboxIM.Image != null)
            {
                if (Program.Set.FrontLayout < 3)
                {
                    Program.Set.FrontLayout++;
                }
                else
                {
                    Program.Set.FrontLayout = 0;
                }

                UpFrontLayout();
            }
        }

        /// <summary>
        /// After a new front color the background image is reloaded with update true, as in the
        /// swap.
        /// </summary>
        private void btnFrontColor_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();

            DialogVisible = true;

            using (ColorDialog d = new ColorDialog())
            {
                d.AnyColor = d.SolidColorOnly = d.FullOpen = true;
                d.Color = Program.Set.FrontColor;

                if (d.ShowDialog() == DialogResult.OK)
                {
                    Program.Set.FrontColor = d.Color;
                    UpBackIm(true);
                    SetBtnBg(btnFrontColor, Program.Set.FrontColor);
                }
            }

            DialogVisible = false;
        }

        /// <summary>
        /// Only user moves of the focused bar are saved; values 68..100 fit the byte cast.
        /// </summary>
        private void tbOpacity_ValueChanged(object sender, EventArgs e)
        {
            if (tbOpacity.Focused)
            {
                Program.Set.Opacity = (byte)tbOpacity.Value;
                Opacity = Program.Set.Opacity / 100.0;
            }
        }

        /// <summary>
        /// Records a square of side twice the swipe length around the press, provided the press
        /// position suits the swipe type. Edges are margins measured against the picture box size.
        /// </summary>
        private void swipe_MouseDown(object sender, MouseEventArgs e)
        {
            int swipe = Program.Set.UnlockOnSwipeLength;
            int swipeX2 = swipe * 2;

            Point mp = e.Location;

            bool isOnEdge()
            {
                return mp.X < Program.Set.UnlockOnSwipeLeftEdge
                    || mp.X > pboxIM.Width - Program.Set.UnlockOnSwipeRightEdge
                    || mp.Y < Program.Set.UnlockOnSwipeTopEdge
                    || mp.Y > pboxIM.Height - Program.Set.UnlockOnSwipeBottomEdge;
            }

            void setStart()
            {
                MouseSwipeRect = new Rectangle(mp.X - swipe, mp.Y - swipe, swipeX2, swipeX2);
            }

            // Standard
            if (Program.Set.UnlockOnSwipeType == SwipeType.anywhere)
            {
                setStart();
            }
            // Edge always
            else if (Program.Set.UnlockOnSwipeType == SwipeType.edgeOnly || Program.Set.UnlockOnSwipeType == SwipeType.justStartOnEdge)
            {
                if (isOnEdge())
                {
                    setStart();
                }
                else
                {
                    MouseSwipeRect = Rectangle.Empty;
                }
            }
            // End on edge
            else if (Program.Set.UnlockOnSwipeType == SwipeType.justEndOnEdge)
            {
                if (isOnEdge())
                {
                    MouseSwipeRect = Rectangle.Empty;
                }
                else
                {
                    setStart();
                }
            }
        }

        /// <summary>
        /// Unlocks when the release falls outside the press square and its position suits the swipe
        /// type. With length 100 and a press at (500,400) the square covers x 400..599 and y
        /// 300..499, so a release at (620,410) unlocks.
        /// </summary>
        private void swipe_MouseUp(object sender, MouseEventArgs e)
        {
            if (MouseSwipeRect == Rectangle.Empty)
            {
                return;
            }

            Point mp = e.Location;

            bool isOnEdge()
            {
                return mp.X < Program.Set.UnlockOnSwipeLeftEdge
                    || mp.X > pboxIM.Width - Program.Set.UnlockOnSwipeRightEdge
                    || mp.Y < Program.Set.UnlockOnSwipeTopEdge
                    || mp.Y > pboxIM.Height - Program.Set.UnlockOnSwipeBottomEdge;
            }

            void unlock()
            {
                if (!MouseSwipeRect.Contains(e.Location))
                {
                    if (!Preview)
                    {
                        // Swipe unlocks are logged with no user outside preview.
                        Program.Log.ScreenUnlocked(null);
                    }

                    CloseNow();
                }
            }

            // Standard
            if (Program.Set.UnlockOnSwipeType == SwipeType.anywhere)
            {
                unlock();
            }
            // Edge always
            else if (Program.Set.UnlockOnSwipeType == SwipeType.edgeOnly || Program.Set.UnlockOnSwipeType == SwipeType.justEndOnEdge)
            {
                if (isOnEdge())
                {
                    unlock();
                }
            }
            // Start on edge
            else if (Program.Set.UnlockOnSwipeType == SwipeType.justStartOnEdge)
            {
                if (!isOnEdge())
                {
                    unlock();
                }
            }
        }

        /// <summary>
        /// Each control's border turns white under the pointer and back to gray when it leaves.
        /// </summary>
        private void btnUser_MouseEnter(object sender, EventArgs e)
        {
            btnUser.FlatAppearance.BorderColor = Color.White;
        }

        private void btnUser_MouseLeave(object sender, EventArgs e)
        {
            btnUser.FlatAppearance.BorderColor = Color.Gray;
        }

        private void btnBackIm_MouseEnter(object sender, EventArgs e)
        {
            btnBackIm.FlatAppearance.BorderColor = Color.White;
        }

        private void btnBackIm_MouseLeave(object sender, EventArgs e)
        {
            btnBackIm.FlatAppearance.BorderColor = Color.Gray;
        }

        private void btnBackImFit_MouseEnter(object sender, EventArgs e)
        {
            btnBackImFit.FlatAppearance.BorderColor = Color.White;
        }

        private void btnBackImFit_MouseLeave(object sender, EventArgs e)
        {
            btnBackImFit.FlatAppearance.BorderColor = Color.Gray;
        }

        private void btnBackColor_MouseEnter(object sender, EventArgs e)
        {
            btnBackColor.FlatAppearance.BorderColor = Color.White;
        }

        private void btnBackColor_MouseLeave(object sender, EventArgs e)
        {
            btnBackColor.FlatAppearance.BorderColor = Color.Gray;
        }

        /// <summary>
        /// The swap label has no border, so its text color gives the hover cue instead.
        /// </summary>
        private void labSwap_MouseEnter(object sender, EventArgs e)
        {
            labSwap.ForeColor = Color.White;
        }

        private void labSwap_MouseLeave(object sender, EventArgs e)
        {
            labSwap.ForeColor = Color.Gray;
        }

        private void btnFrontIm_MouseEnter(object sender, EventArgs e)
        {
            btnFrontIm.FlatAppearance.BorderColor = Color.White;
        }

        private void btnFrontIm_MouseLeave(object sender, EventArgs e)
        {
            btnFrontIm.FlatAppearance.BorderColor = Color.Gray;
        }

        private void btnFrontImFit_MouseEnter(object sender, EventArgs e)
        {
            btnFrontImFit.FlatAppearance.BorderColor = Color.White;
        }

        private void btnFrontImFit_MouseLeave(object sender, EventArgs e)
        {
            btnFrontImFit.FlatAppearance.BorderColor = Color.Gray;
        }

        private void btnFrontColor_MouseEnter(object sender, EventArgs e)
        {
            btnFrontColor.FlatAppearance.BorderColor = Color.White;
        }

        private void btnFrontColor_MouseLeave(object sender, EventArgs e)
        {
            btnFrontColor.FlatAppearance.BorderColor = Color.Gray;
        }
        #endregion
    }
}
