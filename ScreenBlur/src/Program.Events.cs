/*
 * Reacts to timer ticks, file-watcher messages, tray icon clicks and hotkeys for the single
 * running instance, turning them into locks, sleeps, dimming and settings reloads. The idle, use
 * and resume timers created in RunFirstInstance call the tick handlers here, and those handlers
 * read the shared Set, Lock and IdleTime state and the UseTime count. Messages from later launches
 * arrive through w_FileWritten, which acts differently depending on whether the screen is locked
 * and whether the copy is licensed. Settings reloads always close an open settings form first
 * through CloseSettingsWithoutSaving and reopen it afterwards.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using PELRIMEX;
using PELRIMEX.IO;
using PELRIMEX.API;
using PELRIMEX.Threads;
using PELRIMEX.Translate;
using PELRIMEX.Interface;
using PELRIMEX.Graph;
using static PELRIMEX.API.Env;
using B = System.Byte;

namespace ScreenBlur
{
    internal static partial class Program
    {
        #region [ private ] <--------------------------------------------------->

        /// <summary>
        /// Puts the computer to sleep only when sleep-on-idle is set, idle time exceeds
        /// ushort.MaxValue (65535 ms, about 65 seconds, since IdleTime is compared in milliseconds
        /// elsewhere) and the screen is locked, either by ScreenBlur or by the session lock that
        /// w_SessionSwitch records in UserLocked. The false argument is passed on to Env.Sleep as
        /// shutDownOnFailure.
        /// </summary>
        private static void TimerSleepOnIdle_Tick(object sender, EventArgs e)
        {
            if (Set.SleepOnIdle && IdleTime > ushort.MaxValue)
            {
                if (Lock.Locked || UserLocked)
                {
                    SleepSystem(true, false);
                }
            }
        }
        /// <summary>
        /// Does nothing while locked; otherwise it checks the idle limits in this order: closing
        /// protected settings, locking, re-enabling a paused idle lock, dimming, then temporary
        /// password expiry.
        /// </summary>
        private static void TimerLockOnIdle_Tick(object sender, EventArgs e)
        {
            if (Lock.Locked) return;

            int idle = IdleTime;

            // After the same 65535 ms idle limit, an open protected settings form is closed, so
            // reaching it again goes through ShowSettings and its password prompt.
            if (idle > ushort.MaxValue && Set.ProtectSet)
            {
                Forms.Close(typeof(FormSet));
            }

            if (Set.LockOnIdle || Set.DimOnIdleAfter > 0)
            {
                // When idle locking has been paused (LockOnIdleEnabled false), it is not used for
                // locking; once LockOnIdleEnableWhen has passed it is switched back through
                // SwitchLockOnIdle(2), but not while MovieRuns reports a full-screen changing
                // picture, unless LockOnMovie is set.
                if (LockOnIdleEnabled)
                {
                    // LockOnIdleAfter is in minutes: a value of 5 gives 5 * 60 * 1000 = 300000 ms
                    // of idle time before the lock.
                    if (Set.LockOnIdle && idle > Set.LockOnIdleAfter * 60 * 1000 && (Set.LockOnMovie || !MovieRuns()))
                    {
                        Lock.Show(LockReason.idle);
                    }
                }
                else if (Time.Now > LockOnIdleEnableWhen)
                {
                    if (Set.LockOnMovie || !MovieRuns())
                    {
                        SwitchLockOnIdle(2);
                    }
                }

                // DimOnIdleAfter is in seconds, so 30 means 30000 ms idle; no dim form is opened
                // over a visible blackout, which SwitchBlackout also closes the dim form for.
                if (Set.DimOnIdleAfter > 0 && idle > Set.DimOnIdleAfter * 1000 && !BlackForm.Visible)
                {
                    Forms.Open(typeof(FormDim), false);
                }
            }

            // Runs on every tick that is not locked, even when neither idle lock nor dimming is
            // configured.
            if (Set.TemporaryPasswords) Set.Users.CheckDisableAt();
        }
        /// <summary>
        /// Counts daily computer use in five-minute steps and locks once the budget for the current
        /// weekday is used up.
        /// </summary>
        private static void TimerLockOnUse_Tick(object sender, EventArgs e)
        {
            if (Set.LockOnUse && !Lock.Locked)
            {
                // The first tick of a new day zeroes UseTime and restarts the wait, and counts
                // nothing itself.
                if (Time.DayChanged)
                {
                    ResetWait(true);
                }
                else if (Set.OnUse[Time.DayOfWeek] > 0 && Time.Wait(FiveMinutes))
                {
                    // Each step that Time.Wait grants adds one to UseTime; OnUse holds the allowed
                    // steps per weekday. With OnUse 12, the twelfth step fails 12 < 12 and locks.
                    // Otherwise day-of-year and count are saved so ReadUse can restore them after
                    // a restart on the same day.
                    if (++UseTime < Set.OnUse[Time.DayOfWeek])
                    {
                        using (var bw = Data.BW())
                        {
                            Try.WriteLocked(bw, (() =>
                            {
                                // The layout is a 16-bit day of year followed by one byte of
                                // count; ReadUse reads it back in the same order.
                                bw.Write((short)Time.DayOfYear);
                                bw.Write((B)UseTime);
                            }), UseFile);
                        }
                    }
                    else
                    {
                        // With the budget spent the saved count is removed, and the lock is
                        // delayed by the time left until the next midnight: at 21:30 that is 2 h
                        // 30 min.
                        Try.UnlockAndDeleteFile(UseFile);

                        DateTime n = DateTime.Now;
                        Lock.ShowDelayed(LockReason.use, n.Date.AddDays(1) - n);
                    }
                }
            }
        }
        /// <summary>
        /// Ticks only while File Explorer is kept closed; the shell window is never passed to
        /// CloseWindow, which decides by process and title whether to close the foreground window.
        /// </summary>
        private static void TimerCloseWindows_Tick(object sender, EventArgs e)
        {
            IntPtr fw = FormWork.ForeWindow;
            if (fw != FormWork.GetShellWindow())
            {
                CloseWindow(fw);
            }
        }

        /// <summary>
        /// Runs after a resume from sleep, enabled by w_PowerModeChanged.
        /// </summary>
        private static void TimerOnResume_Tick()
        {
            // SleepSystem 1 picks the short delay, any other positive value the long one;
            // TimerSleepOnResume_Tick uses the matching idle limit.
            if (Set.SleepOnResume > 0)
                Timers.Enable(TimerSleepOnResume, Set.SleepOnResume == 1 ? 70 : 910);

            // TimerStartOnResume re-enables the use, idle-lock and idle-sleep timers after its own
            // delay.
            Timers.Enable(TimerStartOnResume);

            if (Set.LockOnResume)
            {
                // LockOnResume yields to LockOnUse: with use counting on, no resume lock is shown.
                if (!Set.LockOnUse)
                    Lock.Show(LockReason.resume);
            }
            else if (Set.UnlockOnResume)
            {
                // Unlocking on resume is only reached when LockOnResume is off.
                Lock.Unlock();
            }
        }
        /// <summary>
        /// Shared by startup (UpdateTrayIconAndStart) and resume, so the idle and use timers always
        /// start late.
        /// </summary>
        private static void TimerStartOnResume_Tick()
        {
            Timers.Enable(TimerLockOnUse, TimerLockOnIdle, TimerSleepOnIdle);
        }
        private static void TimerSleepOnResume_Tick()
        {
            if (Set.SleepOnResume > 0)
            {
                // SleepOnResume 1 uses ushort.MaxValue (65535 ms); other positive values use
                // 901234 ms, about fifteen minutes. Unlike TimerSleepOnIdle_Tick, no lock is
                // needed.
                int idleLimit = Set.SleepOnResume == 1 ? ushort.MaxValue : 901234;
                if (IdleTime > idleLimit)
                {
                    SleepSystem(true, false);
                }
            }
        }
        /// <summary>
        /// Polls after TurnMonitorOff until input within the last two seconds is seen, then records
        /// the monitor as on and stops itself.
        /// </summary>
        private static void TimerMonitor_Tick()
        {
            MonitorIsOn = IdleTime < 2000; // 2 seconds
            if (MonitorIsOn)
            {
                TimerMonitor.Enabled = false; // stop!
            }
        }

        /// <summary>
        /// Writes the default data files and bundled images, handed to Sett.Set as its write
        /// callback in RunFirstInstance.
        /// </summary>
        private static void Set_WriteFiles()
        {
            // First line is the process name, second a window title: the layout CloseWindow reads,
            // where entry 0 is the process and later entries are titles.
            Try.WriteTextCon("taskmgr.exe" + Str.NL + "Create New Task", CloseWindowsFile, SkipPathType.File);
            // The dots become line breaks, giving six lines from 15 to 120.
            Try.WriteTextCon("15.30.45.60.90.120".Replace(".", Str.NL), AutoUnlockFile, SkipPathType.File);
            Try.WriteTextCon("31", DaysToKeepLogsFile, SkipPathType.File);
            Try.WriteSettTextCon("5", "_BackgroundImageBlur.txt", SkipPathType.SettFile);

            Try.CreateSettFileCon("_AllowMediaKeys.txt", SkipPathType.SettFile);
            Try.CreateSettFileCon("_DimOnIdle.txt", SkipPathType.SettFile);
            Try.CreateSettFileCon("_SwapPageKeysForArrowKeys.txt", SkipPathType.SettFile);

            Try.WriteDataCon(Properties.Resources.LockSound, LockSoundFile, SkipPathType.File);
            Try.WriteDataCon(Properties.Resources.UnlockSound, UnlockSoundFile, SkipPathType.File);

            // The same __none resource serves as the solid-colour front image and the no-image
            // background.
            Try.WriteDataCon(Properties.Resources.__none, FrontImPath + "__solid color.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._AccessDenied, FrontImPath + "Access Denied.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._BeeNice, FrontImPath + "Bee Nice.png", SkipPathType.None);

            // Background names steer GetBackIm: a leading underscore colorizes with the front
            // colour, a "+blur" ending blurs, and the two screen+blur names use a screenshot
            // instead of the file.
            Try.WriteDataCon(Properties.Resources.__none, BgImPath + "__no image.png", SkipPathType.None);

            Try.WriteDataCon(Properties.Resources.screen_blur, BgImPath + "screen+blur.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._screen_blur, BgImPath + "_screen+blur.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Crystallized_1, BgImPath + "_Crystallized 1.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Crystallized_HD, BgImPath + "_Crystallized HD.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Crystallized_UHD, BgImPath + "_Crystallized UHD.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Honeycomb_1, BgImPath + "_Honeycomb 1.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Honeycomb_2, BgImPath + "_Honeycomb 2.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Honeycomb_3, BgImPath + "_Honeycomb 3.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Honeycomb_4, BgImPath + "_Honeycomb 4.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Honeycomb_5, BgImPath + "_Honeycomb 5.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Material_1, BgImPath + "_Material 1.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Material_HD, BgImPath + "_Material HD.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Material_UHD, BgImPath + "_Material UHD.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Rugged_1, BgImPath + "_Rugged 1.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Rugged_HD, BgImPath + "_Rugged HD.png", SkipPathType.None);
            Try.WriteDataCon(Properties.Resources._Rugged_UHD, BgImPath + "_Rugged UHD.png", SkipPathType.None);
        }
        /// <summary>
        /// Handles messages from other launches and shared-file changes seen by the watcher; the
        /// locked and unlocked branches return early once a message is handled, so it does not
        /// reach the sync checks below.
        /// </summary>
        private static void w_FileWritten(object sender, FileSystemEventArgs e)
        {
            // While locked, only a licensed copy accepts Lock, Switch or Unlock messages.
            if (Lock.Locked)
            {
                if (Sett.Licensed)
                {
                    // A Lock message with text while already locked only swaps the front image on
                    // the open blur form.
                    if (IPC.Is(e, "Lock", out string l, false, Err.Silent))
                    {
                        if (Str.NotEmpty(l) && Forms.IsOpen(typeof(FormBlur), out Form f))
                        {
                            ((FormBlur)f).SetFrontIm(l);
                        }
                        return;
                    }
                    // While locked, Switch and Unlock both unlock; the text l is logged only if
                    // Lock.Unlock reports success.
                    if (IPC.Are(e, out l, Err.Silent, "Switch", "Unlock"))
                    {
                        if (Lock.Unlock())
                            Log.ScreenUnlocked(l);
                        return;
                    }
                }
            }
            else
            {
                // While unlocked, Lock and Switch both lock, with errors shown rather than silent;
                // text is stored as a {"Lock", path} argument pair so the GotLockArgs and
                // GotLockIm checks see it.
                if (Sett.Licensed && IPC.Are(e, out string l, Err.Show, "Lock", "Switch"))
                {
                    if (Str.NotEmpty(l)) Args = new string[] { "Lock", l };

                    Lock.ShowDelayed(LockReason.demand);
                    return;
                }

                // A Start message opens settings once through Timers.JustRunOnce.
                if (IPC.Is(e, "Start", false))
                {
                    Timers.JustRunOnce(ShowSettings);
                    return;
                }
            }

            // Quit over IPC works only in an unlicensed copy, and passes false so no password is
            // asked.
            if (!Sett.Licensed && IPC.Is(e, "Quit", false))
            {
                Quit(false);
            }

            // With shared data synced, user and guest lists reload on their own changes.
            if (Sett.SyncSharedData)
            {
                if (IPC.Is(e, "\\Users", false))
                {
                    Set.Users.Read();
                }
                else if (IPC.Is(e, "\\Guests", false))
                {
                    Set.Users.ReadGuests();
                }
                else if (!Sett.PerUserSettings)
                {
                    // The settings file is named after AppID and is only followed when settings
                    // are not per user.
                    if (IPC.Is(e, Str.DS + Sett.AppID, false))
                    {
                        // CloseSettingsWithoutSaving always returns true; found tells whether
                        // settings were open, and they are reopened after the reload so the form
                        // shows the new values.
                        if (CloseSettingsWithoutSaving(out bool found))
                        {
                            Set.Read();
                            if (found)
                            {
                                Forms.Show(typeof(FormSet), true, true);
                            }
                        }
                        return;
                    }
                    if (IPC.Is(e, "\\Hotkeys", false))
                    {
                        if (CloseSettingsWithoutSaving(out bool found))
                        {
                            HK.Read(Err.Show);
                            if (found)
                            {
                                Forms.Show(typeof(FormSet), true, true);
                            }
                        }
                        return;
                    }
                }
            }

            // Per-user expiry times for temporary passwords are reloaded from the path p that
            // IPC.Any returns.
            if (Set.TemporaryPasswords)
            {
                if (IPC.Any(e, "Users", out string p))
                {
                    Set.Users.ReadUserDisableAt(p);
                }
                else if (IPC.Any(e, "Guests", out p))
                {
                    Set.Users.ReadGuestDisableAt(p);
                }
            }
        }
        /// <summary>
        /// Reloads users, guests and, when settings are not per user, settings and hotkeys, closing
        /// and reopening settings around the reload.
        /// </summary>
        private static void w_FileChanged()
        {
            if (CloseSettingsWithoutSaving(out bool found))
            {
                Set.Users.Read();
                Set.Users.ReadGuests();

                if (!Sett.PerUserSettings)
                {
                    Set.Read();
                    HK.Read(Err.Show);
                }

                if (found)
                {
                    Forms.Show(typeof(FormSet), true, true);
                }
            }
        }
        /// <summary>
        /// CanSaveSettings is false while the form closes so closing does not save over the files
        /// being reloaded; the assignment always yields true.
        /// </summary>
        private static bool CloseSettingsWithoutSaving(out bool found)
        {
            CanSaveSettings = false;
            found = Forms.Close(typeof(FormSet));
            return CanSaveSettings = true;
        }
        /// <summary>
        /// The digit prefixes match the keys MenuQuick_KeyPress accepts; MenuX.InitSlim receives
        /// this as the menu's language callback.
        /// </summary>
        private static void ApplyLanguage()
        {
            btnLock.Text = "1   " + Trans.Get("Lock screen");
            btnBlack.Text = "2   " + Trans.Get("Desktop blackout");
            btnMonitor.Text = "3   " + Trans.Get("Turn off monitor");
            btnSleep.Text = "4   " + Trans.Get("Put computer to sleep");
            btnSet.Text = "9   " + Trans.Get("Settings");
            btnQuit.Text = "0   " + Trans.Get("Quit");
        }
        /// <summary>
        /// Left clicks follow IconLeftClick; right clicks always open the quick menu.
        /// </summary>
        private static void NIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                switch (Set.IconLeftClick)
                {
                    case QuickAction.doNothing: break;
                    case QuickAction.openQuickMenu: OpenQuickMenu(true); break;
                    case QuickAction.lockScreen: Lock.ShowDelayed(LockReason.demand); break;
                    case QuickAction.desktopBlackout: SwitchBlackout(); break;
                    case QuickAction.monitorOff: Env.TurnMonitorOff(BlackForm.Handle); break;
                    case QuickAction.sleepMode: SleepSystem(false); break;
                    // 1.5 is the seconds value for a new FormOSD when none is open.
                    case QuickAction.disableLockWhenIdle: SwitchLockOnIdle(1.5); break;
                    case QuickAction.openSettings: ShowSettings(); break;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                OpenQuickMenu(true);
            }
        }
        /// <summary>
        /// Decides what the Page Up and Page Down hotkeys send: with Ctrl or a Win key held the
        /// page key goes through, otherwise the matching arrow key.
        /// </summary>
        private static bool SwapPageKeysMod() => Keyboard.ControlKeysPressed || Keyboard.IsPressed(VKeys.Win_Left) || Keyboard.IsPressed(VKeys.Win_Right);
        /// <summary>
        /// Page Up becomes Left unless a modifier is held.
        /// </summary>
        private static void HkPrev_HotkeyPressed(object sender, EventArgs e)
        {
            Forms.SendKey(SwapPageKeysMod() ? "PGUP" : "LEFT");
        }
        private static void HkNext_HotkeyPressed(object sender, EventArgs e)
        {
            Forms.SendKey(SwapPageKeysMod() ? "PGDN" : "RIGHT");
        }
        #endregion
    }
}
