/*
 * Carries out the actions that menus, hotkeys and timers ask for: blackout, monitor off, sleep,
 * quitting, opening settings and the quick menu. It also loads the front and background images,
 * detects a full-screen changing picture for idle locking, and closes or restarts File Explorer
 * while keeping a list of windows to close. The one-time feature switches (swipe unlock, temporary
 * passwords, disabling lock on use) are turned on by a per-user marker file plus an admin
 * password, and set PassDialogsShowing while they run. Session and power events from the system
 * are turned into log entries, timer starts and unlocks. Much of it writes shared static state
 * such as FileExplorerClosed, LockFile and the cached bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using PELRIMEX;
using PELRIMEX.IO;
using PELRIMEX.Graph;
using PELRIMEX.Threads;
using PELRIMEX.API;
using PELRIMEX.Interface;
using PELRIMEX.Translate;
using static PELRIMEX.API.Env;

namespace ScreenBlur
{
    internal static partial class Program
    {
        #region [ internal ] <-------------------------------------------------->

        /// <summary>
        /// Hides the blackout only when not locked; showing it first closes any dim form so the two
        /// never overlap.
        /// </summary>
        internal static void SwitchBlackout()
        {
            if (BlackForm.Visible)
            {
                if (!Lock.Locked)
                {
                    BlackForm.Hide();
                }
            }
            else
            {
                Form frm = Forms.Get(typeof(FormDim));
                if (frm != null)
                {
                    try { frm.Close(); } catch { }
                }
                BlackForm.Show();
            }
        }
        /// <summary>
        /// Does nothing unless lock-on-idle is set; an open FormOSD is asked to toggle, otherwise a
        /// new one is shown with the given seconds.
        /// </summary>
        internal static void SwitchLockOnIdle(double seconds)
        {
            if (Set.LockOnIdle)
            {
                Form frm = Forms.Get(typeof(FormOSD));
                if (frm != null)
                {
                    try { ((FormOSD)frm).SwitchLockOnIdle(); } catch { }
                }
                else
                {
                    new FormOSD(seconds).Show();
                }
            }
        }

        /// <summary>
        /// MonitorIsOn stays false until TimerMonitor sees fresh input and sets it back.
        /// </summary>
        internal static void TurnMonitorOff()
        {
            MonitorIsOn = false;
            Env.TurnMonitorOff();
            TimerMonitor.Enabled = true;
        }
        /// <summary>
        /// Digits below 7 close the menu before acting, so 1 to 4 and 0 close it and 9 leaves it
        /// open; 5 and 6 only close it. Escape closes it too.
        /// </summary>
        private static void MenuQuick_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsNumber(e.KeyChar))
            {
                int x = int.Parse(e.KeyChar.ToString());

                if (x < 7) MenuQuick.Close();

                switch(x)
                {
                    case 1: Lock.Show(LockReason.demand); break;
                    case 2: SwitchBlackout(); break;
                    case 3: TurnMonitorOff(); break;
                    case 4: SleepSystem(false); break;
                    case 9: ShowSettings(); break;
                    case 0: Quit(true); break;
                }
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                MenuQuick.Close();
            }
        }
        private static void btnLock_Click(object sender, EventArgs e)
        {
            Lock.Show(LockReason.demand);
        }
        private static void btnBlack_Click(object sender, EventArgs e)
        {
            SwitchBlackout();
        }
        private static void btnMonitor_Click(object sender, EventArgs e)
        {
            TurnMonitorOff();
        }
        private static void btnSleep_Click(object sender, EventArgs e)
        {
            SleepSystem(false);
        }
        private static void btnSet_Click(object sender, EventArgs e)
        {
            ShowSettings();
        }
        private static void btnQuit_Click(object sender, EventArgs e)
        {
            Quit(true);
        }
        private static void HK_Quick(object sender, EventArgs e)
        {
            if (!Lock.Locked)
            {
                OpenQuickMenu(false);
            }
        }
        /// <summary>
        /// Pausing idle lock is not offered while File Explorer is closed.
        /// </summary>
        private static void HK_Wait(object sender, EventArgs e)
        {
            if (!Lock.Locked && !FileExplorerClosed) SwitchLockOnIdle(1.3);
        }
        /// <summary>
        /// Toggles File Explorer; while the settings form is open it instead adds the foreground
        /// window to the close list.
        /// </summary>
        private static void HK_Exp(object sender, EventArgs e)
        {
            if (Lock.Locked) return;
            if (FileExplorerClosed)
            {
                // Restarting Explorer needs a user password; the lock file is then deleted so the
                // next login start does not lock.
                if (Set.Users.AskUserPass(Trans.Get("To start File Explorer, your password is required"),
                    Log.FileExplorerStarted))
                {
                    StartFileExplorer();
                    Files.Delete(LockFile);
                }
            }
            else
            {
                Form frm = Forms.Get(typeof(FormSet));
                if (frm != null)
                {
                    try
                    {
                        // Skips the settings form itself, and windows with an empty title are
                        // neither listed nor closed.
                        var handle = FormWork.ForeWindow;
                        if (frm.Handle != handle)
                        {
                            var id = Env.GetProcessIdFromWindowHandle(handle);
                            using (var p = Process.GetProcessById(id))
                            {
                                string title = FormWork.GetWindowTitle(handle);
                                if (title != Str.Empty)
                                {
                                    // Stores the process file name and title as a close entry,
                                    // then closes the window at once.
                                    Set.AddWindowToClose(Path.GetFileName(p.MainModule.FileName), title, true);
                                    FormWork.CloseWindow(handle);
                                }
                            }
                        }
                    }
                    catch (Exception ex) { UI.Say(ex.Message, true); }
                }
                else
                {
                    CloseFileExplorer();
                    // MinValue writes an empty lock file, which TimerOnStart_Tick reads as corrupt
                    // and treats as a restart lock on the next login.
                    WriteLockFile(DateTime.MinValue);
                }
            }
        }

        /// <summary>
        /// Adapts to a display change: the blur form refreshes through its update timer, and the
        /// blackout or dim form is resized to cover the whole virtual screen.
        /// </summary>
        private static void w_DisplaySettingsChanged()
        {
            try
            {
                if (Lock.Locked)
                {
                    try
                    {
                        Form frm = Forms.Get(typeof(FormBlur));
                        if (frm != null)
                        {
                            // Only the timer is enabled here; the blur form redraws on its own
                            // tick.
                            Timers.Enable(((FormBlur)frm)?.TimerUpdate);
                        }
                    }
                    catch { }
                }

                if (BlackForm.Visible)
                {
                    BlackForm.Bounds = SystemInformation.VirtualScreen;
                }
                else if (Set.DimOnIdleAfter > 0)
                {
                    Form frm = Forms.Get(typeof(FormDim));
                    if (frm != null)
                    {
                        ((FormDim)frm).Bounds = SystemInformation.VirtualScreen;
                    }
                }
            }
            catch (Exception ex) { UI.Say(ex, Err.Silent); }
        }
        /// <summary>
        /// On resume the time base is reset unless locked, the resume timer is started, and window
        /// closing starts again if Explorer is kept closed.
        /// </summary>
        private static void w_PowerModeChanged()
        {
            switch (Sett.SysEvents_PowerMode)
            {
                // Put computer to sleep.
                case Microsoft.Win32.PowerModes.Suspend: { Log.SystemSleep(); } break;

                // Wake computer from sleep.
                case Microsoft.Win32.PowerModes.Resume: { Log.SystemResumed();

                    if (!Lock.Locked)
                        Time.Init();

                    Timers.Enable(TimerOnResume);
                    if (FileExplorerClosed)
                        Timers.Enable(TimerCloseWindows);
                } break;
            }
        }
        /// <summary>
        /// Tracks the session lock used by TimerSleepOnIdle_Tick, and notices screens added or
        /// removed while the session was locked.
        /// </summary>
        private static void w_SessionSwitch()
        {
            switch (Sett.SysEvents_SessionSwitchReason)
            {
                case Microsoft.Win32.SessionSwitchReason.SessionLock:  { UserLocked = true;
                    ScreenCount = UI.ScreenCount; // detect change on unlock
                    Log.UserLocked(); } break;

                case Microsoft.Win32.SessionSwitchReason.SessionUnlock: { UserLocked = false; Log.UserUnlocked();
                    if (ScreenCount != UI.ScreenCount) // screens changed while computer was locked 
                    {
                        // The screen count saved at SessionLock is compared with the current one;
                        // a difference posts a display change to the display handler.
                        ScreenWork.PostDisplayChanged();
                    }
                } break;
            
                // A remote disconnect always tries to unlock, and logs only when Lock.Unlock
                // reports success.
                case Microsoft.Win32.SessionSwitchReason.RemoteDisconnect:
                    if (Lock.Unlock())
                        Log.ScreenUnlockedOnUserDisconnect();
                    break;
            }
        }
        private static void w_SessionEnding()
        {
            switch (Sett.SysEvents_SessionEndReason)
            {
                case Microsoft.Win32.SessionEndReasons.Logoff: Log.UserLogOff(); break;
                case Microsoft.Win32.SessionEndReasons.SystemShutdown: Log.SystemShutDown(); break;
            }
        }

        /// <summary>
        /// Logs whether the request came from idling, then passes shutDownOnFailure on to
        /// Env.Sleep; the default is true, while the idle and resume paths pass false.
        /// </summary>
        internal static void SleepSystem(bool onIdle = false, bool shutDownOnFailure = true)
        {
            if (onIdle) Log.SystemSleepRequestedOnIdle(); else Log.SystemSleepRequested();

            Env.Sleep(shutDownOnFailure);
        }

        /// <summary>
        /// Turns temporary passwords on once the per-user marker file exists and an admin password
        /// is given; licensed copies only.
        /// </summary>
        private static void SetTempPass()
        {
            // While set, ShowSettings refuses to open and Quit skips its password prompt.
            PassDialogsShowing = true;

            if (Sett.Licensed)
            {
                if (Files.Is(Sett.File("TemporaryPasswords.txt", ResType.PerUser, false)))
                {
                    if (!Set.TemporaryPasswords)
                    {
                        if (Set.Users.AskAdminPass(Trans.Get("To enable the Temporary User Passwords, your password is required")))
                        {
                            Set.TemporaryPasswords = true;
                            // The flag stays on only if Set.Write succeeds; a refused password
                            // deletes the marker so it is not asked again.
                            if ((Set.TemporaryPasswords = Set.Write(false)))
                            {
                                UI.Say(Trans.Get("Temporary User Passwords feature, is now enabled"));
                            }
                        }
                        else
                        {
                            Files.Delete(Sett.File("TemporaryPasswords.txt", ResType.PerUser, false));
                        }

                        // Runs after every enabling attempt, whether or not it succeeded, and
                        // clears both disable-at lists.
                        Set.Users.WriteUsersDisableAt(null);
                        Set.Users.WriteGuestsDisableAt(null);
                    }
                }
                else
                {
                    // A licensed copy without the marker file has the feature off.
                    Set.TemporaryPasswords = false;
                }
            }

            PassDialogsShowing = false;
        }
        /// <summary>
        /// Same marker-file pattern for swipe unlocking, but without a licence check; when enabled,
        /// the marker file also carries the swipe options.
        /// </summary>
        private static void SetUnlockOnSwipe()
        {
            PassDialogsShowing = true;

            if (Files.Is(Sett.File("UnlockOnSwipe.txt", ResType.PerUser, false)))
            {
                if (!Set.UnlockOnSwipe)
                {
                    if (Set.Users.AskAdminPass(Trans.Get("To enable the Unlock on swipe feature, your password is required")))
                    {
                        Set.UnlockOnSwipe = true;
                        if ((Set.UnlockOnSwipe = Set.Write(false)))
                        {
                            UI.Say(Trans.Get("Unlock on swipe feature is now enabled"));
                        }
                    }
                    else
                    {
                        Files.Delete(Sett.File("UnlockOnSwipe.txt", ResType.PerUser, false));
                    }
                }

                if (Set.UnlockOnSwipe)
                {
                    // read swipe line length
                    using (var sr = Try.StreamReader(Sett.File("UnlockOnSwipe.txt", ResType.PerUser, false)))
                    {
                        if (Data.HasData(sr))
                        {
                            if (int.TryParse(sr.ReadLine(), out int l))
                            {
                                if (l < 50) Set.UnlockOnSwipeLength = 50;
                                else if (l > 2000) Set.UnlockOnSwipeLength = 2000;
                                else Set.UnlockOnSwipeLength = l;
                            }
                            if (!sr.EndOfStream)
                            {
                                if (int.TryParse(sr.ReadLine(), out int t))
                                {
                                    if (t == 1 || t == 2 || t == 3) Set.UnlockOnSwipeType = (SwipeType)t;
                                    else Set.UnlockOnSwipeType = SwipeType.anywhere;
                                }
                            }
                            if (!sr.EndOfStream)
                            {
                                string[] edges = Str.Split(sr.ReadLine());
                                if (edges.Length == 4)
                                {
                                    if (int.TryParse(edges[0], out int top))
                                    {
                                        SetEdgeTreshold(ref Set.UnlockOnSwipeTopEdge, top);
                                    }
                                    if (int.TryParse(edges[1], out int bottom))
                                    {
                                        SetEdgeTreshold(ref Set.UnlockOnSwipeBottomEdge, bottom);
                                    }
                                    if (int.TryParse(edges[2], out int left))
                                    {
                                        SetEdgeTreshold(ref Set.UnlockOnSwipeLeftEdge, left);
                                    }
                                    if (int.TryParse(edges[3], out int right))
                                    {
                                        SetEdgeTreshold(ref Set.UnlockOnSwipeRightEdge, right);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                Set.UnlockOnSwipe = false;
            }

            PassDialogsShowing = false;
        }
        /// <summary>
        /// Clamps to 0..1000: -5 becomes 0, 1200 becomes 1000.
        /// </summary>
        internal static void SetEdgeTreshold(ref int edge, int value)
        {
            if (value < 0) edge = 0;
            else if (value > 1000) edge = 1000;
            else edge = value;
        }

        /// <summary>
        /// The reverse of the other switches: licensed copies always clear DisableLockOnUse, and
        /// only an unlicensed copy may disable lock on use through the marker and an admin
        /// password.
        /// </summary>
        private static void DisableLockOnUse()
        {
            PassDialogsShowing = true;

            if (Sett.Licensed)
            {
                Set.DisableLockOnUse = false;
            }
            else if (!Set.DisableLockOnUse && Files.Is(Sett.File("DisableLockOnUse.txt", ResType.PerUser, false)))
            {
                if (Set.Users.AskAdminPass(Trans.Get("To disable the Lock on use feature, your password is required")))
                {
                    Set.DisableLockOnUse = true;
                    if ((Set.DisableLockOnUse = Set.Write(false)))
                    {
                        UI.Say(Trans.Get("Lock on use feature is now disabled."));
                    }
                }
                else
                {
                    Files.Delete(Sett.File("DisableLockOnUse.txt", ResType.PerUser, false));
                }
            }

            PassDialogsShowing = false;
        }

        /// <returns>The file of the front image, as an image.</returns>
        internal static Bitmap GetFrontIm(bool update)
        {
            try
            {
                // Loads only when nothing is cached or update is asked and a front image is
                // selected; a missing or empty file keeps the cached image.
                if ((FrontIm == null || update) && Str.NotEmpty(Set.SelectedFrontIm))
                {
                    var f = FrontImPath + Set.SelectedFrontIm;
                    if (File.Exists(f) && new FileInfo(f).Length > 0)
                    {
                        using (Image orig = Image.FromFile(f))
                        {
                            FrontIm?.Dispose();
                            // Copying into a new Bitmap lets the using block release the file; the
                            // old bitmap is disposed only once the new file has loaded.
                            FrontIm = new Bitmap(orig); // detach from file
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure drops the cache and reports it, so the method returns null.
                FrontIm?.Dispose();
                FrontIm = null;
                UI.Say(ex, Err.Show);
            }

            return FrontIm;
        }

        /// <returns>The file of the background image, as an image.</returns>
        /// <remarks>Change <paramref name="update"/> to <see langword="true"/> if you
        /// call from settings while changing the selected background image.</remarks>
        internal static Bitmap GetBackIm(bool update, bool preview)
        {
            try
            {
                if (Str.NotEmpty(Set.SelectedBackIm))
                {
                    var f = BgImPath + Set.SelectedBackIm;
                    // Str.Equal reports the index of the name that matched: 0 for screen+blur, 1
                    // for _screen+blur.
                    var name = Paths.GetNameWithoutExt(Set.SelectedBackIm);

                    // the screen itself, blurred, is the background image
                    bool screenAsBackIm = Str.Equal(name, out int Id, "screen+blur", "_screen+blur");

                    // A fresh screenshot is taken on preview, or in screen mode when update is
                    // false; with update true the stored DeskIm is reused.
                    if ((!update && screenAsBackIm) || preview) // up-to-date backImage may differ
                    {
                        Im.Set(ref DeskIm, ScreenX.ScreenShot()); // Copy the screen for internal use
                    }

                    if (screenAsBackIm)
                    {
                        if (DeskIm != null)
                        {
                            var i = Im.Clone(DeskIm);
                               // The underscore form colorizes with FrontColor before blurring, as
                               // file backgrounds do. Blurring always uses BackImBlur.
                               if (Id == 1) i = Im.GaussianBlur(Im.Colorize(i, Set.FrontColor), Set.BackImBlur);
                            else if (Id == 0) i = Im.GaussianBlur(i, Set.BackImBlur);

                            // Screen mode rebuilds BackIm on every call from a copy, so DeskIm
                            // itself stays unblurred.
                            Im.Set(ref BackIm, i);
                        }
                    }
                    else if (BackIm == null || update)
                    {
                        if (File.Exists(f) && new FileInfo(f).Length > 0)
                        {
                            using (Image orig = Image.FromFile(f))
                            {
                                var back = Im.Clone(orig);
                                // "_Honeycomb 1" is colorized and not blurred; a name such as
                                // "_x+blur" would be both colorized and blurred.
                                if (name.StartsWith("_")) back = Im.Colorize(back, Set.FrontColor);
                                if (Str.EndsWith(name, "+blur", true)) back = Im.GaussianBlur(back, Set.BackImBlur);

                                Im.Set(ref BackIm, back);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure both cached images are dropped and the method returns null.
                DeskIm?.Dispose();
                DeskIm = null;
                BackIm?.Dispose();
                BackIm = null;
                UI.Say(ex, Err.Show);
            }

            return BackIm;
        }
        /// <summary>
        /// Reports a movie as running only when the foreground window's client area is within 2 px
        /// of its screen in both dimensions and the screen differs from the snapshot taken on the
        /// previous call; any error means false.
        /// </summary>
        private static bool MovieRuns()
        {
            try
            {
                if (FormWork.DesktopWindow != FormWork.ForeWindow)
                {
                    var handle = FormWork.ForeWindow;
                    if (handle != IntPtr.Zero)
                    {
                        var scr = Screen.FromHandle(handle);
                        var si = FormWork.ForeWindowClientSize;
                        if (si.Height > scr.Bounds.Height - 2)
                        {
                            if (si.Width > scr.Bounds.Width - 2)
                            {
                                if (ScreenWork.GetScreenShot(scr.Bounds, out Bitmap backim))
                                {
                                    // A changed screen replaces the stored snapshot, so detection
                                    // compares consecutive calls; a matching one is disposed and
                                    // false is returned.
                                    if (!ScreenWork.BitmapMatch(ScreenBmp, backim))
                                    {
                                        ScreenBmp?.Dispose();
                                        ScreenBmp = backim;
                                        return true;
                                    }
                                    backim.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return false;
        }
        /// <summary>
        /// Restores UseTime from the use file only when it was written on the current day of the
        /// year; the result tells whether the file had data.
        /// </summary>
        private static bool ReadUse()
        {
            using (var br = Try.BR(UseFile, out int err))
            {
                if (err == 0)
                {
                    if (Time.DayOfYear == br.ReadInt16())
                    {
                        UseTime = br.ReadByte();
                    }
                }

                return Try.FileHasData(err);
            }
        }
        /// <summary>
        /// Used on day change with true; Time.ResetWait restarts the five-minute steps.
        /// </summary>
        internal static void ResetWait(bool resetUseTime)
        {
            if (resetUseTime) UseTime = 0;
            Time.ResetWait();
        }
        /// <summary>
        /// Hotkeys 0 and 1 are Quick and Set, by the order given to HotkeyManager in
        /// RunFirstInstance.
        /// </summary>
        private static bool MainHotkeysNotRegistered
        {
            get => !HK.Hotkeys[0].Registered && !HK.Hotkeys[1].Registered;
        }
        /// <summary>
        /// True when a licensed copy counts use with the icon hidden and neither main hotkey
        /// registered, though keys are assigned; settings and quitting then ask for the admin
        /// password.
        /// </summary>
        private static bool ProtectLockOnUse
        {
            get => Sett.Licensed && Set.LockOnUse && Set.HideIcon
                && MainHotkeysNotRegistered && (HK.Hotkeys[0].GotKeys || HK.Hotkeys[1].GotKeys);
        }
        /// <summary>
        /// Asks for password verification if needed.
        /// </summary>
        internal static void ShowSettings()
        {
            // An already open settings form is only activated; locks, closed Explorer and running
            // password dialogs block opening.
            if (Lock.Locked || FileExplorerClosed || PassDialogsShowing
                || Forms.Activate(typeof(FormSet), out Form openSet) || openSet != null) return;

            if (Program.Set.ProtectSet || ProtectLockOnUse)
            {
                if (!Program.Set.Users.AskAdminPass(Trans.Get("To access the settings, your password is required")))
                {
                    return;
                }
            }
            
            try
            {
                // An Escape keypress is sent before the new form opens; failures are ignored.
                SendKeys.Send("{ESC}");
            }
            catch { }

            var frmSet = new FormSet();
            frmSet.Show();
            frmSet.BringToFront();
            frmSet.Activate();
        }
        /// <summary>
        /// An unlock time of MinValue writes an empty file, meaning no end time; otherwise the time
        /// is saved as the 8-byte ToBinary value that TimerOnStart_Tick reads back.
        /// </summary>
        internal static bool WriteLockFile(DateTime unlock)
        {
            try
            {
                if (unlock == DateTime.MinValue)
                {
                    using (File.Create(LockFile)) return true;
                }
                else using (var bw = Data.BW())
                {
                    return Try.Write(bw, () =>
                    { bw.Write(unlock.ToBinary()); }, LockFile);
                }
            }
            catch { return false; }
        }
        /// <summary>
        /// Explorer windows are always closed; other processes only when listed, with a
        /// process-only entry closing all their windows and a longer entry only windows with a
        /// listed title.
        /// </summary>
        private static void CloseWindow(IntPtr h)
        {
            try
            {
                using (var p = Process.GetProcessById(Env.GetProcessIdFromWindowHandle(h)))
                {
                    string path = p.MainModule.FileName;
                    if (path.EndsWith(ExplorerPath, Str.Case))
                    {
                        FormWork.CloseWindow(h);
                    }
                    else
                    {
                        int i = GetWindowListProcessIndex(Path.GetFileName(path));
                        if (i > -1)
                        {
                            // Count 1 means the entry holds just the process name; titles start at
                            // index 1.
                            if (Set.WindowsToClose[i].Count == 1 || ListContains(
                                Set.WindowsToClose[i], FormWork.GetWindowTitle(h), 1))
                            {
                                FormWork.CloseWindow(h);
                            }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Returns the index of the first entry whose process name (element 0) matches, or -1.
        /// </summary>
        internal static int GetWindowListProcessIndex(string processName)
        {
            foreach (List<string> i in Set.WindowsToClose)
            {
                if (i[0].Equals(processName, Str.Case))
                {
                    return Set.WindowsToClose.IndexOf(i);
                }
            }
            return -1;
        }
        internal static bool ListContains(List<string> list, string find, int startIndex)
        {
            for (int j = startIndex, c = list.Count; j < c; j++)
            {
                if (list[j].Equals(find, Str.Case)) return true;
            }

            return false;
        }
        /// <summary>
        /// Looks only at explorer processes whose path ends with ExplorerPath; processes whose
        /// module can't be read are skipped.
        /// </summary>
        private static bool IsExplorerOn()
        {
            try
            {
                var e = Process.GetProcessesByName("explorer");
                if (e.Length > 0)
                {
                    foreach (var p in e)
                    {
                        try
                        {
                            if (p.MainModule.FileName.EndsWith(ExplorerPath, Str.Case))
                            {
                                return true;
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }

            return false;
        }
        /// <summary>
        /// Close explorer only if an administrator password is known.
        /// </summary>
        internal static void CloseFileExplorer()
        {
            // Needs a known admin password, since restarting Explorer through HK_Exp asks for a
            // user password, and does nothing if it is already closed or not running.
            if (Set.Users.GotAdminPass && !FileExplorerClosed && IsExplorerOn())
            {
                Sett.StopUpdateMessage = Trans.Get("Turn on Windows File Explorer");

                try
                {
                    Env.CloseWindowsFileExplorer();
                }
                catch { }

                // TimerCloseWindows then keeps closing Explorer windows and listed windows until
                // StartFileExplorer stops it.
                Timers.Enable(TimerCloseWindows);
                FileExplorerClosed = true;
                Log.FileExplorerClosed();
            }
        }
        internal static void StartFileExplorer()
        {
            // Only acts when ScreenBlur closed Explorer, which Quit relies on to call it
            // unconditionally.
            if (FileExplorerClosed)
            {
                Timers.Disable(TimerCloseWindows);
                FileExplorerClosed = false;

                try
                {
                    var p = Process.GetProcessesByName("explorer");
                    if (p.Length > 0)
                    {
                        foreach (var ap in p)
                        {
                            try
                            {
                                if (ap.MainModule.FileName.EndsWith(ExplorerPath, Str.Case))
                                {
                                    // Any Explorer still running at that path is killed before a
                                    // new one starts, after a short pause.
                                    ap.Kill();
                                }
                            }
                            catch { }
                        }
                    }
                }
                catch { }

                Th.Wait(500);

                try
                {
                    Process.Start("explorer");
                }
                catch (Exception ex) { UI.Say(ex.Message, true); }

                Sett.StopUpdateMessage = Str.Empty;
            }
        }
        /// <summary>
        /// Callable also from Settings instance.
        /// </summary>
        internal static void UpTrayIcon()
        {
            // A licensed icon shows unless HideIcon is on with a main hotkey registered, so there
            // is always a way to reach the app; a custom icon file is used when present.
            if (Sett.Licensed && (UI.NIcon.Visible = !Set.HideIcon || MainHotkeysNotRegistered))
            {
                try
                {
                    if (File.Exists(IconFile))
                    {
                        UI.SetNIcon(Icon.ExtractAssociatedIcon(IconFile));
                        return;
                    }
                }
                catch { }
            }

            // A hidden licensed icon is left unset; an unlicensed one always gets the app icon.
            if (!Sett.Licensed || UI.NIcon.Visible) UI.SetNIcon(Sett.AppIcon); // SetNIcon would show a hidden icon
        }
        // The quick menu font made for a screen scaled unlike the primary one, disposed when the next is made.
        private static Font QuickMenuFont;
        /// <summary>
        /// Opens the quick menu next to the mouse when invoked from the icon, or at the bottom
        /// right of the primary screen from a hotkey.
        /// </summary>
        internal static void OpenQuickMenu(bool iconClicked)
        {
            // set focus on the menu invoker
            FormWork.SetForeWindow(MenuQuick.Handle);

            Point p;
            if (iconClicked)
            {
                p = Control.MousePosition;

                if (UI.ScreenCount > 1)
                {
                    float w = ScreenWork.GetScreenScalingFactor(p);
                    if (w == UI.PrimaryScreenScalingFactor)
                    {
                        MenuQuick.Font = Sett.Font;
                    }
                    else
                    {
                        Font made = QuickMenuFont;
                        // The font is scaled by the ratio of the scaling factors: 9 pt with
                        // primary 1.0 and a screen at 1.5 gives 13.5 pt. The previous font is
                        // disposed only after the menu has the new one.
                        MenuQuick.Font = QuickMenuFont = new Font(Sett.Font.FontFamily, Sett.Font.SizeInPoints
                            / UI.PrimaryScreenScalingFactor * w, Sett.Font.Style);
                        made?.Dispose();
                    }
                }

                // The menu opens above and to the left of the cursor.
                MenuQuick.Show(p.X - MenuQuick.Width, p.Y - MenuQuick.Height);
            }
            else
            {
                var s = Screen.PrimaryScreen.Bounds;
                MenuQuick.Font = Sett.Font;
                MenuQuick.Show(s.Right - N.AddSplit(MenuQuick.Width),
                               s.Bottom - N.AddSplit(MenuQuick.Height));
            }
        }
        /// <summary>
        /// Quits, asking for the admin password only when asked and needed; while the login start
        /// is pending or a password dialog is showing, no password is asked.
        /// </summary>
        internal static void Quit(bool askPass)
        {
            bool startPending = TimerOnLogin.Enabled;
            if (startPending || PassDialogsShowing || !askPass ||
                    (!(Set.AskPassToQuit || ProtectLockOnUse) ||
                        Set.Users.AskAdminPass(Trans.Get("To quit ScreenBlur, your password is required"))))
            {
                var t = typeof(FormBlur);
                int OpenFormsCount = 0;
                // Closes open forms one by one, at most 100 times; blur forms use CloseNow, and
                // DoEvents lets each close finish before the next one.
                while (Application.OpenForms.Count > 0 && OpenFormsCount++ < 100)
                {
                    var frm = Application.OpenForms[0];
                    if (frm.GetType() == t) ((FormBlur)frm)?.CloseNow();
                    else frm.Close();
                    Application.DoEvents();
                }

                Log.ApplicationExit();
                // Quitting before the delayed login start leaves NoAutoLockFile so the next start
                // skips auto-locking, and removes the lock file.
                if (startPending)
                {
                    Files.Create(NoAutoLockFile, Err.Silent);
                    Files.Delete(LockFile, Err.Silent);
                }
                StartFileExplorer();
                Set.Dispose();
                Application.Exit();
            }
        }
        #endregion
    }
}
