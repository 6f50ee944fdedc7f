/*
 * Starts ScreenBlur and holds the state its parts share: file paths, timers, hotkeys, the quick
 * menu, cached images and flags. Main hands Sett.Run callbacks: the first instance runs
 * RunFirstInstance, while a later launch forwards its arguments with SendArgsToRunningInstance,
 * which w_FileWritten receives. RunFirstInstance reads settings, builds the timers, menu and
 * hotkeys, then starts either now or after a login delay through UpdateTrayIconAndStart.
 * TimerOnStart_Tick then makes the first lock decision, runs the one-time feature prompts and
 * enables the settings button.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using static PELRIMEX.API.Env;
using PELRIMEX;
using PELRIMEX.IO;
using PELRIMEX.Interface;
using PELRIMEX.API;
using PELRIMEX.Graph;
using PELRIMEX.Threads;
using PELRIMEX.Translate;

namespace ScreenBlur
{
    internal static partial class Program
    {
        #region [ fields ] <---------------------------------------------------->

        #region [ internal ] <-------------------------------------------------->

        #region [ paths & files ]

        internal static string LogsPath, FrontImPath, BgImPath, SoundsPath; // dir
        internal static string UsersPath, GuestsPath; // dir
        internal static string SettingsFile;
        internal static string UsersFile, GuestsFile;
        internal static string CloseWindowsFile, DaysToKeepLogsFile;
        internal static string BackImBlurFile;
        /// <summary>
        /// UseFile holds today's day of year and the count of five-minute use steps.
        /// </summary>
        internal static string DisableNewUsersFile, DisableNewGuestsFile, UseFile;
        internal static string AutoUnlockFile, IconFile;
        internal static string DimOnIdleFile;
        internal static string LockSoundFile, UnlockSoundFile;
        /// <summary>
        /// An empty lock file means a lock with no end time; otherwise it holds an 8-byte end time.
        /// </summary>
        internal static string LockFile;
        /// <summary>
        /// Written by Quit before a pending login start, consumed and deleted by TimerOnStart_Tick.
        /// </summary>
        internal static string NoAutoLockFile;

        #endregion

        #region [ hotkeys ]

        /// <summary>
        /// Hotkey order is Quick, Set, Lock, Black, Monitor, Sleep, Wait, Exp; indexes 0 and 1
        /// decide tray icon visibility.
        /// </summary>
        internal static HotkeyManager HK;

        #endregion

        #region [ timers ]

        internal static Timer TimerLockOnIdle, TimerLockOnUse;
        internal static Timer TimerSleepOnIdle;
        internal static Timer TimerOnResume, TimerStartOnResume, TimerSleepOnResume, TimerOnStart;
        internal static Timer TimerOnLogin, TimerCloseWindows, TimerMonitor;

        #endregion

        #region [ menu ]

        internal static MenuX MenuQuick;

        #endregion

        #region [ misc ]

        internal static bool WindowsToCloseChanged = false;
        internal static bool AutoSizeFormSet = true;
        /// <summary>
        /// True while a feature prompt runs; ShowSettings refuses to open and Quit skips its
        /// password meanwhile.
        /// </summary>
        internal static bool PassDialogsShowing = false;
        /// <summary>
        /// Cleared only during CloseSettingsWithoutSaving.
        /// </summary>
        internal static bool CanSaveSettings = true;
        internal static bool MonitorIsOn = true;

        /// <summary>
        /// Compared with Time.Now by TimerLockOnIdle_Tick to switch a paused idle lock back on.
        /// </summary>
        internal static DateTime LockOnIdleEnableWhen;

        #endregion

        #endregion

        #region [ private ] <--------------------------------------------------->

        #region [ data ] <----------------------------------------------------->

        internal static Settings Set = new Settings();
        internal static Locker Lock = new Locker();
        internal static Logger Log = new Logger();

        #endregion

        #region [ images ] <--------------------------------------------------->

        /// <summary>
        /// Cached bitmaps owned here: each is disposed before being replaced or cleared.
        /// </summary>
        internal static Bitmap FrontIm = null, BackIm = null, DeskIm = null;

        #endregion

        #region [ menu items ] <----------------------------------------------->

        private static ToolStripMenuItem btnLock, btnBlack, btnMonitor, btnSleep, btnSet, btnQuit;

        #endregion

        #region [ booleans ] <------------------------------------------------->

        internal static bool DimmedOnDemand = false;

        /// <summary>
        /// True from CloseFileExplorer until StartFileExplorer; blocks settings and pausing idle
        /// lock.
        /// </summary>
        internal static bool FileExplorerClosed = false;
        internal static bool LockOnIdleEnabled = true;
        internal static bool UserLocked = false;
        internal static bool GotSettings = false;
        internal static bool GotLockFile = false;
        internal static bool SwapPageKeys = false;

        #endregion

        #region [ misc ] <----------------------------------------------------->

        internal static readonly int MaxPassLen = 100;
        private static readonly string ExplorerPath = Str.VS + Str.DS + "Windows" + Str.DS + "explorer.exe";
        private static readonly TimeSpan FiveMinutes = TimeSpan.FromMinutes(5.0);

        /// <summary>
        /// Last full-screen snapshot MovieRuns compares against.
        /// </summary>
        private static Bitmap ScreenBmp;
        private static FormBlack BlackForm;

        /// <summary>
        /// Five-minute use steps counted today, saved as one byte.
        /// </summary>
        private static int UseTime = 0;
        /// <summary>
        /// Screen count saved at session lock and compared at unlock.
        /// </summary>
        private static int ScreenCount = 1;
        /// <summary>
        /// Set from Sett.StartedOnLogin and cleared on the first TimerOnStart_Tick that does not
        /// find NoAutoLockFile.
        /// </summary>
        private static bool OnLogin = false;

        #endregion

        #endregion

        #region [ public ] <--------------------------------------------------->

        #region [ colors ] <--------------------------------------------------->

        internal static Color DarkestColor = Color.FromArgb(32, 32, 32);
        internal static Color TextRed = Color.FromArgb(255, 70, 70);
        internal static Color LightDarkColor = Color.FromArgb(64, 64, 64);
        internal static Color DarkGreenColor = Color.FromArgb(40, 78, 78);

        #endregion

        #endregion

        #endregion
        
        #region [ Main ] <------------------------------------------------------>

        /// <summary>
        /// Launch arguments; w_FileWritten may replace them with a Lock pair received from another
        /// launch.
        /// </summary>
        internal static string[] Args;

        internal static bool GotArgs
        {
            get => Args != null && Args.Length > 0;
        }
        internal static bool GotLockArgs
        {
            get => GotArgs && (Args[0].Equals("Lock", Str.Case) || Args[0].Equals("LockOnce", Str.Case));
        }
        internal static bool GotLockIm
        {
            // Needs a second argument naming an existing .png file.
            get => GotLockArgs && Args.Length > 1 && Args[1].EndsWith(".png", Str.Case) && Files.Is(Args[1]);
        }
        internal static bool GotSwitchArgs
        {
            get => GotArgs && (Args[0].Equals("Switch", Str.Case) || Args[0].Equals("Unlock", Str.Case));
        }
        internal static bool GotQuitArg
        {
            get => GotArgs && Args[0].Equals("Quit", Str.Case);
        }

        /// <summary>
        /// Hands control to Sett.Run, which picks RunFirstInstance or SendArgsToRunningInstance and
        /// registers the update and licence callbacks.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Args = args;
            Sett.Run(Properties.Resources.ResourceManager, RunFirstInstance, SendArgsToRunningInstance, BeforeUpdate, OnLicenseExpired);
        }
        /// <summary>
        /// Wires system events, resolves per-user and global paths, reads data, builds timers, menu
        /// and hotkeys, then runs the message loop until Application.Exit.
        /// </summary>
        private static void RunFirstInstance()
        {
            Sett.SysEvents(w_PowerModeChanged, w_SessionEnding, w_SessionSwitch, w_DisplaySettingsChanged);

            OnLogin = Sett.StartedOnLogin;
            SettingsFile = Sett.File(Sett.AppID + ".dat", ResType.PerUser, false);
            UsersFile = Sett.File("Users.dat", ResType.Global, true);
            GuestsFile = Sett.File("Guests.dat", ResType.Global, true);
            CloseWindowsFile = Sett.File("CloseWindows.txt", ResType.Global, true);
            DaysToKeepLogsFile = Sett.File("DaysToKeepLogs.txt", ResType.Global, true);
            DisableNewUsersFile = Sett.File("DisableNewUsers.txt", ResType.Global, true);
            DisableNewGuestsFile = Sett.File("DisableNewGuests.txt", ResType.Global, true);
            BackImBlurFile = Sett.File("BackgroundImageBlur.txt", ResType.PerUser, false);

            LogsPath = Sett.DataDir("Logs", ResType.PerUser, true);
            FrontImPath = Sett.DataDir("Front Images", ResType.PerUser, false);
            BgImPath = Sett.DataDir("Background Images", ResType.PerUser, false);
            SoundsPath = Sett.DataDir("Sounds", ResType.PerUser, false);
            UsersPath = Sett.Dir("Users", ResType.Global, true);
            GuestsPath = Sett.Dir("Guests", ResType.Global, true);
            LockSoundFile = SoundsPath + "LockSound.wav";
            UnlockSoundFile = SoundsPath + "UnlockSound.wav";
            // Whether a lock file existed is captured at start, before anything can write or
            // delete it.
            GotLockFile = Files.Is(LockFile = Sett.File("Locked.dat", ResType.PerUser, false));
            NoAutoLockFile = Sett.File("NoAutoLock.txt", ResType.PerUser, false);
            UseFile = Sett.File("Use.dat", ResType.PerUser, false);
            AutoUnlockFile = Sett.File("AutoUnlock.txt", ResType.PerUser, false);
            IconFile = Sett.DataPath + "NotificationIcon.ico";
            DimOnIdleFile = Sett.File("DimOnIdle.txt", ResType.PerUser, false);

            SwapPageKeys = Files.Is(Sett.File("SwapPageKeysForArrowKeys.txt", ResType.PerUser, false));

            BlackForm = new FormBlack();
            Time.Init();

            GotSettings = Set.Read();
            Set.Users.Read();
            Set.Users.ReadGuests();
            Set.ReadDimOnIdle();
            Set.ReadWindowsToClose(false);
            Set.ReadBackImBlur();

            // Unlicensed copies never protect settings or quitting, and have their opacity set to
            // 84.
            if (!Sett.Licensed)
            {
                Set.ProtectSet = false;
                Set.AskPassToQuit = false;
                Set.Opacity = 84;
            }

            TimerOnLogin = Timers.New(5, UpdateTrayIconAndStart, true, true);
            TimerOnStart = Timers.New(TimerOnStart_Tick, true);
            TimerSleepOnIdle = Timers.New(12, TimerSleepOnIdle_Tick);
            TimerLockOnIdle = Timers.New(6, TimerLockOnIdle_Tick);
            TimerLockOnUse = Timers.New(15, TimerLockOnUse_Tick);
            TimerCloseWindows = Timers.New(1, TimerCloseWindows_Tick, false, true);
            TimerOnResume = Timers.New(0.5, TimerOnResume_Tick, true, true);
            TimerStartOnResume = Timers.New(50, TimerStartOnResume_Tick, true);
            TimerSleepOnResume = Timers.New(TimerSleepOnResume_Tick, true);
            TimerMonitor = Timers.New(2, TimerMonitor_Tick, false, true);

            // Registers Set_WriteFiles and the two watcher handlers, which from here on can reload
            // data.
            Sett.Set(Set_WriteFiles, w_FileWritten, w_FileChanged, true, Err.Show);

            btnLock = MenuX.NewItem(btnLock_Click);
            btnBlack = MenuX.NewItem(btnBlack_Click);
            btnMonitor = MenuX.NewItem(btnMonitor_Click);
            btnSleep = MenuX.NewItem(btnSleep_Click);
            // Settings stay disabled in the menu until TimerOnStart_Tick has run.
            btnSet = MenuX.NewItemDisabled(btnSet_Click);
            btnQuit = MenuX.NewItem(btnQuit_Click);

            MenuX.InitSlim(ref MenuQuick, null, ApplyLanguage, btnLock, btnBlack, btnMonitor, btnSleep, null, btnSet, null, btnQuit);
            MenuQuick.KeyPress += MenuQuick_KeyPress;

            Log.ApplicationStart();

            // Both images are loaded with update true so the first lock needs no file access.
            GetFrontIm(true);
            GetBackIm(true, false);

            HK = new HotkeyManager("Quick", "Set", "Lock", "Black",
                                   "Monitor", "Sleep", "Wait", "Exp");
            HK.CanRetriggerAfter(7, 2000);
            // Events follow the hotkey name order, so Set and the numbered actions share the menu
            // button handlers.
            HK.AddEvents(HK_Quick, btnSet_Click, btnLock_Click, btnBlack_Click,
                         btnMonitor_Click, btnSleep_Click, HK_Wait, HK_Exp);

            UI.NIcon.MouseClick += NIcon_MouseClick;

            // Delayed login start applies to non-store copies that are unlicensed or lack the
            // noDelay licence argument, and to store copies without settings protection.
            bool alreadyLicenced = !Sett.IsStoreApp && (!Sett.Licensed || !Sett.LicenseArgs.Contains("noDelay"));
            bool storeappWithoutSettPass = Sett.IsStoreApp && !Set.ProtectSet;
            if ((alreadyLicenced || storeappWithoutSettPass) && OnLogin &&
                (Set.LockOnLogin || GotLockFile))
            {
                // With a login lock pending, the icon stays empty until TimerOnLogin calls
                // UpdateTrayIconAndStart.
                UI.SetNIcon(null);
                Timers.Enable(TimerOnLogin);
            }
            else
            {
                UpdateTrayIconAndStart();
            }

            // fast prev/next page swaping for arrows
            if (SwapPageKeys)
            {
                var hkPrev = new Hotkey("", 100) { KeyCode = Keys.Prior };
                var hkNext = new Hotkey("", 100) { KeyCode = Keys.Next };

                hkPrev.HotkeyPressed += HkPrev_HotkeyPressed;
                hkNext.HotkeyPressed += HkNext_HotkeyPressed;

                // Both page keys must register; a failure is only reported, not retried.
                if (!hkPrev.Register() || !hkNext.Register())
                {
                    UI.Say(Trans.Get("Can't swap Page Up/Down keys for Arrow keys. Hotkeys are in use."), false, Err.Show);
                }
            }

            // No main form: the loop runs until Quit calls Application.Exit.
            Application.Run();
        }
        /// <summary>
        /// Turns launch arguments into one IPC message: Lock with an optional .png path, Switch or
        /// Unlock with optional text, Quit, or the app-runs notice for anything else. Switch or
        /// Unlock with more than two arguments sends nothing.
        /// </summary>
        private static void SendArgsToRunningInstance()
        {
            if (Args != null && Args.Length > 0)
            {
                if (Args[0].Equals("Lock", Str.Case) || Args[0].Equals("LockOnce", Str.Case))
                {
                    if (Args.Length > 1 && Args[1].EndsWith(".png", Str.Case) && Files.Is(Args[1]))
                    {
                        IPC.SendText("Lock", Args[1]);
                    }
                    else
                    {
                        IPC.Send("Lock");
                    }
                }
                else if (Args[0].Equals("Switch", Str.Case) || Args[0].Equals("Unlock", Str.Case))
                {
                    switch (Args.Length)
                    {
                        case 1:
                            IPC.Send(Args[0].Equals("Unlock", Str.Case) ?
                                "Unlock" : "Switch");
                            break;

                        case 2:
                            IPC.SendText(Args[0].Equals("Unlock", Str.Case) ?
                                "Unlock" : "Switch", Args[1]);
                            break;
                    }
                }
                else if (Args[0].Equals("Quit", Str.Case))
                {
                    IPC.Send("Quit");
                }
                else
                {
                    IPC.SendAppRuns();
                }
            }
            else
            {
                IPC.SendAppRuns();
            }
        }
        private static void BeforeUpdate()
        {
            Log.ApplicationExit();
            Set.Dispose();
        }
        private static void OnLicenseExpired()
        {
            Set.ProtectSet = false;
            UpTrayIcon();
        }
        /// <summary>
        /// Sets the icon and starts TimerOnStart and the delay that later enables the idle and use
        /// timers.
        /// </summary>
        private static void UpdateTrayIconAndStart()
        {
            UpTrayIcon();
            Timers.Enable(TimerOnStart, TimerStartOnResume);
        }
        /// <summary>
        /// Decides the first lock: NoAutoLockFile skips it once; on login a lock file, LockOnLogin
        /// or restored use time decide; otherwise lock arguments or restored use time.
        /// </summary>
        private static void TimerOnStart_Tick()
        {
            bool startedOnLogin = OnLogin;

            if (Files.Is(NoAutoLockFile))
            {
                Files.Delete(NoAutoLockFile);
            }
            else if (OnLogin)
            {
                OnLogin = false;

                if (GotLockFile)
                {
                    // An indefinite lock leaves the file empty, which reads as corrupted: no
                    // error is shown for it.
                    using (var br = Try.BR(LockFile, out int err, 0, Err.Silent))
                    {
                        if (err == 0)
                        {
                            // A readable end time locks for the remaining span, for example 40
                            // minutes if it lies 40 minutes ahead.
                            Lock.Show(LockReason.use, DateTime.FromBinary(br.ReadInt64()) - Time.Now);
                        }
                        else
                        {
                            Lock.Show(LockReason.restart);
                        }
                    }
                }
                else if (Set.LockOnLogin)
                {
                    Lock.Show(LockReason.login);
                }
                else
                {
                    ReadUse();
                }
            }
            else if (GotLockArgs)
            {
                // LockOnce is passed as the second argument of Lock.Show.
                Lock.Show(LockReason.demand, Str.Equal(Args[0], "LockOnce", true));
            }
            else
            {
                ReadUse();
            }

            SetUnlockOnSwipe();
            SetTempPass();
            DisableLockOnUse();
            btnSet.Enabled = true;

            // Settings open by themselves when they could not be read, or on a manual start
            // without arguments and without settings protection.
            if (!GotSettings || (!startedOnLogin && !GotArgs && !Set.ProtectSet))
            {
                ShowSettings();
            }
        }
        #endregion
    }
}
