/*
 * Runs the settings window. The constructor wires buttons, menus and two grids to handlers, and
 * most handlers write their change straight into Program.Set and then show it through the CBtn,
 * Btn and MenuX helpers. Lock options stay disabled until an admin password exists; UpLockBtns
 * applies that rule at start and again after the password changes. The hotkey grid starts a
 * capture held in Program.HK. FormSet_KeyDown takes the next modifier combination, while Escape,
 * moving the window or losing focus ends the capture. Closing saves the settings, then locks or
 * quits according to DialogResult.
 */
using PELRIMEX;
using PELRIMEX.Interface;
using PELRIMEX.Translate;
using System;
using System.Windows.Forms;
using IO = PELRIMEX.IO;
using API = PELRIMEX.API;

namespace ScreenBlur
{
    /// <summary>
    /// Settings dialog. Every change is written to Program.Set immediately, and the file is saved
    /// on close.
    /// </summary>
    internal class FormSet : Form
    {
        /// <summary>
        /// Drop-down menus built by MenuX.Init in the constructor. Their click handlers find items
        /// by position, so the item order given to Init is part of each handler's logic.
        /// </summary>
        private readonly MenuX MenuOnIdle, MenuSet, MenuQuick, MenuHide, MenuOnResume;
        /// <summary>
        /// Items of the menu opened by btnSet. They are created before MenuSet is initialised, and
        /// licence and store build decide which of them are placed in it.
        /// </summary>
        private readonly ToolStripMenuItem btnStartOnLogin, btnProtectSet, btnAskPassToQuit, btnEnableLogs, btnUI, btnAbout;
        /// <summary>
        /// Cell value saved at edit start, restored when the edit cannot be parsed.
        /// </summary>
        private int SavedMinutes;

        /// <summary>
        /// The order of steps matters here. Controls exist only after Forms.Set, menus are built
        /// before UpLockBtns and the check states read them, and layout resumes only once every
        /// caption is final.
        /// </summary>
        internal FormSet()
        {
            // Default minutes for the set-all button. It must be set before the text updater reads
            // it.
            UseSet = 30;
            // InitializeComponent is handed in here, and every control used below is created by
            // it.
            Forms.Set(this, InitializeComponent);

            // Buttons and work methods are given in the same order, so each button is paired with
            // the method at the same position.
            Btn.Add(btnUsers, btnSetPass, btnLock, btnPreview, btnLogs, btnSet, btnQuit, btnOK);
            Btn.AddWork(
                w_Users, w_SetPass, w_Lock, w_Preview, w_Logs, w_Set, w_Quit, w_OK);

            // The five toggles of CBtn.Add and the six of AddWithoutText line up, in order, with
            // the eleven work methods of AddWork. The six added without text get their captions
            // from code: updaters for btnOnUse, btnSetUse, btnIcon and btnHide, and the menu
            // update callbacks for btnOnIdle and btnOnResume.
            CBtn.Add(btnOnLogin, btnDisableUse, btnMonitor, btnSleep, btnMute);
            CBtn.AddWithoutText(btnOnIdle, btnOnResume, btnOnUse, btnSetUse, btnHide, btnIcon);
            CBtn.AddWork(
                w_OnLogin, w_DisableUse, w_Monitor, w_Sleep, w_Mute, w_OnIdle, w_OnResume, w_OnUse, w_SetUse, w_Hide, w_Icon);
            CBtn.AddUpdater(btnOnUse, UpOnUseText);
            CBtn.AddUpdater(btnSetUse, UpSetUseText);
            CBtn.AddUpdater(btnIcon, UpIconText);

            // tableUse fills panUse inside a 1 px padding, so this colour shows only as a thin
            // frame around the on-use panel.
            panUse.BackColor = Program.DarkGreenColor;
            // The toggles start from the saved settings. btnIcon is on while the icon is shown, so
            // its state is the inverse of HideIcon.
            CBtn.Set(btnMonitor, Program.Set.TurnMonitorOff);
            CBtn.Set(btnSleep, Program.Set.SleepOnIdle);
            CBtn.Set(btnMute, Program.Set.MuteSound);
            // Any WhileLocked value other than hideNothing shows btnHide as on.
            CBtn.Set(btnHide, Program.Set.WhileLocked != LockAction.hideNothing);
            CBtn.Set(btnIcon, !Program.Set.HideIcon);

            Lab.Add(false, labAuto, labLock, labHotkey);

            // The headers are translated here and again in the gridUse fill callback, which sets
            // them next to the day names.
            gridUse.Columns[0].HeaderText = Trans.Get("Day");
            gridUse.Columns[1].HeaderText = Trans.Get("After (minutes)");

            // Items are created with English text. About also gets F1, the same key that
            // FormSet_KeyDown handles when no capture is running.
            btnStartOnLogin = MenuX.NewItem("Start on login");
            btnProtectSet = MenuX.NewItem("Protect settings");
            btnAskPassToQuit = MenuX.NewItem("Ask password to quit");
            btnEnableLogs = MenuX.NewItem("Enable logging");
            btnUI = MenuX.NewItem("Language and UI");
            btnAbout = MenuX.NewItem("About", Keys.F1);
            btnStartOnLogin.Click += btnStartOnLogin_Click;
            btnProtectSet.Click += btnProtectSet_Click;
            btnAskPassToQuit.Click += btnAskPassToQuit_Click;
            btnEnableLogs.Click += btnEnableLogs_Click;
            btnUI.Click += btnUI_Click;
            btnAbout.Click += btnAbout_Click;
            // A null in an item list places a separator, as in the idle and quick menus below.
            // Unlicensed builds offer only startup and About, and store builds leave out Start on
            // login.
            if (Sett.Licensed)
            {
                if (Sett.IsStoreApp)
                {
                    MenuX.Init(ref MenuSet, this, btnProtectSet, btnAskPassToQuit, btnEnableLogs, btnUI, null, btnAbout);
                }
                else
                {
                    MenuX.Init(ref MenuSet, this, btnStartOnLogin, null, btnProtectSet, btnAskPassToQuit, btnEnableLogs, btnUI, null, btnAbout);
                }
            }
            else
            {
                MenuX.Init(ref MenuSet, this, btnStartOnLogin, null, btnAbout);
            }

            // The first callback rebuilds the caption and every check mark from Program.Set, and
            // the second handles clicks. Items take the ids listed after the handler in display
            // order, so index 7 is the separator between the intervals and the two options.
            MenuX.Init(ref MenuOnIdle, this, () =>
            {
                // Captions are joined from translated parts. LockOnIdleAfter 5 gives "When idle
                // for 5 minutes" plus the arrow, and 1 takes the singular "minute".
                string a = Trans.Get("When idle for"), m = " " + Trans.Get("minute"), s = " " + Trans.Get("minutes");
                if (Program.Set.LockOnIdle)
                {
                    btnOnIdle.Text = a + " " + Program.Set.LockOnIdleAfter.ToString() + (Program.Set.LockOnIdleAfter == 1 ? m : s) + Str.ArrowDown;
                }
                else
                {
                    btnOnIdle.Text = Trans.Get("When idle") + Str.ArrowDown;
                }

                // An interval is checked only while idle locking is on and its value equals
                // LockOnIdleAfter. A saved value outside the list, such as 4, leaves every
                // interval unchecked.
                MenuOnIdle.SetItem(0, a + " 1" + m, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 1, false);
                MenuOnIdle.SetItem(1, a + " 2" + s, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 2, false);
                MenuOnIdle.SetItem(2, a + " 3" + s, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 3, false);
                MenuOnIdle.SetItem(3, a + " 5" + s, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 5, false);
                MenuOnIdle.SetItem(4, a + " 7" + s, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 7, false);
                MenuOnIdle.SetItem(5, a + " 10" + s, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 10, false);
                MenuOnIdle.SetItem(6, a + " 15" + s, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 15, false);

                // This item is worded as an exception, so it is checked when LockOnMovie is false.
                MenuOnIdle.SetItem(8, "Not when movies run full-screen (in focus)", !Program.Set.LockOnMovie, true);
                // Disable is checked exactly when idle locking is off.
                MenuOnIdle.SetItem(9, "Disable", !Program.Set.LockOnIdle, true);
            },
            (object sender, ToolStripItemClickedEventArgs e) =>
            {
                ToolStripItem item = e.ClickedItem;
                // Separators are not ToolStripMenuItem, so a click on one changes nothing.
                if (item is ToolStripMenuItem)
                {
                    // Item ids come from the strings passed to Init. "0" toggles the movie option,
                    // "-1" disables idle locking, and any positive id is the interval in minutes.
                    int time = MenuOnIdle.ItemIntID(e);
                    // The movie item flips LockOnMovie and shows the inverse of the new value. A
                    // LockOnMovie that was true becomes false, and the item is checked.
                    if (time == 0)
                    {
                        (item as ToolStripMenuItem).Checked = !(Program.Set.LockOnMovie = !Program.Set.LockOnMovie);
                    }
                    else
                    {
                        // Unchecks every interval item. The last three items (separator, movie
                        // option, Disable) are left alone. The movie option is handled separately,
                        // and Disable is unchecked just below when an interval is picked.
                        for (int i = 0, c = MenuOnIdle.Items.Count - 3; i < c; ++i)
                        {
                            (MenuOnIdle.Items[i] as ToolStripMenuItem).Checked = false;
                        }

                        (item as ToolStripMenuItem).Checked = true;

                        // Choosing Disable only clears LockOnIdle. LockOnIdleAfter keeps its last
                        // value, so it is restored when idle locking is turned back on.
                        if (time > 0)
                        {
                            // The largest id is 15, so the byte cast never truncates.
                            Program.Set.LockOnIdleAfter = (byte)time;
                            // The caption is rebuilt in the same form the update callback
                            // produces. Choosing 10 gives "When idle for 10 minutes".
                            btnOnIdle.Text = Trans.Get("When idle for") + " " + Program.Set.LockOnIdleAfter.ToString() + " " + (Program.Set.LockOnIdleAfter == 1 ? Trans.Get("minute") : Trans.Get("minutes")) + Str.ArrowDown;
                            (MenuOnIdle.Items[MenuOnIdle.Items.Count - 1] as ToolStripMenuItem).Checked = false;
                        }
                        else
                        {
                            btnOnIdle.Text = Trans.Get("When idle") + Str.ArrowDown;
                        }

                        // Any interval turns idle locking on and Disable (id -1) turns it off, and
                        // the button state follows either way.
                        CBtn.Set(btnOnIdle, Program.Set.LockOnIdle = time > 0);
                    }
                }
            }, "1", "2", "3", "5", "7", "10", "15", null, "0", "-1");

            // The licensed quick menu adds the hide-icon toggle and a separator before the
            // left-click actions.
            if (Sett.Licensed)
            {
                MenuX.Init(ref MenuQuick, this, (object sender, ToolStripItemClickedEventArgs e) =>
                {
                    // A click on index 1, the separator, matches neither branch and does nothing.
                    int quick = MenuQuick.ItemIndex(e);
                    if (quick == 0)
                    {
                        // Licensed menu layout: item 0 is the hide-icon toggle, item 1 is a
                        // separator, and QuickAction values start at item 2. The label order must
                        // match the QuickAction enum.
                        MenuQuick.Item(0).Checked = Program.Set.HideIcon = !Program.Set.HideIcon;
                        // btnIcon shows as on while the icon is not hidden, so it takes the
                        // inverse of the new HideIcon.
                        CBtn.Set(btnIcon, !Program.Set.HideIcon);
                        Program.UpTrayIcon();
                    }
                    else if (quick > 1)
                    {
                        // Item 2 maps to QuickAction 0. Clicking item 4, Lock screen, stores
                        // (QuickAction)2.
                        Program.Set.IconLeftClick = (QuickAction)(quick - 2);
                        // Checks are cleared from item 2 onward, so the hide-icon check at item 0
                        // keeps its state.
                        MenuQuick.UncheckItems(2);
                        MenuQuick.Item((int)Program.Set.IconLeftClick + 2).Checked = true;
                    }
                },
                    "Hide if hotkeys are set", null, "(do nothing on left click)", "Open quick menu", "Lock screen", "Desktop blackout", "Turn off monitor", "Put computer to sleep", "Temporarily disable Lock when idle", "Open settings");
            }
            else
            {
                // Without the hide-icon item and separator, the item index is the QuickAction
                // value itself.
                MenuX.Init(ref MenuQuick, this, (object sender, ToolStripItemClickedEventArgs e) =>
                {
                    Program.Set.IconLeftClick = (QuickAction)MenuQuick.ItemIndex(e);
                    MenuQuick.UncheckItems(0);
                    MenuQuick.Item((int)Program.Set.IconLeftClick).Checked = true;
                },
                    "(do nothing on left click)", "Open quick menu", "Lock screen", "Desktop blackout", "Turn off monitor", "Put computer to sleep", "Temporarily disable Lock when idle", "Open settings");
            }
            // Uses the same +2 offset as the licensed click handler. The unlicensed menu has no
            // offset.
            MenuQuick.Item((int)Program.Set.IconLeftClick + (Sett.Licensed ? 2 : 0)).Checked = true;

            // One check mark is kept on the item that matches WhileLocked, and the button caption
            // shows that item's text.
            MenuX.Init(ref MenuHide, this, (object sender, ToolStripItemClickedEventArgs e) =>
            {
                // The item index is cast straight to LockAction, so the label order must match the
                // enum, with index 0 meaning nothing.
                Program.Set.WhileLocked = (LockAction)MenuHide.ItemIndex(e);
                MenuHide.UncheckItems(0);
                MenuHide.Item((int)Program.Set.WhileLocked).Checked = true;
                // Any choice except Hide nothing shows btnHide as on.
                CBtn.Set(btnHide, Program.Set.WhileLocked != LockAction.hideNothing);
                UpHideText();
            },
                "Hide nothing", "Minimize windows", "Hide windows", "Close File Explorer");

            // Update callback for MenuOnResume. It sets the caption and every check mark from
            // Program.Set, and item 2 is checked only when neither lock nor unlock is set.
            void upMenuOnResume()
            {
                btnOnResume.Text = Trans.Get("On resume") + Str.ArrowDown;
                // Items 0–2 act as one radio group and items 4–6 as a second one, with a separator
                // at 3. The sleep group exists only in the licensed menu.
                MenuOnResume.SetItem(0, "Lock (if lock on use is disabled)", Program.Set.LockOnResume, true);
                MenuOnResume.SetItem(1, "Unlock (if not locked on use)", Program.Set.UnlockOnResume, true);
                MenuOnResume.SetItem(2, "Do not lock or unlock on resume", !Program.Set.LockOnResume && !Program.Set.UnlockOnResume, true);

                if (Sett.Licensed)
                {
                    // SleepOnResume holds the minutes named in the item text, 1 or 15, or 0 for
                    // none. Any other stored value checks none of the three.
                    MenuOnResume.SetItem(4, "Sleep if idle after 5 sec, for 1 minute", Program.Set.SleepOnResume == 1, true);
                    MenuOnResume.SetItem(5, "Sleep if idle after 9 sec, for 15 minutes", Program.Set.SleepOnResume == 15, true);
                    MenuOnResume.SetItem(6, "Do not sleep if idle on resume", Program.Set.SleepOnResume == 0, true);
                }
            }
            void menuOnResume_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
            {
                // Index 3, the separator, matches no case, so only the refresh below runs.
                switch (MenuOnResume.ItemIndex(e))
                {
                    // Each lock choice sets both flags, which keeps lock and unlock on resume from
                    // being true together.
                    case 0:
                        Program.Set.LockOnResume = true;
                        Program.Set.UnlockOnResume = false;
                        break;
                    case 1:
                        Program.Set.LockOnResume = false;
                        Program.Set.UnlockOnResume = true;
                        break;
                    case 2:
                        Program.Set.LockOnResume = false;
                        Program.Set.UnlockOnResume = false;
                        break;
                    // The sleep choices change only SleepOnResume and leave the lock flags as they
                    // were.
                    case 4:
                        Program.Set.SleepOnResume = 1;
                        break;
                    case 5:
                        Program.Set.SleepOnResume = 15;
                        break;
                    case 6:
                        Program.Set.SleepOnResume = 0;
                        break;
                }

                // The button shows as on when either lock or unlock on resume is set.
                CBtn.Set(btnOnResume, Program.Set.LockOnResume || Program.Set.UnlockOnResume);

                // The marks are rebuilt from Program.Set rather than from the clicked item, so
                // they follow the stored values.
                MenuOnResume.UncheckItems(0);
                if (Program.Set.LockOnResume)
                {
                    MenuOnResume.Item(0).Checked = true;
                }
                else if (Program.Set.UnlockOnResume)
                {
                    MenuOnResume.Item(1).Checked = true;
                }
                else
                {
                    MenuOnResume.Item(2).Checked = true;
                }

                // Any other SleepOnResume value leaves all three sleep items unchecked. The
                // unlicensed menu has no sleep items.
                if (!Sett.Licensed)
                {
                    return;
                }
                if (Program.Set.SleepOnResume == 1)
                {
                    MenuOnResume.Item(4).Checked = true;
                }
                else if (Program.Set.SleepOnResume == 15)
                {
                    MenuOnResume.Item(5).Checked = true;
                }
                else if (Program.Set.SleepOnResume == 0)
                {
                    MenuOnResume.Item(6).Checked = true;
                }
            }
            // UpHideText reads the MenuHide item text, so its updater can be added only after
            // MenuHide has been built.
            CBtn.AddUpdater(btnHide, UpHideText);
            // The index comes straight from WhileLocked, the same mapping the click handler uses.
            MenuHide.Item((int)Program.Set.WhileLocked).Checked = true;
            if (Sett.Licensed)
            {
                // Both layouts share upMenuOnResume and menuOnResume_ItemClicked, and those check
                // Sett.Licensed before touching items 4 to 6.
                MenuX.Init(ref MenuOnResume, this, upMenuOnResume, menuOnResume_ItemClicked, 7, 3);
            }
            else
            {
                MenuX.Init(ref MenuOnResume, this, upMenuOnResume, menuOnResume_ItemClicked, 3);
            }

            // Row index equals the hotkey id in Program.HK. Column 1 shows the binding and starts
            // capture, and column 2 ("X") clears it.
            Grid.Add(gridHotkeys, false, false, Program.HK.Count, () =>
            {
                // Rows are written by fixed index from 0 to 7, so the grid needs Program.HK.Count
                // to reach at least eight rows.
                gridHotkeys.Rows[0].SetValues(Trans.Get("Open quick menu"), Program.HK.Status(0), "X");
                gridHotkeys.Rows[1].SetValues(Trans.Get("Open settings"), Program.HK.Status(1), "X");
                gridHotkeys.Rows[2].SetValues(Trans.Get("Lock screen"), Program.HK.Status(2), "X");
                gridHotkeys.Rows[3].SetValues(Trans.Get("Desktop blackout"), Program.HK.Status(3), "X");
                gridHotkeys.Rows[4].SetValues(Trans.Get("Turn off monitor"), Program.HK.Status(4), "X");
                gridHotkeys.Rows[5].SetValues(Trans.Get("Put computer to sleep"), Program.HK.Status(5), "X");
                gridHotkeys.Rows[6].SetValues(Trans.Get("Temporarily disable Lock when idle"), Program.HK.Status(6), "X");
                // Row 7 has no matching entry among the quick menu actions above; it exists only
                // as a hotkey.
                gridHotkeys.Rows[7].SetValues(Trans.Get("Close or start File Explorer"), Program.HK.Status(7), "X");
            }, null, true);
            // The handler ignores its arguments. Calling it with nulls resets every hotkey row to
            // the default style.
            gridHotkeys_CellMouseLeave(null, null);

            // Rows start at the locale's first day of the week, so row d shows OnUse[(first + d)
            // mod 7]. Values are stored in 5-minute units. With first = 1, row 0 is Monday
            // (OnUse[1]) and a stored 6 shows as 30.
            Grid.Add(gridUse, true, false, 7, () =>
            {
                // Day names are indexed with Sunday as 0, the same indexing OnUse uses.
                string[] days = Trans.GetTexts("Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday");
                int first = Time.FirstDayOfWeek;
                for (int d = 0; d < 7; d++)
                {
                    gridUse.Rows[d].SetValues(days[first], Program.Set.OnUse[first] * 5);
                    // The index wraps from Saturday (6) to Sunday (0). With first = 1, the last
                    // row is Sunday.
                    if (first == 6)
                        first = 0;
                    else
                        first++;
                }
                gridUse.Columns[0].HeaderText = Trans.Get("Day");
                gridUse.Columns[1].HeaderText = Trans.Get("After (minutes)");
            }, panUse, false);
            // Mono's table layout leaves out a control that spans all its columns, and cut the grid
            // to the width of the buttons below it; the table gets the grid's width, which Windows'
            // layout gives it already.
            tableUse.MinimumSize = new System.Drawing.Size(gridUse.PreferredSize.Width + gridUse.Margin.Horizontal + tableUse.Padding.Horizontal, 0);

            // Lock on login only works if the app starts at login. If startup is off, the setting
            // is cleared.
            if (!Sett.IsStoreApp)
            {
                // The item is greyed out when startup cannot be changed, and its check shows the
                // real startup state read from the system.
                btnStartOnLogin.Enabled = Sett.CanStartup;
                btnStartOnLogin.Checked = API.Env.IsStartupEnabled();

                if (!btnStartOnLogin.Checked)
                {
                    Program.Set.LockOnLogin = false;
                }
            }

            // Protection is shown only with an admin password. Ask-to-quit is shown only when
            // protection is also on.
            if (UpLockBtns() && (btnProtectSet.Checked = Program.Set.ProtectSet))
            {
                // The check is set only when the admin test and the protection value are both
                // true. Otherwise btnProtectSet is never checked here and ask-to-quit stays
                // unchecked.
                btnAskPassToQuit.Checked = Program.Set.AskPassToQuit;
            }

            if (Sett.Licensed)
            {
                // Item 0, the hide-icon toggle, exists only in the licensed menu.
                MenuQuick.Item(0).Checked = Program.Set.HideIcon;
            }
            // The Users button is marked by the admin password state, and UpLockBtns sets it again
            // together with Preview and Lock.
            Btn.Set(btnUsers, Program.Set.Users.GotAdminPass);
            // The Users button is hidden when this file exists in the data folder.
            btnUsers.Visible = IO.Files.Missing(Sett.File("HideUsersButton.txt", ResType.Global));
            // The Logs button and the logging menu check both follow Program.Log.Enabled, as they
            // do in btnEnableLogs_Click.
            btnLogs.Visible = Program.Log.Enabled;
            btnEnableLogs.Checked = Program.Log.Enabled;
            // InitializeComponent suspends layout on these containers and the form without
            // resuming it. This call resumes them once every caption and item text is final.
            UI.ResumeLayout(tableTop, tableOK, tableMain, tableSet, tableLock, tableHotkeys, panUse, tableUse, this);
            // Mono scales the form for its font only here, when its layout resumes, and so shrank
            // the hotkey grid that Grid.Add had measured (Windows scales when Forms.Set sets the
            // font, before Grid.Add); it gets the height of all its rows back.
            Grid.UpdateHeight(gridHotkeys);
        }
        /// <summary>
        /// Minutes offered by btnSetUse. It starts at 30 and later takes the last non-zero entry
        /// from gridUse, always a multiple of 5 from 5 to 1275.
        /// </summary>
        private int UseSet;

        private void UpOnUseText() => btnOnUse.Text = Trans.Get("On use") + Str.ArrowDown;

        /// <summary>
        /// UseSet 30 shows "30 minutes". UseSet is never below 5, so the plural always fits.
        /// </summary>
        private void UpSetUseText() => btnSetUse.Text = UseSet.ToString() + " " + Trans.Get("minutes");

        private void UpIconText() => btnIcon.Text = Trans.Get("Notification icon") + Str.ArrowDown;

        /// <summary>
        /// Focus goes to tableMain so that no grid cell starts in edit mode when the window opens.
        /// </summary>
        private void FormSet_Shown(object sender, EventArgs e)
        {
            Activate();
            tableMain.Focus();
            UI.SetMoveForm(this, HidePanUse, tableTop, tableMain, tableOK, tableSet, tableLock, tableHotkeys);
            Grid.UpdateSize(panUse, gridUse);

            // Runs once, and only when no saved geometry file exists. AutoSize measures the
            // natural size, then it is turned off and that size is kept so the window stays
            // resizable.
            if (Program.AutoSizeFormSet && IO.Files.Missing(Sett.FormsFile(this)))
            {
                AutoSize = true;
                System.Drawing.Size size = Size;
                Program.AutoSizeFormSet = AutoSize = false;
                Size = size;
            }
            // Later windows keep the designer's height, which Mono's font scaling leaves below the
            // hotkey rows (490 px for 554 here); a window that holds them is left as it is.
            if (tableMain.Bottom > tableOK.Top)
                Height += tableMain.Bottom - tableOK.Top;

            // Subscribed only after the first show, so initial positioning does not hide the panel
            // or stop hotkey capture.
            LocationChanged += FormSet_LocationChanged;
        }
        /// <summary>
        /// KeyPreview is set in the designer, so keys reach this handler before the focused
        /// control. While a row is in capture, keys go to capture, and otherwise only F1 is
        /// handled.
        /// </summary>
        private void FormSet_KeyDown(object sender, KeyEventArgs e)
        {
            // hkey is the row, and hotkey id, currently in capture.
            if (Program.HK.SettingUp(out int hkey))
            {
                if (e.KeyCode == Keys.Escape)
                {
                    StopSetHotkey();
                    return;
                }

                // Masks off the modifier bits and keeps the key code. Ctrl+Shift+L gives L, with
                // ctrl and shft true below.
                Keys key = e.KeyCode & Keys.KeyCode;
                // A lone Ctrl, Shift or Alt press is ignored so capture waits for the main key.
                if (key == Keys.ControlKey || key == Keys.ShiftKey || key == Keys.Menu)
                    return;

                bool ctrl = (e.Modifiers & Keys.Control) == Keys.Control;
                bool shft = (e.Modifiers & Keys.Shift) == Keys.Shift;
                bool alt = (e.Modifiers & Keys.Alt) == Keys.Alt;

                // At least one of Ctrl, Shift or Alt is required, and the Windows keys are
                // rejected. Other combinations keep capture running.
                if ((ctrl || shft || alt) && key != Keys.None && key != Keys.LWin && key != Keys.RWin)
                {
                    // Hotkeys 0 and 1 (quick menu and settings) affect the tray icon, so it is
                    // refreshed when either changes. Capture ends after any valid combination,
                    // whether or not registration succeeded.
                    if (Program.HK.Register(hkey, ctrl, shft, alt, false, key) && hkey < 2)
                        Program.UpTrayIcon();

                    StopSetHotkey();
                }
            }
            else if (e.KeyCode == Keys.F1 && !Program.Lock.Locked)
            {
                // During capture F1 is handled like any other key, so Ctrl+F1 becomes a hotkey
                // instead of opening About.
                UI.ShowAbout(true);
            }
        }
        /// <summary>
        /// Moving the window closes the on-use panel and ends capture. The subscription happens in
        /// FormSet_Shown.
        /// </summary>
        private void FormSet_LocationChanged(object sender, EventArgs e)
        {
            HidePanUse();
            StopSetHotkey();
        }
        /// <summary>
        /// Losing focus closes the panel and ends any capture, so the captured row shows its status
        /// text again.
        /// </summary>
        private void FormSet_Deactivate(object sender, EventArgs e)
        {
            HidePanUse();
            StopSetHotkey();
        }
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // When settings cannot be saved, the base handler is skipped, so FormClosing handlers
            // never run and Write is not called. The form still closes.
            if (Program.CanSaveSettings)
            {
                base.OnFormClosing(e);
            }
        }
        /// <summary>
        /// Registered on FormClosing in the designer. It runs only when OnFormClosing passes the
        /// event on to the base class.
        /// </summary>
        private void FormSet_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel stays true if Write throws, because the reset below is not reached.
            e.Cancel = true;
            Program.Set.Write(true);
            e.Cancel = false;
        }
        private void FormSet_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Yes comes from the Lock button and No from Quit. OK only closes.
            switch (DialogResult)
            {
                case DialogResult.Yes:
                    {
                        Hide();
                        Program.Lock.ShowDelayed(LockReason.demand, false);
                    }
                    break;
                case DialogResult.No:
                    {
                        Program.Quit(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Every lock option stays disabled until an admin password exists. Returns whether one
        /// does.
        /// </summary>
        private bool UpLockBtns()
        {
            bool admin = Program.Set.Users.GotAdminPass;
            // btnOnLogin also needs a store build or startup support. On bools, & gives the same
            // result as && but evaluates both sides.
            CBtn.Set(btnOnLogin, Program.Set.LockOnLogin, Sett.IsStoreAppOrCanStartup & admin);
            CBtn.Set(btnOnResume, Program.Set.LockOnResume || Program.Set.UnlockOnResume, admin);
            CBtn.Set(btnOnIdle, Program.Set.LockOnIdle, admin);
            // Lock on use needs startup support. When unlicensed, DisableLockOnUse must also be
            // false. Store builds skip both checks.
            bool usable = Sett.CanStartup && (Sett.Licensed || !Program.Set.DisableLockOnUse);
            CBtn.Set(btnOnUse, Program.Set.LockOnUse, admin && (Sett.IsStoreApp || usable));
            // Ask-to-quit needs both an admin password and protection turned on, the same rule
            // btnProtectSet_Click applies.
            btnProtectSet.Enabled = admin;
            btnAskPassToQuit.Enabled = admin && Program.Set.ProtectSet;
            Btn.Set(admin, btnPreview, btnLock, btnUsers);
            return admin;
        }

        /// <summary>
        /// Moving focus to tableHotkeys takes it off gridUse, so an open edit there ends as the
        /// panel hides.
        /// </summary>
        private void HidePanUse() { panUse.Visible = false; tableHotkeys.Focus(); }

        /// <summary>
        /// FormUsers runs modally and is disposed when it returns.
        /// </summary>
        private void w_Users()
        {
            HidePanUse();
            using (FormUsers fu = new FormUsers())
            {
                fu.ShowDialog();
            }
        }
        /// <summary>
        /// Once a password is set, EnableStartup turns startup on and checks btnStartOnLogin.
        /// UpLockBtns runs whether or not that succeeded, so the buttons follow the current
        /// password state.
        /// </summary>
        private void w_SetPass()
        {
            HidePanUse();
            if (Program.Set.Users.SetAdminPass())
            {
                EnableStartup();
            }

            UpLockBtns();
        }
        private void w_Preview()
        {
            HidePanUse();
            // The form is minimized during the preview, then restored and activated again when
            // Show returns.
            WindowState = FormWindowState.Minimized;
            Program.Lock.Show(LockReason.preview, false);
            WindowState = FormWindowState.Normal;
            Activate();
        }
        private void w_Logs()
        {
            HidePanUse();
            // A new log window opens only when no existing one could be activated.
            if (!Forms.Activate(typeof(FormLog), out Form fl, FormActivationType.Hybrid) && fl == null)
            {
                using (FormLog formLog = new FormLog())
                {
                    formLog.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Opens the settings menu, whose items were chosen in the constructor by licence and store
        /// build.
        /// </summary>
        private void w_Set()
        {
            HidePanUse();
            MenuSet.ShowOnBottomLeft(btnSet);
        }
        /// <summary>
        /// DialogResult.OK falls into no case in FormSet_FormClosed, so OK only saves and closes.
        /// </summary>
        private void w_OK()
        {
            DialogResult = DialogResult.OK;
            Close();
        }
        private void w_Lock()
        {
            // Focus leaves the grids before closing, so an open gridUse edit ends before the
            // settings are written.
            tableMain.Focus();
            DialogResult = DialogResult.Yes;
            Close();
        }
        /// <summary>
        /// DialogResult.No makes FormSet_FormClosed call Program.Quit once the settings are saved.
        /// </summary>
        private void w_Quit()
        {
            DialogResult = DialogResult.No;
            Close();
        }

        private void btnStartOnLogin_Click(object sender, EventArgs e)
        {
            // The menu check flips only if the startup change succeeded. Turning startup off also
            // turns lock on login off.
            if (API.Env.SetStartup(!btnStartOnLogin.Checked))
            {
                btnStartOnLogin.Checked = !btnStartOnLogin.Checked;
                if (!btnStartOnLogin.Checked)
                {
                    CBtn.Set(btnOnLogin, Program.Set.LockOnLogin = false);
                }
            }
        }
        private void btnProtectSet_Click(object sender, EventArgs e)
        {
            if (!Program.Set.ProtectSet)
            {
                // Store builds add a warning about not forgetting the password.
                string s = Sett.IsStoreApp ? Str.Join("." + Str.NL + Trans.Get("Do this if you must but don't forget your password")) : Str.Empty;
                // Only turning protection on asks for the admin password, and a refused or
                // cancelled entry leaves everything unchanged. Turning protection off asks
                // nothing.
                if (!Program.Set.Users.AskAdminPass(Trans.Get("To protect the settings, your password is required") + s))
                {
                    return;
                }
            }

            // Unlicensed builds always end with protection off and this item disabled.
            if (Sett.Licensed)
            {
                btnProtectSet.Checked = Program.Set.ProtectSet = !Program.Set.ProtectSet;
            }
            else
            {
                btnProtectSet.Enabled = btnProtectSet.Checked = Program.Set.ProtectSet = false;
            }
            // Ask-to-quit only applies while settings are protected, so it is cleared whenever
            // protection goes off.
            btnAskPassToQuit.Enabled = Program.Set.ProtectSet;
            if (!Program.Set.ProtectSet)
            {
                btnAskPassToQuit.Checked = Program.Set.AskPassToQuit = false;
            }
        }
        /// <summary>
        /// This item is enabled only while settings are protected, so the flag can change only in
        /// that state.
        /// </summary>
        private void btnAskPassToQuit_Click(object sender, EventArgs e)
        {
            btnAskPassToQuit.Checked = Program.Set.AskPassToQuit = !Program.Set.AskPassToQuit;
        }
        private void btnEnableLogs_Click(object sender, EventArgs e)
        {
            btnEnableLogs.Checked = Program.Log.Enabled = !Program.Log.Enabled;
            // The Logs button appears only while logging is enabled.
            btnLogs.Visible = Program.Log.Enabled;
        }
        /// <summary>
        /// Opens the language and UI settings. This form makes no change of its own there.
        /// </summary>
        private void btnUI_Click(object sender, EventArgs e)
        {
            UI.ShowSettings();
        }
        private void btnAbout_Click(object sender, EventArgs e)
        {
            UI.ShowAbout(false);
        }

        private void w_OnLogin()
        {
            HidePanUse();
            // Turning lock on login on first requires startup to be enabled; if that fails,
            // nothing changes. Turning it off leaves startup as it is.
            if (!Program.Set.LockOnLogin && !EnableStartup())
            {
                return;
            }

            CBtn.Set(btnOnLogin, Program.Set.LockOnLogin = !Program.Set.LockOnLogin);
        }
        /// <summary>
        /// The menu's update callback refreshes its caption and check marks from Program.Set.
        /// </summary>
        private void w_OnResume()
        {
            HidePanUse();
            MenuOnResume.ShowOnBottomLeft(btnOnResume);
        }
        /// <summary>
        /// Zeroes all seven days in both the grid and OnUse. Row d and OnUse[d] can be different
        /// days when the week starts on Monday, but with every value 0 the result is the same.
        /// </summary>
        private void w_DisableUse()
        {
            // Focus leaves gridUse first, so an open edit cannot write its value back after the
            // reset.
            tableUse.Focus();
            gridUse.SuspendLayout();
            // LockOnUse is only read back afterwards, never assigned here.
            for (int d = 0; d < 7; d++) { gridUse.Rows[d].Cells[1].Value = Program.Set.OnUse[d] = 0; }
            gridUse.ResumeLayout();
            CBtn.Set(btnOnUse, Program.Set.LockOnUse);
        }
        private void w_Monitor()
        {
            HidePanUse();
            CBtn.Set(btnMonitor, Program.Set.TurnMonitorOff = !Program.Set.TurnMonitorOff);
        }
        private void w_Sleep()
        {
            HidePanUse();
            CBtn.Set(btnSleep, Program.Set.SleepOnIdle = !Program.Set.SleepOnIdle);
        }
        private void w_Mute()
        {
            HidePanUse();
            CBtn.Set(btnMute, Program.Set.MuteSound = !Program.Set.MuteSound);
        }
        /// <summary>
        /// MenuOnIdle's update callback refreshes its caption and check marks before it shows.
        /// </summary>
        private void w_OnIdle()
        {
            HidePanUse();
            MenuOnIdle.ShowOnBottomLeft(btnOnIdle);
        }
        /// <summary>
        /// Focus moves to tableSet first, so an open gridUse edit ends before the panel can hide.
        /// </summary>
        private void w_OnUse()
        {
            tableSet.Focus();
            if (Program.Set.Users.GotAdminPass && Sett.IsStoreAppOrCanStartup)
            {
                // The On use button toggles the panel. It opens only with an admin password and
                // startup support.
                if (panUse.Visible)
                {
                    panUse.Visible = false;
                }
                else
                {
                    // Puts panUse just below btnOnUse, with its right edge 3 px past the button's
                    // right edge.
                    System.Drawing.Point p = PointToClient(tableSet.PointToScreen(btnOnUse.Location));
                    // If the button's top-left maps to (441, 104) in the form, with width 72,
                    // height 32 and a panel 248 wide, the panel goes to (441 - 248 + 72 + 3, 104 +
                    // 32 + 3) = (268, 139).
                    panUse.Location = new System.Drawing.Point(p.X - panUse.Width + btnOnUse.Width + 3, p.Y + btnOnUse.Height + 3);
                    panUse.Visible = true;
                }
            }
        }
        private void w_SetUse()
        {
            // Focus leaves gridUse first so an open cell edit ends before the cells are
            // overwritten.
            tableUse.Focus();
            gridUse.SuspendLayout();
            for (int d = 0; d < 7; d++)
            {
                // Row d and OnUse[d] can be different days, but every day receives the same value,
                // so the mismatch does not matter here.
                gridUse.Rows[d].Cells[1].Value = UseSet;
                // UseSet is always a multiple of 5 (the 30-minute default or o * 5), so this
                // division is exact.
                Program.Set.OnUse[d] = (byte)(UseSet / 5);
            }
            gridUse.ResumeLayout();
            CBtn.Set(btnOnUse, Program.Set.LockOnUse);
            if (Program.Set.LockOnUse)
            {
                // Startup is turned on whenever on-use locking ends up active after the change.
                EnableStartup();
            }
        }
        private void w_Hide()
        {
            HidePanUse();
            MenuHide.ShowOnBottomLeft(btnHide);
        }
        /// <summary>
        /// MenuQuick picks the icon's left-click action and, when licensed, also toggles the icon.
        /// </summary>
        private void w_Icon()
        {
            HidePanUse();
            MenuQuick.ShowOnBottomLeft(btnIcon);
        }

        /// <summary>
        /// Does nothing when no capture is running, so focus, move and click handlers call it
        /// freely.
        /// </summary>
        private void StopSetHotkey()
        {
            // The status returned by EndSetup replaces the "setting up" text in the captured row.
            if (Program.HK.SettingUp(out int hkey))
                gridHotkeys.Rows[hkey].Cells[1].Value = Program.HK.EndSetup(hkey);
        }

        /// <summary>
        /// The caption is the translated text of the MenuHide item at WhileLocked's index. Index 1
        /// gives "Minimize windows".
        /// </summary>
        private void UpHideText() => btnHide.Text = Trans.Get(MenuHide.ItemText((int)Program.Set.WhileLocked)) + Str.ArrowDown;

        /// <summary>
        /// Clicking a row also closes the on-use panel. Clicks in column 0, the action name, do
        /// nothing else.
        /// </summary>
        private void gridHotkeys_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            panUse.Visible = false;
            if (e.ColumnIndex > 0)
            {
                gridHotkeys.SuspendLayout();
                int row = e.RowIndex;
                if (e.ColumnIndex == 1)
                {
                    // Clicking the row already being captured just ends capture. Clicking another
                    // row moves capture to that row.
                    if (Program.HK.SettingUp(out int hkey))
                    {
                        gridHotkeys.Rows[hkey].Cells[1].Value = Program.HK.EndSetup(hkey);
                        if (hkey != row)
                            gridHotkeys.Rows[row].Cells[1].Value = Program.HK.StartSetup(row);
                    }
                    else
                        gridHotkeys.Rows[row].Cells[1].Value = Program.HK.StartSetup(row);
                }
                else if (e.ColumnIndex == 2)
                {
                    StopSetHotkey();
                    // Reset clears the binding, and the cell then shows the new status.
                    Program.HK.Reset(row);
                    gridHotkeys.Rows[row].Cells[1].Value = Program.HK.Status(row);
                    // Rows 0 and 1 are the hotkeys that affect the tray icon.
                    if (e.RowIndex < 2)
                        Program.UpTrayIcon();
                }
                gridHotkeys.ResumeLayout();
            }
        }
        /// <summary>
        /// Column 0 gets no hover style. Columns 1 and 2 highlight together because both act on the
        /// row's hotkey.
        /// </summary>
        private void gridHotkeys_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex > 0)
            {
                DataGridViewRow row = gridHotkeys.Rows[e.RowIndex];
                row.Cells[1].Style = row.Cells[2].Style = Grid.HoverBackStyleR;
            }
        }
        /// <summary>
        /// Every row is checked, not just the one left, because the hover style may have been set
        /// on any row.
        /// </summary>
        private void gridHotkeys_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            for (int r = 0; r < Program.HK.Count; r++)
            {
                DataGridViewRow row = gridHotkeys.Rows[r];
                // Only rows whose style changed are reassigned.
                if (row.Cells[1].Style != Grid.DefaultStyleR)
                {
                    row.Cells[1].Style = row.Cells[2].Style = Grid.DefaultStyleR;
                }
            }
        }
        private bool EnableStartup()
        {
            // If the startup state cannot be read, this returns false without trying to enable it.
            bool en = API.Env.IsStartupEnabled(out bool ok);

            if (ok)
            {
                // A startup that is already enabled counts as success without calling SetStartup.
                // btnStartOnLogin is updated only outside store builds, where that item is in the
                // menu.
                if (en || API.Env.SetStartup(true))
                {
                    if (!Sett.IsStoreApp)
                    {
                        btnStartOnLogin.Checked = true;
                    }
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// colDay is read-only, so edits start only in column 1. EditOnEnter starts them as soon as
        /// a cell is entered.
        /// </summary>
        private void gridUse_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Keeps the current minutes so a failed edit can restore them. The cell is then
            // cleared so typing starts from empty.
            SavedMinutes = int.Parse(gridUse.Rows[e.RowIndex].Cells[1].Value.ToString());
            gridUse.Rows[e.RowIndex].Cells[1].Value = string.Empty;
        }
        /// <summary>
        /// The typed text is clamped, rounded up to 5 minutes and stored for the weekday that row
        /// shows. The cell then displays the stored value.
        /// </summary>
        private void gridUse_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Maps a grid row back to its OnUse day index, reversing the rotation done when the
            // grid is filled. With FirstDayOfWeek 1, row 6 gives 7, which wraps to 0 (Sunday).
            int OnUseIndex(int listIndex)
            {
                int fd = Time.FirstDayOfWeek + listIndex;
                if (fd > 6) fd -= 7;
                return fd;
            }
            // OnUse holds one byte of 5-minute units per day, so the most it can hold is 255 * 5 =
            // 1275 minutes. Input is clamped to 0..1275 before conversion.
            const int max = 255 * 5;
            object cv = gridUse.Rows[e.RowIndex].Cells[1].Value;

            // int.TryParse accepts a leading minus, so negative input reaches the clamp below
            // instead of being rejected.
            if (cv != null && int.TryParse(cv.ToString(), out int minutes))
            {
                // 2000 becomes 1275, stored as 255, and -10 becomes 0.
                if (minutes > max) minutes = max;
                if (minutes < 0) minutes = 0;

                // Rounds up to the next multiple of 5 and stores 5-minute units: 31 becomes 7 (35
                // minutes), 1 becomes 1 (5 minutes), and 0 stays 0.
                byte o = (byte)((minutes + 4) / 5);

                // With FirstDayOfWeek 1, row 0 writes OnUse[1] (Monday).
                Program.Set.OnUse[OnUseIndex(e.RowIndex)] = o;

                // A zero entry leaves UseSet as it was, so the set-all button never offers 0
                // minutes.
                if (o > 0)
                {
                    UseSet = o * 5;
                    CBtn.UpdateTexts(btnSetUse);
                }

                // The cell shows the rounded value, so a typed 31 reads 35 afterwards.
                gridUse.Rows[e.RowIndex].Cells[1].Value = o * 5;

                // btnOnUse's state is read back after the day changes.
                CBtn.Set(btnOnUse, Program.Set.LockOnUse);
            }
            else
            {
                // Empty or non-numeric input puts back the value saved when the edit began.
                gridUse.Rows[e.RowIndex].Cells[1].Value = SavedMinutes;
            }

            // This also runs after a failed edit, so startup is turned on whenever on-use locking
            // is already active.
            if (Program.Set.LockOnUse)
            {
                EnableStartup();
            }
        }
        private void gridUse_ControlRemoved(object sender, ControlEventArgs e)
        {
            // Mono ends an edit by Esc without CellEndEdit, only removing the editing control, so
            // the minutes the cell was emptied of at edit start are put back here.
            if (!gridUse.IsCurrentCellInEditMode && string.Empty.Equals(gridUse.CurrentCell.Value))
                gridUse.CurrentCell.Value = SavedMinutes;
        }
        /// <summary>
        /// Clicking the panel background moves focus off gridUse, which ends an open edit.
        /// </summary>
        private void tableUse_Click(object sender, EventArgs e)
        {
            tableUse.Focus();
        }

        #region DESIGNER CODE
        protected override CreateParams CreateParams
        {
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                // Paints the window and all its children double-buffered, which cuts flicker when
                // the many flat buttons redraw.
                cp.ExStyle |= 0x02000000;	// Turn on WS_EX_COMPOSITED
                return cp;
            }
        }
        /// <summary>
        /// Disposes the designer's component container if one exists, then the base Form disposes
        /// the window and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tableTop;
        private Button btnSetPass, btnSet, btnLogs;
        private TableLayoutPanel tableOK;
        private Button btnLock, btnQuit, btnOK;
        private Button btnPreview;
        private TableLayoutPanel tableMain;
        private TableLayoutPanel tableSet;
        private Button btnOnLogin, btnOnResume;
        private Label labAuto;
        private TableLayoutPanel tableLock;
        private Button btnSleep, btnMonitor, btnMute;
        private Label labLock;
        private Button btnHide;
        private Button btnOnIdle;
        /// <summary>
        /// EditProgrammatically means clicks never open a text editor here. Every cell value is
        /// written by code.
        /// </summary>
        private DataGridView gridHotkeys;
        private TableLayoutPanel tableHotkeys;
        private Label labHotkey;
        private Button btnIcon;
        private Button btnOnUse;
        /// <summary>
        /// panUse is added first to the form's Controls, which puts it on top of the docked tables
        /// so it floats over them when shown.
        /// </summary>
        private Panel panUse;
        private TableLayoutPanel tableUse;
        private Button btnDisableUse;
        /// <summary>
        /// EditOnEnter opens an editor as soon as a cell is entered, which raises CellBeginEdit and
        /// empties the cell.
        /// </summary>
        private DataGridView gridUse;
        private Button btnSetUse;
        /// <summary>
        /// colHk fills the width, while colSet and colDis size to their text. colDay is read-only,
        /// so only colMins can be edited.
        /// </summary>
        private DataGridViewTextBoxColumn colDay, colMins, colHk, colSet, colDis;
        private Button btnUsers;

        /// <summary>
        /// Designer layout: tableTop is docked at the top, tableOK at the bottom and tableMain
        /// under tableTop, while panUse floats above them. Layout is suspended on each container
        /// and only the grids' EndInit runs at the end; the constructor resumes the rest. btnOK,
        /// btnLock and btnQuit carry the DialogResult values that FormSet_FormClosed acts on.
        /// </summary>
        private void InitializeComponent()
        {
            tableTop = new TableLayoutPanel();
            btnSetPass = new Button();
            btnSet = new Button();
            btnLogs = new Button();
            btnPreview = new Button();
            tableOK = new TableLayoutPanel();
            btnOK = new Button();
            btnLock = new Button();
            btnQuit = new Button();
            tableMain = new TableLayoutPanel();
            tableSet = new TableLayoutPanel();
            btnOnIdle = new Button();
            btnOnResume = new Button();
            btnOnLogin = new Button();
            labAuto = new Label();
            btnOnUse = new Button();
            tableLock = new TableLayoutPanel();
            btnHide = new Button();
            btnMute = new Button();
            labLock = new Label();
            btnSleep = new Button();
            btnMonitor = new Button();
            tableHotkeys = new TableLayoutPanel();
            gridHotkeys = new DataGridView();
            colHk = new DataGridViewTextBoxColumn();
            colSet = new DataGridViewTextBoxColumn();
            colDis = new DataGridViewTextBoxColumn();
            btnIcon = new Button();
            labHotkey = new Label();
            panUse = new Panel();
            tableUse = new TableLayoutPanel();
            gridUse = new DataGridView();
            colDay = new DataGridViewTextBoxColumn();
            colMins = new DataGridViewTextBoxColumn();
            btnDisableUse = new Button();
            btnSetUse = new Button();
            btnUsers = new Button();
            tableTop.SuspendLayout();
            tableOK.SuspendLayout();
            tableMain.SuspendLayout();
            tableSet.SuspendLayout();
            tableLock.SuspendLayout();
            tableHotkeys.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridHotkeys).BeginInit();
            panUse.SuspendLayout();
            tableUse.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridUse).BeginInit();
            SuspendLayout();
            // 
            // tableTop
            // 
            tableTop.AutoSize = true;
            tableTop.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableTop.ColumnCount = 6;
            tableTop.ColumnStyles.Add(new ColumnStyle());
            tableTop.ColumnStyles.Add(new ColumnStyle());
            tableTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableTop.ColumnStyles.Add(new ColumnStyle());
            tableTop.ColumnStyles.Add(new ColumnStyle());
            tableTop.ColumnStyles.Add(new ColumnStyle());
            tableTop.Controls.Add(btnSet, 5, 0);
            tableTop.Controls.Add(btnLogs, 4, 0);
            tableTop.Controls.Add(btnPreview, 3, 0);
            tableTop.Controls.Add(btnUsers, 0, 0);
            tableTop.Controls.Add(btnSetPass, 1, 0);
            tableTop.Dock = DockStyle.Top;
            tableTop.Location = new System.Drawing.Point(0, 0);
            tableTop.Name = "tableTop";
            tableTop.Padding = new Padding(10);
            tableTop.RowCount = 1;
            tableTop.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableTop.Size = new System.Drawing.Size(778, 68);
            tableTop.TabIndex = 0;
            // 
            // btnSetPass
            // 
            btnSetPass.AutoSize = true;
            btnSetPass.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnSetPass.FlatStyle = FlatStyle.Flat;
            btnSetPass.Location = new System.Drawing.Point(94, 13);
            btnSetPass.Margin = new Padding(5, 3, 3, 3);
            btnSetPass.Name = "btnSetPass";
            btnSetPass.Padding = new Padding(5);
            btnSetPass.Size = new System.Drawing.Size(128, 42);
            btnSetPass.TabIndex = 1;
            btnSetPass.Text = "Set password";
            // 
            // btnSet
            // 
            btnSet.AutoSize = true;
            btnSet.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnSet.FlatStyle = FlatStyle.Flat;
            btnSet.Location = new System.Drawing.Point(718, 13);
            btnSet.Name = "btnSet";
            btnSet.Padding = new Padding(5);
            btnSet.Size = new System.Drawing.Size(47, 42);
            btnSet.TabIndex = 4;
            btnSet.Text = "三";
            btnSet.UseVisualStyleBackColor = false;
            // 
            // btnLogs
            // 
            btnLogs.AutoSize = true;
            btnLogs.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnLogs.FlatStyle = FlatStyle.Flat;
            btnLogs.Location = new System.Drawing.Point(644, 13);
            btnLogs.Margin = new Padding(3, 3, 5, 3);
            btnLogs.Name = "btnLogs";
            btnLogs.Padding = new Padding(5);
            btnLogs.Size = new System.Drawing.Size(66, 42);
            btnLogs.TabIndex = 3;
            btnLogs.Text = "Logs";
            btnLogs.UseVisualStyleBackColor = false;
            // 
            // btnPreview
            // 
            btnPreview.AutoSize = true;
            btnPreview.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnPreview.FlatStyle = FlatStyle.Flat;
            btnPreview.Location = new System.Drawing.Point(551, 13);
            btnPreview.Margin = new Padding(3, 3, 5, 3);
            btnPreview.Name = "btnPreview";
            btnPreview.Padding = new Padding(5);
            btnPreview.Size = new System.Drawing.Size(85, 42);
            btnPreview.TabIndex = 2;
            btnPreview.Text = "Preview";
            btnPreview.UseVisualStyleBackColor = false;
            // 
            // tableOK
            // 
            tableOK.AutoSize = true;
            tableOK.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableOK.ColumnCount = 4;
            tableOK.ColumnStyles.Add(new ColumnStyle());
            tableOK.ColumnStyles.Add(new ColumnStyle());
            tableOK.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableOK.ColumnStyles.Add(new ColumnStyle());
            tableOK.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableOK.Controls.Add(btnOK, 3, 0);
            tableOK.Controls.Add(btnLock, 1, 0);
            tableOK.Controls.Add(btnQuit, 0, 0);
            tableOK.Dock = DockStyle.Bottom;
            tableOK.Location = new System.Drawing.Point(0, 476);
            tableOK.Name = "tableOK";
            tableOK.Padding = new Padding(10);
            tableOK.RowCount = 1;
            tableOK.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableOK.Size = new System.Drawing.Size(778, 68);
            tableOK.TabIndex = 0;
            // 
            // btnOK
            // 
            btnOK.AutoSize = true;
            btnOK.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.FlatStyle = FlatStyle.Flat;
            btnOK.Location = new System.Drawing.Point(622, 13);
            btnOK.Margin = new Padding(5, 3, 3, 3);
            btnOK.Name = "btnOK";
            btnOK.Padding = new Padding(50, 5, 50, 5);
            btnOK.Size = new System.Drawing.Size(143, 42);
            btnOK.TabIndex = 7;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = false;
            // 
            // btnLock
            // 
            btnLock.AutoSize = true;
            btnLock.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnLock.DialogResult = DialogResult.Yes;
            btnLock.FlatStyle = FlatStyle.Flat;
            btnLock.Location = new System.Drawing.Point(81, 13);
            btnLock.Margin = new Padding(5, 3, 3, 3);
            btnLock.Name = "btnLock";
            btnLock.Padding = new Padding(5);
            btnLock.Size = new System.Drawing.Size(117, 42);
            btnLock.TabIndex = 6;
            btnLock.Text = "Lock screen";
            btnLock.UseVisualStyleBackColor = false;
            // 
            // btnQuit
            // 
            btnQuit.AutoSize = true;
            btnQuit.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnQuit.DialogResult = DialogResult.No;
            btnQuit.FlatStyle = FlatStyle.Flat;
            btnQuit.Location = new System.Drawing.Point(13, 13);
            btnQuit.Name = "btnQuit";
            btnQuit.Padding = new Padding(5);
            btnQuit.Size = new System.Drawing.Size(60, 42);
            btnQuit.TabIndex = 5;
            btnQuit.Text = "Quit";
            btnQuit.UseVisualStyleBackColor = false;
            // 
            // tableMain
            // 
            tableMain.AutoSize = true;
            tableMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableMain.ColumnCount = 3;
            tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableMain.ColumnStyles.Add(new ColumnStyle());
            tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableMain.Controls.Add(tableSet, 1, 0);
            tableMain.Controls.Add(tableLock, 1, 1);
            tableMain.Controls.Add(tableHotkeys, 0, 2);
            tableMain.Dock = DockStyle.Top;
            tableMain.Location = new System.Drawing.Point(0, 68);
            tableMain.Name = "tableMain";
            tableMain.RowCount = 3;
            tableMain.RowStyles.Add(new RowStyle());
            tableMain.RowStyles.Add(new RowStyle());
            tableMain.RowStyles.Add(new RowStyle());
            tableMain.Size = new System.Drawing.Size(778, 372);
            tableMain.TabIndex = 1;
            // 
            // tableSet
            // 
            tableSet.AutoSize = true;
            tableSet.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableSet.ColumnCount = 4;
            tableSet.ColumnStyles.Add(new ColumnStyle());
            tableSet.ColumnStyles.Add(new ColumnStyle());
            tableSet.ColumnStyles.Add(new ColumnStyle());
            tableSet.ColumnStyles.Add(new ColumnStyle());
            tableSet.Controls.Add(btnOnIdle, 2, 1);
            tableSet.Controls.Add(btnOnResume, 1, 1);
            tableSet.Controls.Add(btnOnLogin, 0, 1);
            tableSet.Controls.Add(labAuto, 0, 0);
            tableSet.Controls.Add(btnOnUse, 3, 1);
            tableSet.Location = new System.Drawing.Point(145, 3);
            tableSet.Name = "tableSet";
            tableSet.RowCount = 2;
            tableSet.RowStyles.Add(new RowStyle());
            tableSet.RowStyles.Add(new RowStyle());
            tableSet.Size = new System.Drawing.Size(368, 68);
            tableSet.TabIndex = 0;
            // 
            // btnOnIdle
            // 
            btnOnIdle.AutoSize = true;
            btnOnIdle.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnOnIdle.FlatStyle = FlatStyle.Flat;
            btnOnIdle.Location = new System.Drawing.Point(197, 33);
            btnOnIdle.Margin = new Padding(3, 3, 5, 3);
            btnOnIdle.Name = "btnOnIdle";
            btnOnIdle.Size = new System.Drawing.Size(91, 32);
            btnOnIdle.TabIndex = 5;
            btnOnIdle.Text = "When idle";
            btnOnIdle.UseVisualStyleBackColor = false;
            // 
            // btnOnResume
            // 
            btnOnResume.AutoSize = true;
            btnOnResume.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnOnResume.FlatStyle = FlatStyle.Flat;
            btnOnResume.Location = new System.Drawing.Point(90, 33);
            btnOnResume.Margin = new Padding(3, 3, 5, 3);
            btnOnResume.Name = "btnOnResume";
            btnOnResume.Size = new System.Drawing.Size(99, 32);
            btnOnResume.TabIndex = 6;
            btnOnResume.Text = "On resume";
            btnOnResume.UseVisualStyleBackColor = false;
            // 
            // btnOnLogin
            // 
            btnOnLogin.AutoSize = true;
            btnOnLogin.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnOnLogin.FlatStyle = FlatStyle.Flat;
            btnOnLogin.Location = new System.Drawing.Point(3, 33);
            btnOnLogin.Margin = new Padding(3, 3, 5, 3);
            btnOnLogin.Name = "btnOnLogin";
            btnOnLogin.Size = new System.Drawing.Size(79, 32);
            btnOnLogin.TabIndex = 4;
            btnOnLogin.Text = "On login";
            btnOnLogin.UseVisualStyleBackColor = false;
            // 
            // labAuto
            // 
            labAuto.AutoSize = true;
            tableSet.SetColumnSpan(labAuto, 4);
            labAuto.Location = new System.Drawing.Point(3, 0);
            labAuto.Name = "labAuto";
            labAuto.Padding = new Padding(5);
            labAuto.Size = new System.Drawing.Size(85, 30);
            labAuto.TabIndex = 7;
            labAuto.Text = "Auto lock";
            // 
            // btnOnUse
            // 
            btnOnUse.AutoSize = true;
            btnOnUse.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnOnUse.FlatStyle = FlatStyle.Flat;
            btnOnUse.Location = new System.Drawing.Point(296, 33);
            btnOnUse.Margin = new Padding(3, 3, 0, 3);
            btnOnUse.Name = "btnOnUse";
            btnOnUse.Size = new System.Drawing.Size(72, 32);
            btnOnUse.TabIndex = 5;
            btnOnUse.Text = "On use";
            btnOnUse.UseVisualStyleBackColor = false;
            // 
            // tableLock
            // 
            tableLock.AutoSize = true;
            tableLock.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLock.ColumnCount = 4;
            tableLock.ColumnStyles.Add(new ColumnStyle());
            tableLock.ColumnStyles.Add(new ColumnStyle());
            tableLock.ColumnStyles.Add(new ColumnStyle());
            tableLock.ColumnStyles.Add(new ColumnStyle());
            tableLock.Controls.Add(btnHide, 3, 1);
            tableLock.Controls.Add(btnMute, 2, 1);
            tableLock.Controls.Add(labLock, 0, 0);
            tableLock.Controls.Add(btnSleep, 1, 1);
            tableLock.Controls.Add(btnMonitor, 0, 1);
            tableLock.Location = new System.Drawing.Point(145, 77);
            tableLock.Name = "tableLock";
            tableLock.RowCount = 3;
            tableLock.RowStyles.Add(new RowStyle());
            tableLock.RowStyles.Add(new RowStyle());
            tableLock.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLock.Size = new System.Drawing.Size(488, 88);
            tableLock.TabIndex = 1;
            // 
            // btnHide
            // 
            btnHide.AutoSize = true;
            btnHide.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnHide.FlatStyle = FlatStyle.Flat;
            btnHide.Location = new System.Drawing.Point(377, 33);
            btnHide.Margin = new Padding(3, 3, 0, 3);
            btnHide.Name = "btnHide";
            btnHide.Size = new System.Drawing.Size(111, 32);
            btnHide.TabIndex = 8;
            btnHide.Text = "Hide nothing";
            btnHide.UseVisualStyleBackColor = false;
            // 
            // btnMute
            // 
            btnMute.AutoSize = true;
            btnMute.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnMute.FlatStyle = FlatStyle.Flat;
            btnMute.Location = new System.Drawing.Point(264, 33);
            btnMute.Margin = new Padding(3, 3, 5, 3);
            btnMute.Name = "btnMute";
            btnMute.Size = new System.Drawing.Size(105, 32);
            btnMute.TabIndex = 4;
            btnMute.Text = "Mute sound";
            btnMute.UseVisualStyleBackColor = false;
            // 
            // labLock
            // 
            labLock.AutoSize = true;
            tableLock.SetColumnSpan(labLock, 4);
            labLock.Location = new System.Drawing.Point(3, 0);
            labLock.Name = "labLock";
            labLock.Padding = new Padding(5);
            labLock.Size = new System.Drawing.Size(110, 30);
            labLock.TabIndex = 7;
            labLock.Text = "While it locks";
            // 
            // btnSleep
            // 
            btnSleep.AutoSize = true;
            btnSleep.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnSleep.FlatStyle = FlatStyle.Flat;
            btnSleep.Location = new System.Drawing.Point(144, 33);
            btnSleep.Margin = new Padding(3, 3, 5, 3);
            btnSleep.Name = "btnSleep";
            btnSleep.Size = new System.Drawing.Size(112, 32);
            btnSleep.TabIndex = 5;
            btnSleep.Text = "Sleep on idle";
            btnSleep.UseVisualStyleBackColor = false;
            // 
            // btnMonitor
            // 
            btnMonitor.AutoSize = true;
            btnMonitor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnMonitor.FlatStyle = FlatStyle.Flat;
            btnMonitor.Location = new System.Drawing.Point(3, 33);
            btnMonitor.Margin = new Padding(3, 3, 5, 3);
            btnMonitor.Name = "btnMonitor";
            btnMonitor.Size = new System.Drawing.Size(133, 32);
            btnMonitor.TabIndex = 6;
            btnMonitor.Text = "Turn off monitor";
            btnMonitor.UseVisualStyleBackColor = false;
            // 
            // tableHotkeys
            // 
            tableHotkeys.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableHotkeys.AutoSize = true;
            tableHotkeys.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableHotkeys.BackColor = System.Drawing.Color.FromArgb(40, 40, 40);
            tableHotkeys.ColumnCount = 2;
            tableMain.SetColumnSpan(tableHotkeys, 3);
            tableHotkeys.ColumnStyles.Add(new ColumnStyle());
            tableHotkeys.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableHotkeys.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableHotkeys.Controls.Add(gridHotkeys, 0, 1);
            tableHotkeys.Controls.Add(btnIcon, 1, 0);
            tableHotkeys.Controls.Add(labHotkey, 0, 0);
            tableHotkeys.Location = new System.Drawing.Point(30, 168);
            tableHotkeys.Margin = new Padding(30, 0, 30, 0);
            tableHotkeys.Name = "tableHotkeys";
            tableHotkeys.Padding = new Padding(3, 2, 3, 0);
            tableHotkeys.RowCount = 2;
            tableHotkeys.RowStyles.Add(new RowStyle());
            tableHotkeys.RowStyles.Add(new RowStyle());
            tableHotkeys.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableHotkeys.Size = new System.Drawing.Size(718, 204);
            tableHotkeys.TabIndex = 2;
            // 
            // gridHotkeys
            // 
            gridHotkeys.AllowUserToAddRows = false;
            gridHotkeys.AllowUserToDeleteRows = false;
            gridHotkeys.AllowUserToResizeColumns = false;
            gridHotkeys.AllowUserToResizeRows = false;
            gridHotkeys.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gridHotkeys.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            gridHotkeys.BackgroundColor = System.Drawing.Color.FromArgb(32, 32, 32);
            gridHotkeys.BorderStyle = BorderStyle.None;
            gridHotkeys.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            gridHotkeys.ColumnHeadersHeight = 34;
            gridHotkeys.ColumnHeadersVisible = false;
            gridHotkeys.Columns.AddRange(new DataGridViewColumn[] { colHk, colSet, colDis });
            tableHotkeys.SetColumnSpan(gridHotkeys, 2);
            gridHotkeys.EditMode = DataGridViewEditMode.EditProgrammatically;
            gridHotkeys.Location = new System.Drawing.Point(6, 43);
            gridHotkeys.MultiSelect = false;
            gridHotkeys.Name = "gridHotkeys";
            gridHotkeys.RowHeadersVisible = false;
            gridHotkeys.RowHeadersWidth = 62;
            gridHotkeys.RowTemplate.Height = 28;
            gridHotkeys.ScrollBars = ScrollBars.None;
            gridHotkeys.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridHotkeys.ShowCellToolTips = false;
            gridHotkeys.Size = new System.Drawing.Size(706, 158);
            gridHotkeys.StandardTab = true;
            gridHotkeys.TabIndex = 12;
            gridHotkeys.CellClick += gridHotkeys_CellClick;
            gridHotkeys.CellMouseEnter += gridHotkeys_CellMouseEnter;
            gridHotkeys.CellMouseLeave += gridHotkeys_CellMouseLeave;
            // 
            // colHk
            // 
            colHk.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colHk.HeaderText = "";
            colHk.MinimumWidth = 8;
            colHk.Name = "colHk";
            colHk.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colSet
            // 
            colSet.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colSet.HeaderText = "";
            colSet.MinimumWidth = 8;
            colSet.Name = "colSet";
            colSet.SortMode = DataGridViewColumnSortMode.NotSortable;
            colSet.Width = 8;
            // 
            // colDis
            // 
            colDis.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colDis.HeaderText = "";
            colDis.MinimumWidth = 8;
            colDis.Name = "colDis";
            colDis.SortMode = DataGridViewColumnSortMode.NotSortable;
            colDis.Width = 8;
            // 
            // btnIcon
            // 
            btnIcon.Anchor = AnchorStyles.Right;
            btnIcon.AutoSize = true;
            btnIcon.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnIcon.FlatStyle = FlatStyle.Flat;
            btnIcon.Location = new System.Drawing.Point(579, 5);
            btnIcon.Name = "btnIcon";
            btnIcon.Size = new System.Drawing.Size(133, 32);
            btnIcon.TabIndex = 13;
            btnIcon.Text = "Notification icon";
            btnIcon.UseVisualStyleBackColor = false;
            // 
            // labHotkey
            // 
            labHotkey.AutoSize = true;
            labHotkey.Location = new System.Drawing.Point(6, 2);
            labHotkey.Name = "labHotkey";
            labHotkey.Padding = new Padding(5);
            labHotkey.Size = new System.Drawing.Size(77, 30);
            labHotkey.TabIndex = 8;
            labHotkey.Text = "Hotkeys";
            // 
            // panUse
            // 
            panUse.AutoSize = true;
            panUse.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panUse.Controls.Add(tableUse);
            panUse.Location = new System.Drawing.Point(300, 300);
            panUse.Name = "panUse";
            panUse.Padding = new Padding(1);
            panUse.Size = new System.Drawing.Size(248, 223);
            panUse.TabIndex = 3;
            // 
            // tableUse
            // 
            tableUse.AutoSize = true;
            tableUse.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableUse.BackColor = System.Drawing.Color.FromArgb(40, 40, 40);
            tableUse.ColumnCount = 3;
            tableUse.ColumnStyles.Add(new ColumnStyle());
            tableUse.ColumnStyles.Add(new ColumnStyle());
            tableUse.ColumnStyles.Add(new ColumnStyle());
            tableUse.Controls.Add(gridUse, 0, 0);
            tableUse.Controls.Add(btnDisableUse, 0, 1);
            tableUse.Controls.Add(btnSetUse, 2, 1);
            tableUse.Dock = DockStyle.Fill;
            tableUse.Location = new System.Drawing.Point(1, 1);
            tableUse.Name = "tableUse";
            tableUse.Padding = new Padding(10);
            tableUse.RowCount = 2;
            tableUse.RowStyles.Add(new RowStyle());
            tableUse.RowStyles.Add(new RowStyle());
            tableUse.Size = new System.Drawing.Size(246, 221);
            tableUse.TabIndex = 1;
            tableUse.Click += tableUse_Click;
            // 
            // gridUse
            // 
            gridUse.AllowUserToAddRows = false;
            gridUse.AllowUserToDeleteRows = false;
            gridUse.AllowUserToResizeColumns = false;
            gridUse.AllowUserToResizeRows = false;
            gridUse.Anchor = AnchorStyles.Right;
            gridUse.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            gridUse.BackgroundColor = System.Drawing.Color.FromArgb(32, 32, 32);
            gridUse.BorderStyle = BorderStyle.None;
            gridUse.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            gridUse.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            gridUse.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            gridUse.Columns.AddRange(new DataGridViewColumn[] { colDay, colMins });
            tableUse.SetColumnSpan(gridUse, 3);
            gridUse.EditMode = DataGridViewEditMode.EditOnEnter;
            gridUse.EnableHeadersVisualStyles = false;
            gridUse.Location = new System.Drawing.Point(13, 13);
            gridUse.Margin = new Padding(3, 3, 3, 10);
            gridUse.Name = "gridUse";
            gridUse.RowHeadersVisible = false;
            gridUse.RowHeadersWidth = 62;
            gridUse.RowTemplate.Height = 28;
            gridUse.ScrollBars = ScrollBars.None;
            gridUse.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridUse.ShowCellToolTips = false;
            gridUse.Size = new System.Drawing.Size(220, 150);
            gridUse.StandardTab = true;
            gridUse.TabIndex = 3;
            gridUse.CellBeginEdit += gridUse_CellBeginEdit;
            gridUse.CellEndEdit += gridUse_CellEndEdit;
            gridUse.ControlRemoved += gridUse_ControlRemoved;
            // 
            // colDay
            // 
            colDay.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colDay.HeaderText = "Day";
            colDay.MinimumWidth = 100;
            colDay.Name = "colDay";
            colDay.ReadOnly = true;
            colDay.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colMins
            // 
            colMins.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colMins.HeaderText = "After (minutes)";
            colMins.MinimumWidth = 100;
            colMins.Name = "colMins";
            colMins.SortMode = DataGridViewColumnSortMode.NotSortable;
            colMins.Width = 118;
            // 
            // btnDisableUse
            // 
            btnDisableUse.AutoSize = true;
            btnDisableUse.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnDisableUse.FlatStyle = FlatStyle.Flat;
            btnDisableUse.Location = new System.Drawing.Point(14, 176);
            btnDisableUse.Margin = new Padding(4, 3, 10, 3);
            btnDisableUse.Name = "btnDisableUse";
            btnDisableUse.Size = new System.Drawing.Size(74, 32);
            btnDisableUse.TabIndex = 6;
            btnDisableUse.Text = "Disable";
            btnDisableUse.UseVisualStyleBackColor = false;
            // 
            // btnSetUse
            // 
            btnSetUse.AutoSize = true;
            btnSetUse.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnSetUse.FlatStyle = FlatStyle.Flat;
            btnSetUse.Location = new System.Drawing.Point(133, 176);
            btnSetUse.Margin = new Padding(10, 3, 4, 3);
            btnSetUse.Name = "btnSetUse";
            btnSetUse.Size = new System.Drawing.Size(99, 32);
            btnSetUse.TabIndex = 5;
            btnSetUse.Text = "30 minutes";
            btnSetUse.UseVisualStyleBackColor = false;
            // 
            // btnUsers
            // 
            btnUsers.AutoSize = true;
            btnUsers.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnUsers.FlatStyle = FlatStyle.Flat;
            btnUsers.Location = new System.Drawing.Point(13, 13);
            btnUsers.Name = "btnUsers";
            btnUsers.Padding = new Padding(5);
            btnUsers.Size = new System.Drawing.Size(73, 42);
            btnUsers.TabIndex = 5;
            btnUsers.Text = "Users";
            // 
            // FormSet
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(48, 48, 48);
            ClientSize = new System.Drawing.Size(778, 544);
            Controls.Add(panUse);
            Controls.Add(tableOK);
            Controls.Add(tableMain);
            Controls.Add(tableTop);
            DoubleBuffered = true;
            ForeColor = System.Drawing.Color.White;
            KeyPreview = true;
            Margin = new Padding(4, 5, 4, 5);
            MinimumSize = new System.Drawing.Size(600, 180);
            Name = "FormSet";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "ScreenBlur";
            Deactivate += FormSet_Deactivate;
            FormClosing += FormSet_FormClosing;
            FormClosed += FormSet_FormClosed;
            Shown += FormSet_Shown;
            KeyDown += FormSet_KeyDown;
            ((System.ComponentModel.ISupportInitialize)gridHotkeys).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridUse).EndInit();
        }
        #endregion
    }
}
