/*
 * Static host for the app's startup, storage paths, settings files, licensing, self-update and
 * system-event wiring. Run must come first: it finishes a pending update when started with an
 * update argument, hooks system and crash events, takes the start lock, detects store mode,
 * resolves AppPath and reads AppSett.dat to choose the data folders, then invokes run or
 * alreadyRunning and finally OnExit. Set uses the paths and IsModule that Run assigns, so it must
 * be called after them, e.g. from the run delegate. Licensed reads the key file once and, for
 * limited screen counts, keeps a node file open with a heartbeat timer. CheckForUpdates downloads
 * on a worker thread and relaunches a temp copy of the exe, which applies the files listed in
 * update.txt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;

using PELRIMEX.API;
using PELRIMEX.Translate;
using PELRIMEX.IO;
using PELRIMEX.Threads;
using PELRIMEX.Interface;

namespace PELRIMEX
{
    public static class Sett
    {
    #region Variables

        //App settings
        public static Font Font = SystemFonts.MessageBoxFont;
        /// <summary>
        /// Language and theme names saved in UI.dat after the font fields; WriteSettings and
        /// ReadSettings keep that order.
        /// </summary>
        public static string Lang = Str.Empty;
        public static string Theme = Str.Empty;
        public static Icon AppIcon = SystemIcons.Application;
        /// <summary>
        /// These three mirror the flags stored in AppSett.dat; ReadAppSett assigns them only when
        /// that file reads successfully, and GetDataPath uses PerUserSettings and AppDataSettings
        /// to pick the data folder.
        /// </summary>
        public static bool SyncSharedData = false;
        public static bool PerUserSettings = false;
        public static bool AppDataSettings = false;

        //App properties
        public static bool SettDirWasMissing = true;
        /// <summary>
        /// Set by GetDP when a per-user data folder has just been copied from the shared one;
        /// DataDir, Dir and File then delete entries whose caller passes removeForNewUsers.
        /// </summary>
        public static bool IsNewUser = false;
        /// <summary>
        /// Each Set* flag means the matching _Runs* cache still has to be computed; the drive
        /// probes clear it only after success, so a failed probe is tried again on the next call.
        /// </summary>
        private static bool SetRunsWithAdminRights = true;
        private static bool SetRunsOnFixedDrive = true;
        private static bool SetRunsOnNTFS = true;
        private static bool _RunsWithAdminRights = false;
        private static bool _RunsOnFixedDrive = false;
        private static bool _RunsOnNTFS = false;
        /// <summary>
        /// User and machine joined by a dash; GetDataPath uses it in per-user folder names such as
        /// "Data (&lt;user&gt;-&lt;machine&gt;)".
        /// </summary>
        public static readonly string UserID = Env.User + "-" + Env.Machine;
        public static readonly string Product = Application.ProductName;
        public static readonly string SupportEmail = "support@vendor.example";
        /// <summary>
        /// GetCommandLineArgs puts the executable path at index 0, so real arguments start at index
        /// 1, which is GotArg's default.
        /// </summary>
        public static readonly string[] Args = Environment.GetCommandLineArgs();
        /// <summary>
        /// One watcher shared for IPC; Set points it at SettPathGlobal and attaches the caller's
        /// handler only when IPC can start.
        /// </summary>
        public static readonly FileSystemWatcher FsWatcher = new FileSystemWatcher();

        /// <summary>
        /// Defaults to the product name and is replaced by a non-empty appID in Run; it names the
        /// AppData and store data folders and supplies the license encryption key bytes.
        /// </summary>
        public static string AppID { get; private set; } = Application.ProductName;
        public static string AppPath { get; private set; } = Str.Empty;
        public static string DefaultAppPath { get; private set; } = Str.Empty;
        /// <summary>
        /// Empty unless AppSett.dat names a folder that exists; when set, it replaces
        /// DefaultAppPath as the root of the Data folders and GetRemoteDataPath.
        /// </summary>
        internal static string RemoteAppPath { get; private set; } = Str.Empty;
        public static string Exe { get; private set; } = Str.Empty;
        /// <summary>
        /// Nullable copy of Run's useThemes; ReadSettings loads UI.dat only when it is exactly
        /// true.
        /// </summary>
        public static bool? UseThemes { get; private set; } = false;

        //License properties
        public static string LicenseArgs = Str.Empty;
        /// <summary>
        /// License holder text read from the key file; CheckForUpdates puts the previous value back
        /// after reading a downloaded key.
        /// </summary>
        internal static string LicenseClient { get; private set; } = Str.Empty;
        public static bool LicenseExpired = false;
        /// <summary>
        /// User names the license is bound to; null means no user restriction. ReadLicense fills it
        /// and the private WriteLicense writes it back.
        /// </summary>
        private static string[] LicenseUserNames = null;
        /// <summary>
        /// True when the key names users but not the current one; UpLicense then accepts the
        /// license only if a matching drive token file already exists.
        /// </summary>
        private static bool LicenseUserMismatch = false;
        /// <summary>
        /// True until UpLicense first runs; from then on Licensed returns the cached _Licensed.
        /// </summary>
        private static bool SetLicensed = true;
        private static bool _Licensed = false;

        //Hidden license properties
        private static int LicenseClientID = 0;
        /// <summary>
        /// Compared with the number the update server returns for LicenseClientID; only a higher
        /// remote revision leads to downloading a new key.
        /// </summary>
        private static int LicenseRevision = 0;
        /// <summary>
        /// int.MaxValue means any number of screens and skips node counting; a lower value caps how
        /// many machine-user nodes may be active at once.
        /// </summary>
        private static int LicenseScreensCount = 0;
        /// <summary>
        /// Zero for a perpetual license; a positive value makes LicenseExpires true and feeds
        /// LicenseEnd and the expiry check.
        /// </summary>
        private static int LicenseDays = 0;
        private static DateTime LicenseStart = DateTime.MinValue;
        /// <summary>
        /// Held open for the process lifetime so that other instances fail to delete this node's
        /// marker file and count it as active.
        /// </summary>
        private static BinaryWriter ActiveStream = null;
        private static System.Windows.Forms.Timer UpInterfaceTimer = null;
        /// <summary>
        /// Created once a limited license passes its first node count; RevokeLicense disables it,
        /// which stops the heartbeat.
        /// </summary>
        private static System.Windows.Forms.Timer NodesTimer = null;

        //Update properties
        public static string StopUpdateMessage = Str.Empty;
        /// <summary>
        /// Polled by the update worker: PauseUpdate delays prompts while the user is active,
        /// StopUpdate or a non-empty StopUpdateMessage ends the update at the next check.
        /// </summary>
        public static bool PauseUpdate = false;
        public static bool StopUpdate = false;
        internal static bool ShowAppChanges = false;
        public static bool AppUpdating = false;
        /// <summary>
        /// Default files downloaded when version.txt lists no extra modules; Run fills it only for
        /// a non-store instance that owns the start lock and is not a module.
        /// </summary>
        public static readonly List<string> UpdateModules = new List<string>();

        //Runtime properties
        public static bool IsStoreApp { get; private set; } = false;
        /// <summary>
        /// True when Run got a module lock ID, and also forced true when the start lock was already
        /// held by another instance.
        /// </summary>
        internal static bool IsModule { get; private set; } = false;
        public static bool StartedOnLogin { get; private set; } = false;
        /// <summary>
        /// Whether this process won its start lock; selects between the run and alreadyRunning
        /// delegates.
        /// </summary>
        public static bool CanRun { get; private set; } = false;
        public static bool FirstRun { get; private set; } = false;
        /// <summary>
        /// Set by Set when Version.txt cannot be read or holds another version than the running
        /// one.
        /// </summary>
        public static bool FirstRunNewVersion { get; private set; } = false;

        //SysEvents Args
        public static SessionSwitchReason SysEvents_SessionSwitchReason;
        /// <summary>
        /// Last reason or mode from SystemEvents, stored before the matching w_ callback runs so
        /// that the callback can read it.
        /// </summary>
        public static SessionEndReasons SysEvents_SessionEndReason;
        public static PowerModes SysEvents_PowerMode;

        //Private events
        private static MethodInvoker w_PowerModeChanged;
        /// <summary>
        /// Callbacks registered through SysEvents; each is invoked after its handler has stored the
        /// event data.
        /// </summary>
        private static MethodInvoker w_SessionEnding;
        private static MethodInvoker w_SessionSwitch;
        private static MethodInvoker w_DisplaySettingsChanged;

        /// <summary>
        /// Handle of UI.EmptyForm, recorded only when the IPC watcher starts; stays IntPtr.Zero
        /// otherwise.
        /// </summary>
        internal static IntPtr FsWatcherHandle = IntPtr.Zero;
        /// <summary>
        /// Lock named from the start lock name plus an 8-byte hash of AppPath, so it belongs to one
        /// install folder; RunsElsewhere compares it with LockStart.
        /// </summary>
        internal static AppLock LockStartPath;
        internal static System.Resources.ResourceManager ResMan;
        /// <summary>
        /// Lock named "Start", or the module ID for modules; its Open state decides CanRun.
        /// </summary>
        private static AppLock LockStart;
        /// <summary>
        /// Set's upSet callback; SystemEvents_PowerModeChanged invokes it on resume when
        /// SyncSharedData is on.
        /// </summary>
        internal static MethodInvoker UpSet;
        private static MethodInvoker OnLicenseExpired;
        internal static MethodInvoker BeforeUpdate;

    #endregion

    #region Data

        /// <summary>
        /// Writes font family, size in points, style as one byte, language and theme as version 0
        /// of UI.dat under cross-use ID "UI"; ReadSettings reads the same fields in the same order,
        /// so both must change together.
        /// </summary>
        internal static bool WriteSettings(Err showErr = Err.Dialog)
        {
            using (BinaryWriter bw = Data.BW())
            {
                return Try.Write(bw,

                delegate
                {
                    bw.Write(Font.FontFamily.Name);
                    bw.Write(Font.SizeInPoints);
                    bw.Write(Convert.ToByte(Font.Style));
                    bw.Write(Lang);
                    bw.Write(Theme);
                },

                File("UI.dat", ResType.PerUserOrProtected), 0, showErr, crossUseID: "UI");
            }
        }

        internal static bool ReadSettings(Err showErr = Err.Dialog)
        {
            // Themes off, whether false or null, counts as success without touching UI.dat.
            if (!UseThemes.HasValue || UseThemes == false) return true;

            // failed is Try.BR's status for UI.dat: 0 means a readable version-0 file; any other
            // value is handed to Try.FileHasData to decide the result.
            BinaryReader br = Try.BR(File("UI.dat", ResType.PerUserOrProtected), out int failed, 0, showErr, "UI");

            using (br)
            {
                if (failed == 0)
                {
                    // C# evaluates arguments left to right, so the reads match the write order:
                    // family string, size, style byte, then language and theme strings.
                    UI.Update(UI.TryGetFont(br.ReadString(), br.ReadSingle(), (FontStyle)br.ReadByte()), br.ReadString(), br.ReadString(), showErr);
                }

                return Try.FileHasData(failed);
            }
        }

        public static string GetRemoteDataPath(string userID = null)
        {
            // Falls back to DefaultAppPath when no remote path is set; with a userID it appends
            // "Data (<userID>)" and Str.DS, e.g. "<root>Data (<user>-<machine>)" plus the
            // separator.
            string path = Str.IsEmpty(RemoteAppPath) ? DefaultAppPath : RemoteAppPath;

            if (userID != null) path = Str.Join(path, "Data (", userID, ")", Str.DS);

            return path;
        }

    #endregion

    #region Folders and files

        /// <summary>
        /// Assigned once in Run: DataPath is the per-user or shared folder, DataPathGlobal always
        /// the shared one, and the Settings, Forms, Languages and Themes paths are built from them
        /// with a trailing Str.DS.
        /// </summary>
        public static string AppDataPath { get; private set; }
        public static string DataPath { get; private set; }
        public static string DataPathGlobal { get; private set; }
        public static string SettPath { get; private set; }
        public static string SettPathGlobal { get; private set; }
        public static string LangsPath { get; private set; }
        public static string ThemesPath { get; private set; }
        public static string FormsPath { get; private set; }

        public static bool GotArg(string arg, int index = 1)
        {
            // Exact match at one position; with too few arguments it returns false, e.g.
            // GotArg("startup") needs Args.Length of at least 2.
            return
                Args.Length > index &&
                Args[index] == arg;
        }

        public static bool GotArgs(out int count)
        {
            // count gets the full length including the executable path, so the result is true only
            // when at least one real argument was passed.
            return (count = Args.Length) > 1;
        }

        /// <summary>
        /// Returns a data subfolder path ending in Str.DS without creating it. Store apps without a
        /// remote path keep two candidate folders, one under Paths.AppData and one under DataPath;
        /// the resource type picks the preferred one, an existing copy in the other place is moved
        /// once, and a failed move falls back to the old folder after removing the partial target.
        /// </summary>
        public static string DataDir(string name, ResType resType = ResType.PerUser, bool removeForNewUsers = false)
        {
            if (IsStoreApp && Str.IsEmpty(RemoteAppPath))
            {
                string msix = Str.Join(Paths.AppData, name, Str.DS);
                string appDir = Str.Join(DataPath, name, Str.DS);

                // Protected types prefer the AppData location: an existing one wins, otherwise a
                // DataPath copy is moved there.
                if (resType == ResType.PerUserOrProtected || resType == ResType.GlobalOrProtected)
                {
                    if (Folders.Is(msix)) return msix;

                    if (Folders.Is(appDir))
                    {
                        if (Folders.Move(appDir, msix, showErr: Err.Silent)) return msix;
                        Folders.Delete(msix, showErr: Err.Silent);
                        return appDir;
                    }

                    // Neither folder exists: the preferred location is returned and left to the
                    // caller to create.
                    return msix;
                }
                else
                {
                    // Other types prefer the DataPath folder, the same steps as above in the
                    // opposite direction.
                    if (Folders.Is(appDir)) return appDir;

                    if (Folders.Is(msix))
                    {
                        if (Folders.Move(msix, appDir, showErr: Err.Silent)) return appDir;
                        Folders.Delete(appDir, showErr: Err.Silent);
                        return msix;
                    }

                    return appDir;
                }
            }

            // Non-store or remote setups: a per-user folder freshly copied from the shared one
            // drops entries the caller marks as not inherited.
            if (IsNewUser & removeForNewUsers) Folders.Delete(DataPath + name, showErr: Err.Silent);

            // ResType values below PerUserOrProtected select the shared folder, the others the
            // per-user one, e.g. DataPath + "Logs" + Str.DS.
            return (resType < ResType.PerUserOrProtected ? DataPathGlobal : DataPath) + name + Str.DS;
        }

        /// <summary>
        /// Same placement and move rules as DataDir, applied to settings subfolders: SettPath or
        /// SettPathGlobal, and a Settings folder under AppData in store mode.
        /// </summary>
        public static string Dir(string name, ResType resType = ResType.PerUser, bool removeForNewUsers = false)
        {
            if (IsStoreApp && Str.IsEmpty(RemoteAppPath))
            {
                string msix = Str.Join(Paths.AppData, @"Settings", Str.DS, name, Str.DS);
                string appDir = Str.Join(SettPath, name, Str.DS);

                if (resType == ResType.PerUserOrProtected || resType == ResType.GlobalOrProtected)
                {
                    if (Folders.Is(msix)) return msix;

                    if (Folders.Is(appDir))
                    {
                        if (Folders.Move(appDir, msix, showErr: Err.Silent)) return msix;
                        Folders.Delete(msix, showErr: Err.Silent);
                        return appDir;
                    }

                    return msix;
                }
                else
                {
                    if (Folders.Is(appDir)) return appDir;

                    if (Folders.Is(msix))
                    {
                        if (Folders.Move(msix, appDir, showErr: Err.Silent)) return appDir;
                        Folders.Delete(appDir, showErr: Err.Silent);
                        return msix;
                    }

                    return appDir;
                }
            }

            if (IsNewUser & removeForNewUsers) Folders.Delete(SettPath + name, showErr: Err.Silent);

            return (resType < ResType.PerUserOrProtected ? SettPathGlobal : SettPath) + name + Str.DS;
        }

        /// <summary>
        /// File counterpart of Dir: the path has no trailing separator, and in store mode a failed
        /// move keeps the old file without deleting anything at the target.
        /// </summary>
        public static string File(string name, ResType resType = ResType.PerUser, bool removeForNewUsers = false)
        {
            if (IsStoreApp && Str.IsEmpty(RemoteAppPath))
            {
                string msix = Str.Join(Paths.AppData, @"Settings", Str.DS, name);
                string appDir = SettPath + name;

                if (resType == ResType.PerUserOrProtected || resType == ResType.GlobalOrProtected)
                {
                    if (Files.Is(msix)) return msix;

                    if (Files.Is(appDir))
                    {
                        if (Files.Move(appDir, msix, showErr: Err.Silent)) return msix;
                        return appDir;
                    }

                    return msix;
                }
                else
                {
                    if (Files.Is(appDir)) return appDir;

                    if (Files.Is(msix))
                    {
                        if (Files.Move(msix, appDir, showErr: Err.Silent)) return appDir;
                        return msix;
                    }

                    return appDir;
                }
            }

            if (IsNewUser & removeForNewUsers) Files.Delete(SettPath + name, showErr: Err.Silent);

            return (resType < ResType.PerUserOrProtected ? SettPathGlobal : SettPath) + name;
        }

        public static string[] File(ResType resType, bool removeForNewUsers, params string[] names)
        {
            // Resolves each name with the same resType and flag; an empty names array gives an
            // empty result.
            int sc = names.Length;
            string[] paths = new string[sc];

            for (int i = 0; i < sc; i++)
            {
                paths[i] = File(names[i], resType, removeForNewUsers);
            }

            return paths;
        }

        public static string[] File(ResType resType, params string[] names)
        {
            return File(resType, false, names);
        }

        public static string FormsFile(System.Windows.Forms.Form f)
        {
            // One bounds file per form name in FormsPath, e.g. "MainForm_Bounds.dat".
            return Str.Join(FormsPath, f.Name, "_Bounds.dat");
        }

        public static string GetStorePath(string dir)
        {
            // Only store apps get a subfolder; otherwise, or when dir is empty, AppPath itself is
            // returned.
            if (!Str.NotEmpty(dir) || !IsStoreApp) return AppPath;

            return AppPath + dir + Str.DS;
        }

    #endregion

    #region Startup

        /// <summary>
        /// Returns only after run or alreadyRunning has returned and OnExit has released locks and
        /// handlers; an exception from them goes to ReportCrash, which ends the process. The update
        /// helper branch never returns either, because it calls Environment.Exit.
        /// </summary>
        public static void Run(ResourceManager resMan, MethodInvoker run = null, MethodInvoker alreadyRunning = null, MethodInvoker beforeUpdate = null, MethodInvoker onLicenseExpired = null, string moduleAppLockID = null, bool? useThemes = true, string appID = null)
        {
            // Runs in the temp copy started with "update" or "updateNoRun", where AppPath is the
            // temp folder. update.txt lines are the target folder, the old exe name and the
            // downloaded files, each carrying an extra extension; every download replaces the file
            // named without that extension. delete.txt lists targets to remove first.
            void update()
            {
                // Cleanup on update (after app restart)

                if (Files.ReadLines(AppPath + "update.txt", out string[] txt, out int cnt, true, Err.Dialog))
                {
                    string dir = Str.AddDS(txt[0]);
                    string pathOld = dir + txt[1];
                    string pathNew = dir + Paths.RemoveExt(txt[2]);
                    string nameNew = Paths.GetNameWithoutExt(pathNew);

                    if (Files.ReadLines(AppPath + "delete.txt", out string[] txtD, out int cntD, true, Err.Dialog))
                    {
                        for (int i = 0; i < cntD; i++)
                        {
                            string path = dir + Paths.RemoveExt(txtD[i]);
                            // Any failed delete stops the whole cleanup, so no file is renamed
                            // over a target that still exists.
                            if (!Files.Delete(path, Err.Dialog)) return;
                            if (path.EndsWith(".exe", Str.Case)) Files.Delete(path + ".config", Err.Silent);
                        }
                    }

                    // The old exe can go only once the previous process has released it; Run polls
                    // the start lock before calling this.
                    if (Files.Delete(pathOld, Err.Dialog))
                    {
                        Files.Delete(pathOld + ".config", Err.Silent);

                        // Index 2 onward skips the folder and old-exe lines; each file loses its
                        // last extension by rename, e.g. "X.exe.dat" becomes "X.exe", and exes get
                        // a fresh .config.
                        for (int i = 2; i < cnt; i++)
                        {
                            string oldName = Paths.RemoveExt(txt[i]);
                            string oldPath = dir + oldName;

                            if (!Files.Delete(oldPath, Err.Dialog)) return;
                            if (!Files.Rename(dir, txt[i], oldName, Err.Dialog)) return;
                            if (oldName.EndsWith(".exe", Str.Case) && !WriteAppConfig(oldPath, showErr: Err.Dialog)) return;
                        }

                        // If the old exe name differs from this product's name, the new exe and
                        // its config are moved onto the old names, and pathNew then points at the
                        // old exe path.
                        if (Paths.RemoveExt(txt[1]) != Product)
                        {
                            //If updating to a different product name, rename new files
                            if (Files.MoveReplace(pathNew, pathOld, Err.Dialog))
                            {
                                Files.MoveReplace(pathNew + ".config", pathOld + ".config", Err.Dialog);
                                pathNew = pathOld;
                            }
                        }

                        //Update startup setting if needed
                        if (txt[1] != Paths.GetName(pathNew) || nameNew != Product)
                        {
                            if (Env.IsStartupEnabled(pathOld, out bool ok, true, false) & ok)
                            {
                                //Remove old startup registry entry
                                if (Env.DisableStartup(pathOld, true, false))
                                {
                                    //Create new startup registry entry
                                    Env.EnableStartup(pathNew, nameNew, null, true, false);
                                }
                            }
                        }

                        //Startup was elevated (after update)
                        if (Args[1] == "update")
                        {
                            //Can't mix configurations, so use new exe
                            PELRIMEX.Run.Exe(pathNew, null, Err.Dialog, true);
                        }
                        else
                        {
                            UI.Say(Trans.Get("Update finished."), false, Err.Dialog, false);
                        }
                    }
                }
            }

            ResMan = resMan;
            UseThemes = useThemes;

            if (Str.NotEmpty(appID)) AppID = appID;

            // Two arguments with "update" or "updateNoRun" and no module ID mean this is the
            // update helper: it swaps the files and exits without starting the app.
            if (Args.Length == 2)
            {
                if (Args[1] == "update" || Args[1] == "updateNoRun")
                {
                    if (Str.IsEmpty(moduleAppLockID))
                    {
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);

                        if (ResMan != null) AppIcon = (Icon)ResMan.GetObject("AppIcon");

                        // Up to 10 polls 500 ms apart, about 5 seconds, while the start lock still
                        // reads as closed by the old instance.
                        int c = 10;
                        while (AppLock.IsClosed("Start", true, false))
                        {
                            Th.Wait(500);
                            if (--c == 0) break;
                        }

                        update();
                        Environment.Exit(0);
                    }
                }
            }

            BeforeUpdate = beforeUpdate;
            OnLicenseExpired = onLicenseExpired;

            try
            {
                //Event handlers

                SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
                SystemEvents.SessionEnding += SystemEvents_SessionEnding;
                SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
                SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

                // Crash handlers route to ReportCrash; OnExit removes all of these subscriptions
                // again.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                Application.ThreadException += Application_ThreadException;
                Application.ThreadExit += Application_Exit;
                Application.ApplicationExit += Application_Exit;

                //App init

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // A module lock ID gives this instance its own lock name instead of "Start".
                IsModule = Str.NotEmpty(moduleAppLockID);

                string startAppLockName = IsModule ? moduleAppLockID : "Start";

                LockStart = new AppLock(startAppLockName, false, false);
                // If the lock is already held, the instance is treated as a module, which skips
                // the first-run and settings work meant for the main instance.
                CanRun = LockStart.Open;

                if (CanRun)
                {
                    // Exe is set only for the lock owner; CheckForUpdates copies it to the temp
                    // folder.
                    Exe = Process.GetCurrentProcess().MainModule.FileName;
                }
                else
                {
                    //A module wants to run while another app instance is running
                    IsModule = true;
                }

                if (ResMan != null) AppIcon = (Icon)ResMan.GetObject("AppIcon");

                // CodeBase is a file URI; LocalPath turns it into a file system path.
                string assemblyDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

                // Store mode needs both an assembly under a WindowsApps folder and a failed probe
                // write beside it; the probe file is named after IsModule, "True.dat" or
                // "False.dat".
                IsStoreApp = assemblyDir.Contains(Str.DS + "WindowsApps" + Str.DS) && !Files.Create(Str.AddDS(assemblyDir) + IsModule.ToString() + ".dat", Err.Silent);

                //Current user's %AppData%

                AppDataPath = Str.Join(Paths.AppData, Application.CompanyName, Str.DS, AppID, Str.DS);

                //App EXE folder

                AppPath = IsStoreApp ? Paths.GetDirDS(assemblyDir) : Str.AddDS(assemblyDir);

                // Store apps keep data in "Store AppData" on the Windows drive since their install
                // folder rejected the probe; others use AppPath. ReadAppSett must follow these
                // assignments, because it reads AppSett.dat from AppPath or AppData.
                DefaultAppPath = IsStoreApp ? Str.Join(Paths.WinDrive, "Store AppData", Str.DS, AppID, " (", Env.User, ")", Str.DS) : AppPath;

                //Remote data path & settings mode

                ReadAppSett();

                //App lock (must have remote path to lock)

                LockStartPath = new AppLock(startAppLockName + Str.US + Str.HexFromBytes(Hash.B2.Get(Str.ToBytes(AppPath), 8), false), false, false);

                //Data & settings folders

                if (!IsStoreApp && CanRun & !IsModule)
                {
                    // Default update files for the main non-store instance: the exe and the
                    // library, each downloaded with an extra ".dat" extension.
                    UpdateModules.Add(Product + ".exe.dat");
                    UpdateModules.Add("PELRIMEX.dll.dat");
                }

                // GetDataPath also assigns DataPathGlobal, which SettPathGlobal below depends on.
                DataPath = GetDataPath();

                // A data folder that is still missing here marks the first run.
                if (Folders.Missing(DataPath)) FirstRun = true;

                SettPath = DataPath + "Settings" + Str.DS;
                SettPathGlobal = DataPathGlobal + "Settings" + Str.DS;
                FormsPath = SettPath + "Forms" + Str.DS;
                LangsPath = DataPath + "Languages" + Str.DS;
                ThemesPath = DataPath + "Themes" + Str.DS;

                //Check if on login

                if (!IsModule)
                {
                    if (IsStoreApp)
                    {
                        // Store apps count a start as on login when Env.IdleTime is above 1000;
                        // other apps need the "startup" argument.
                        StartedOnLogin = Env.IdleTime > 1000;
                    }
                    else
                    {
                        StartedOnLogin = GotArg("startup");
                    }
                    
                    // Fallbacks: Env.SystemOnTime below 65535, or the OnLogin.dat marker that
                    // SystemEvents_SessionEnding writes and Set deletes.
                    if (!StartedOnLogin) StartedOnLogin = Env.SystemOnTime < 65535 || Files.Is(File("OnLogin.dat"));
                }

                //Run Core

                if (CanRun)
                {
                    // Only the lock owner runs the app; other instances get alreadyRunning.
                    run?.Invoke();
                }
                else
                {
                    alreadyRunning?.Invoke();
                }

                //On exit
                OnExit();
            }
            catch (Exception ex)
            {
                // ReportCrash releases resources and terminates the process with exit code 1.
                ReportCrash(ex);
            }

            // Chooses the data folder and sets DataPathGlobal as a side effect. Store apps without
            // a remote path use one store folder for both; with a remote path, or for other apps,
            // the shared "Data" folder is global, and per-user mode copies it into a user-specific
            // folder via GetDP.
            string GetDataPath()
            {
                const string UsernameTxt = "UserName.txt";

                if (IsStoreApp)
                {
                    if (Str.IsEmpty(RemoteAppPath))
                    {
                        string storeUser = Env.User;
                        string un = Paths.AppData + UsernameTxt;

                        // Rename prev store user data folder if username changed

                        if (!IsModule)
                        {
                            try
                            {
                                // UserName.txt records which store user owns the data folder;
                                // after a user name change the old folder is renamed, unless one
                                // for the new name already exists, and the file is updated either
                                // way.
                                if (Files.Is(un))
                                {
                                    string prevUser = System.IO.File.ReadAllText(un, Encoding.UTF8);

                                    if (prevUser.Length > 0 && prevUser != storeUser && Folders.Is(SD(prevUser)))
                                    {
                                        if (Folders.Missing(SD(storeUser))) Directory.Move(SD(prevUser), SD(storeUser));

                                        System.IO.File.WriteAllText(un, storeUser, Encoding.UTF8);
                                    }
                                }
                                else
                                {
                                    System.IO.File.WriteAllText(un, storeUser, Encoding.UTF8);
                                }
                            }
                            catch (Exception ex)
                            {
                                UI.Say(ex, Err.Show);
                            }
                        }

                        // Store data without a remote path is never split per user, so global and
                        // per-user paths are the same.
                        string storePath = SD(storeUser) + Str.DS;
                        DataPathGlobal = storePath;
                        return storePath;
                    }
                    else
                    {
                        string remoteAppDir = (Str.IsEmpty(RemoteAppPath) ? DefaultAppPath : RemoteAppPath) + "Data";
                        DataPathGlobal = remoteAppDir + Str.DS;

                        // Per-user mode gives "Data (<user>-<machine>)" beside the shared Data
                        // folder.
                        return PerUserSettings ? GetDP(remoteAppDir, remoteAppDir + " (" + UserID + ")") : DataPathGlobal;
                    }
                }
                else
                {
                    string local = (Str.IsEmpty(RemoteAppPath) ? DefaultAppPath : RemoteAppPath) + "Data";
                    string existingAppData = Str.Join(Paths.AppData, Application.CompanyName, Str.DS, AppID);
                    DataPathGlobal = local + Str.DS;

                    // Shared mode: every user works in the global folder.
                    if (!PerUserSettings) return DataPathGlobal;

                    // AppDataSettings places the per-user copy in the user's AppData under company
                    // name and AppID instead of beside the shared folder.
                    return AppDataSettings ? GetDP(local, existingAppData) : GetDP(local, local + " (" + UserID + ")");
                }
            }

            // Seeds a user folder from the shared one only when the source exists, the target is
            // missing and this is not a module; returns appDir with Str.DS in every case, even if
            // the copy failed.
            string GetDP(string localDir, string appDir)
            {
                //Duplicate Data folder for the user and remove settings that are shared by all users

                if (!IsModule && Folders.Is(localDir) && Folders.Missing(appDir))
                {
                    try
                    {
                        FileSystem.CopyDirectory(localDir, appDir);

                        // A fresh copy sets IsNewUser and strips what must stay shared: the
                        // standby .reg files, the IPC folder, the _nodes license data and, without
                        // a remote path, the update-check marker.
                        if (PerUserSettings)
                        {
                            IsNewUser = true;

                            //Delete common settings
                            string appDirSett = Str.Join(appDir, Str.DS, "Settings", Str.DS);
                            Files.Delete(appDirSett + "DisableModernStandby.reg", Err.Silent);
                            Files.Delete(appDirSett + "EnableModernStandby.reg", Err.Silent);
                            if (Str.IsEmpty(RemoteAppPath)) Files.Delete(appDirSett + "CheckForUpdates.txt", Err.Silent);
                            Folders.Delete(appDirSett + "IPC", Err.Silent);
                            
                            Folders.Delete(Str.JoinDS(appDir, "_nodes"), Err.Silent);
                        }
                    }
                    catch (Exception ex)
                    {
                        UI.Say(ex, Err.Show);
                    }
                }

                return appDir + Str.DS;
            }

            // Store data folder for a given user on the Windows drive; used to rename it when the
            // store user changes.
            string SD(string user)
            {
                return Str.Join(Paths.WinDrive, "Store AppData", Str.DS, AppID, " (", user, ")");
            }
        }

        /// <summary>
        /// Needs the paths and IsModule that Run assigns. Detects a new version through
        /// Version.txt, starts IPC watching of SettPathGlobal when possible, then loads UI
        /// settings: modules read UI.dat only when licensed, the main instance clears OnLogin.dat
        /// and shows settings.
        /// </summary>
        public static void Set(MethodInvoker extractResources = null, FileSystemEventHandler ipc = null, MethodInvoker upSet = null, bool showChanges = true, Err showErr = Err.Show)
        {
            if (upSet != null)
            {
                UpSet = upSet;
            }

            //Check if first run of new version

            if (!IsModule)
            {
                SettDirWasMissing = Folders.Missing(SettPath); // Before version file creation

                string version = File("Version.txt", ResType.PerUserOrProtected);

                // A failed read or any difference counts as a new version, e.g. stored "1.2.0"
                // against a running "1.3.0".
                if (!Try.ReadText(version, out string settVersion, showErr) || settVersion != Application.ProductVersion)
                {
                    // This block runs once per version change; on a fresh non-store install it
                    // also creates CheckForUpdates.txt, without which silent CheckForUpdates calls
                    // return at once.
                    FirstRunNewVersion = true;

                    // Version

                    if (!IsStoreApp && SettDirWasMissing) Try.CreateSettFileCon("CheckForUpdates.txt", SkipPathType.File, null);

                    extractResources?.Invoke();

                    //Write version at end in case the upper fail
                    Try.WriteTextCon(Application.ProductVersion, version, SkipPathType.None, null);

                    // Power mode

                    if (SettDirWasMissing)
                    {
                        // The two .reg files set or remove PlatformAoAcOverride under the power
                        // key; they go to the global settings folder and only when the settings
                        // folder was just created.
                        string Reg = "Windows Registry Editor Version 5.00" + Str.NL +
                                     "[HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\Power]" + Str.NL +
                                     "\"PlatformAoAcOverride\"=";

                        Try.WriteTextCon(Reg + "dword:00000000", File("DisableModernStandby.reg", ResType.Global), SkipPathType.File, null);
                        Try.WriteTextCon(Reg + "-", File("EnableModernStandby.reg", ResType.Global), SkipPathType.File, null);
                    }

                    //Show changelog on update

                    ShowAppChanges = showChanges && !SettDirWasMissing;
                }
            }

            // IPC needs an NTFS drive: the watcher starts only with a handler, an existing or
            // created SettPathGlobal and a successful IPC.Init.
            if (ipc != null && RunsOnNTFS(showErr))
            {
                if (Folders.Create(SettPathGlobal, showErr))
                {
                    if (IPC.Init())
                    {
                        //FS events handler

                        FsWatcherHandle = UI.EmptyForm.Handle;

                        // SynchronizingObject makes the watcher raise Created and Changed on
                        // EmptyForm's UI thread instead of a thread-pool thread.
                        FsWatcher.SynchronizingObject = UI.EmptyForm;
                        FsWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
                        FsWatcher.Filter = "*.*";
                        FsWatcher.Path = SettPathGlobal;
                        // Subfolders are included, so writes anywhere under the global settings
                        // folder reach the ipc handler.
                        FsWatcher.IncludeSubdirectories = true;
                        FsWatcher.Created += ipc;
                        FsWatcher.Changed += ipc;
                        FsWatcher.EnableRaisingEvents = true;
                    }
                }
            }

            //Load app settings

            if (IsModule)
            {
                // Reading Licensed here may run the first license check, including node counting,
                // before UI.dat is applied.
                if (Licensed) ReadSettings(Err.Silent);
            }
            else
            {
                // Deleting OnLogin.dat consumes the marker that made this start count as on login.
                Files.Delete(File("OnLogin.dat"), showErr);
                UI.ShowSettings(true);
            }
        }

    #endregion

    #region App properties

        private static bool WriteAppConfig(string exePath, bool skipExisting = false, Err showErr = Err.Dialog)
        {
            // Writes the bundled Config resource as "<exe>.config"; the update steps call it after
            // an exe is renamed or copied.
            return Files.WriteText(exePath + ".config", Properties.Resources.Config, skipExisting, showErr);
        }

        internal static bool WriteAppSett(string remoteAppPath, bool perUserSettings, bool syncSharedData, bool appDataSettings)
        {
            // Only licensed installs store these options; unlicensed calls return true without
            // writing. All defaults remove the file after unlocking it.
            if (Licensed)
            {
                string path = (IsStoreApp ? Paths.AppData : AppPath) + "AppSett.dat";

                if (!perUserSettings && !syncSharedData && !appDataSettings && remoteAppPath == Str.Empty)
                {
                    return Files.UnlockAndDelete(path, Err.Silent);
                }
                else
                {
                    // Version 0 layout: remote path string, then 2 bytes whose bits 0, 1 and 2
                    // hold perUser, sync and appData, as ReadAppSett reads them.
                    using (BinaryWriter bw = Data.BW())
                    {
                        return Try.Write(bw,

                            delegate
                            {
                                // Remote data path
                                bw.Write(remoteAppPath);

                                // Data
                                bw.Write(Data.ToBytes(2,
                                    perUserSettings,
                                    syncSharedData,
                                    appDataSettings
                                    ));
                            },

                            path, 0, Err.Dialog);
                    }
                }
            }

            return true;
        }

        internal static bool ReadAppSett(out string remoteAppPath, out bool perUserSettings, out bool syncSharedData, out bool appDataSettings, Err errShow)
        {
            // Defaults are set first so every return path leaves the outputs defined.
            remoteAppPath = Str.Empty;
            appDataSettings = syncSharedData = perUserSettings = false;

            string dir = IsStoreApp ? Paths.AppData : AppPath;
            string path = dir + "AppSett.dat";
            uint maxVersion = 0;

            // maxVersion 0 is the only format accepted; failed is Try.BR's status, which the
            // Try.File* helpers classify and where 0 means data can be read.
            BinaryReader br = Try.BR(path, out int failed, maxVersion, errShow);
            using (br)
            {
                string oldPerUser = dir + "PerUserSettings.txt";
                string oldAppData = dir + "AppDataSettings.txt";
                string oldSync = dir + "MultiUserMode.txt";

                // Older installs used marker text files; their presence is turned into
                // AppSett.dat, sync and AppData flags count only with per-user mode, and the
                // markers go once the write succeeds.
                if (!IsStoreApp && Try.FileMissing(failed))
                {
                    //Old files are converted to the new data file

                    if (Files.Is(oldPerUser) || Files.Is(oldAppData) || Files.Is(oldSync))
                    {
                        perUserSettings = Files.Is(oldPerUser);

                        if (perUserSettings)
                        {
                            appDataSettings = Files.Is(oldAppData);
                            syncSharedData = Files.Is(oldSync);
                        }

                        //Write new data file
                        if (WriteAppSett(Str.Empty, perUserSettings, syncSharedData, appDataSettings))
                        {
                            Files.Delete(oldPerUser, Err.Silent);
                            Files.Delete(oldAppData, Err.Silent);
                            Files.Delete(oldSync, Err.Silent);
                        }
                    }
                }

                if (!IsStoreApp && Try.FileHasData(failed)) Files.Lock(path, Err.Silent);

                if (Try.FileExists(failed))
                {
                    // An existing file that is empty or written in a newer format makes the whole
                    // read fail, so the caller keeps its defaults.
                    if (Try.FileIsEmpty(failed) || failed > maxVersion) return false;
                }

                if (failed == 0)
                {
                    string savedPath = br.ReadString();
                    // A saved remote path is used only if it still exists; otherwise the user is
                    // told and the local setup stays.
                    if (Str.NotEmpty(savedPath))
                    {
                        if (Paths.Is(savedPath))
                        {
                            remoteAppPath = savedPath;
                        }
                        else
                        {
                            UI.SayDirMissing(savedPath, Err.Dialog);
                        }
                    }

                    // BitArray over 2 bytes gives 16 bits; only bits 0 to 2 are used.
                    var bytes = new BitArray(br.ReadBytes(2));
                    perUserSettings = bytes[0];
                    syncSharedData = bytes[1];
                    appDataSettings = bytes[2];
                }

                return true;
            }
        }

        private static bool ReadAppSett()
        {
            // The static flags change only on success, so a refused file leaves their defaults in
            // place.
            bool readyOk = ReadAppSett(out string remoteAppPath, out bool perUserSettings, out bool syncSharedData, out bool appDataSettings, Err.Show);

            if (readyOk)
            {
                RemoteAppPath = remoteAppPath;
                PerUserSettings = perUserSettings;
                SyncSharedData = syncSharedData;
                AppDataSettings = appDataSettings;
            }

            return readyOk;
        }

    #endregion

    #region License

        public static string License
        {
            get
            {
                // Store apps describe a perpetual single-user license; trials and perpetual keys
                // add screen count, end date for trials, and the holder; unlicensed apps get the
                // non-commercial text.
                if (Licensed)
                {
                    StringBuilder sb = new StringBuilder();

                    if (IsStoreApp)
                    {
                        sb.Append(Trans.Get("Perpetual single user commercial license."));
                    }
                    else
                    {
                        if (LicenseExpires)
                        {
                            Sb_Trial("Temporary commercial license for", sb, true);
                        }
                        else
                        {
                            Sb_License("Perpetual commercial license for", sb, true);
                        }

                        sb.Append(Trans.Get("License holder:"));
                        sb.Append(" ");
                        sb.Append(Trans.Get(LicenseClient, "Purchased through:"));
                    }

                    return sb.ToString();
                }
                else
                {
                    return Trans.Get("Non-commercial use license.");
                }
            }
        }

        /// <summary>
        /// Appends text, the screen count or "any number of screens", and the long end date, then a
        /// newline or a closing period.
        /// </summary>
        private static void Sb_Trial(string text, StringBuilder sb, bool appendLine)
        {
            sb.Append(Trans.Get(text));
            sb.Append(" ");

            if (LicenseScreensCount < int.MaxValue)
            {
                sb.Append(LicenseScreensCount);
                sb.Append(" ");
                sb.Append(Trans.Get("screens including remote use, valid until:"));
            }
            else
            {
                sb.Append(Trans.Get("any number of screens, valid until:"));
            }

            sb.Append(" ");
            sb.Append(LicenseEnd.ToLongDateString());

            if (appendLine)
            {
                sb.AppendLine();
            }
            else
            {
                sb.Append(".");
            }
        }

        /// <summary>
        /// Like Sb_Trial without the date; its screen phrases end with their own period, so none is
        /// added when appendLine is false.
        /// </summary>
        private static void Sb_License(string text, StringBuilder sb, bool appendLine)
        {
            sb.Append(Trans.Get(text));
            sb.Append(Str.SP);

            if (LicenseScreensCount < int.MaxValue)
            {
                sb.Append(LicenseScreensCount);
                sb.Append(Str.SP);
                sb.Append(Trans.Get("screens including remote use."));
            }
            else
            {
                sb.Append(Trans.Get("any number of screens."));
            }

            if (appendLine)
            {
                sb.AppendLine();
            }
        }

        public static string EULA
        {
            get
            {
                // Starts from License, then joins the resource sections _1Eula to _4ALL with the
                // section after _1Eula chosen by store, trial, paid or free; _5Free is added only
                // when neither licensed nor holding an expiring license.
                StringBuilder sb = new StringBuilder(License);
                sb.Append(Str.NLLL);

                sb.Append(">>> ");
                sb.Append(Trans.Get(Properties.Resources._1Eula));
                sb.Append(" ");

                if (Licensed)
                {
                    if (IsStoreApp)
                    {
                        sb.Append(Trans.Get(Properties.Resources._2Msix));
                    }
                    else if (LicenseExpires)
                    {
                        Sb_Trial(Properties.Resources._2Trial, sb, false);
                    }
                    else
                    {
                        Sb_License(Properties.Resources._2Paid, sb, false);
                    }

                    sb.Append(Str.SP);

                    if (!LicenseExpires)
                    {
                        sb.Append(Trans.Get("The license covers all future versions and updates to the Software."));
                        sb.Append(Str.SP);
                    }

                    sb.Append(Trans.Get(Properties.Resources._3NonFree));
                }
                else if (LicenseExpires)
                {
                    Sb_Trial(Properties.Resources._2Trial, sb, false);
                    sb.Append(" ");
                    sb.Append(Trans.Get(Properties.Resources._3NonFree));
                }
                else
                {
                    sb.Append(Trans.Get(Properties.Resources._2Free));
                }

                sb.Append(" ");
                sb.Append(Trans.Get(Properties.Resources._4ALL));

                if (!(Licensed || LicenseExpires))
                {
                    sb.Append(" ");
                    sb.Append(Trans.Get(Properties.Resources._5Free));
                }

                return sb.ToString();
            }
        }

        private static bool LicenseExpires
        {
            get
            {
                // A positive day count marks a temporary license; zero is perpetual.
                return LicenseDays > 0;
            }
        }

        private static DateTime LicenseEnd
        {
            get
            {
                // With a written start T and 30 days, ReadLicense sets LicenseStart to T minus 1
                // day, so LicenseEnd is T plus 30 days.
                return LicenseStart + TimeSpan.FromDays(LicenseDays + 1);
            }
        }

        internal static bool CheckLicenseExpired()
        {
            // Only expiring licenses are checked; once expired it stays so for the session and
            // returns true without repeating the message.
            if (LicenseExpires)
            {
                if (LicenseExpired) return true;

                DateTime now = DateTime.Now;

                // Continuing the example, expiry fires before T minus 1 day, which catches a clock
                // set back, or after T plus 31 days.
                if (now < LicenseStart || now > LicenseEnd + TimeSpan.FromDays(1))
                {
                    _Licensed = false;
                    LicenseExpired = true;
                    OnLicenseExpired?.Invoke();

                    string s1 = Trans.Get("Trial license has expired.");
                    string s2 = Trans.Get("Some features are now disabled.");
                    UI.Say(Str.JoinNL(s1, s2), true, Err.Show, false);

                    return true;
                }
            }

            return false;
        }

        public static bool Licensed
        {
            get
            {
                // The first read runs UpLicense; later reads return the cached value, which
                // RevokeLicense and CheckLicenseExpired can turn false.
                if (SetLicensed)
                {
                    return UpLicense();
                }
                else
                {
                    return _Licensed;
                }
            }
        }

        public static bool RunsWithAdminRights(Err showErr = Err.Dialog)
        {
            if (SetRunsWithAdminRights)
            {
                // Env.UserIsAdmin writes SetRunsWithAdminRights through its out argument, which
                // decides whether later calls ask again.
                _RunsWithAdminRights = Env.UserIsAdmin(out SetRunsWithAdminRights, showErr);
            }

            return _RunsWithAdminRights;
        }
        
        public static bool RunsOnNTFS(Err showErr = Err.Dialog)
        {
            if (SetRunsOnNTFS)
            {
                try
                {
                    // Store apps count as NTFS without probing; otherwise the drive of AppPath
                    // must report exactly "NTFS". A failed probe is reported and the cached value,
                    // false at first, is returned.
                    _RunsOnNTFS = IsStoreApp || new DriveInfo(Paths.GetDriveName(AppPath)).DriveFormat == "NTFS";
                    SetRunsOnNTFS = false;
                }
                catch (Exception ex)
                {
                    UI.Say(ex, showErr);
                }
            }

            return _RunsOnNTFS;
        }

        public static bool RunsOnFixedDrive(Err showErr = Err.Dialog)
        {
            if (SetRunsOnFixedDrive)
            {
                try
                {
                    // Store apps count as fixed; others need AppPath on a drive of type Fixed,
                    // probed once and then cached.
                    _RunsOnFixedDrive = IsStoreApp || new DriveInfo(Paths.GetDriveName(AppPath)).DriveType == DriveType.Fixed;
                    SetRunsOnFixedDrive = false;
                }
                catch (Exception ex)
                {
                    UI.Say(ex, showErr);
                }
            }

            return _RunsOnFixedDrive;
        }

        public static bool RunsOnFixedNTFS(Err showErr = Err.Dialog)
        {
            try
            {
                // Not cached: the drive is queried on every call, and any failure returns false.
                DriveInfo diApp = new DriveInfo(Paths.GetDriveName(AppPath));
                return (diApp.DriveType == DriveType.Fixed && diApp.DriveFormat == "NTFS");
            }
            catch (Exception ex)
            {
                UI.Say(ex, showErr);
                return false;
            }
        }

        public static bool CanStartup
        {
            get
            {
                return !IsStoreApp && RunsOnFixedDrive(); //For now NTFS isn't needed
            }
        }

        public static bool IsStoreAppOrCanStartup
        {
            get
            {
                return IsStoreApp || CanStartup;
            }
        }

        public static bool RunsElsewhere
        {
            get
            {
                // True when another process holds the start lock while this folder's path lock was
                // free, so the running instance started from a different install folder.
                return LockStart != null && LockStart.Closed && LockStartPath != null && LockStartPath.Open;
            }
        }

        internal static bool RevokeLicense(bool showMessage = false)
        {
            // Disables node checks, clears the cached license, runs the expiry callback and
            // optionally tells the user; always returns false so callers can return it directly.
            if (NodesTimer != null) NodesTimer.Enabled = false;

            _Licensed = false;

            OnLicenseExpired?.Invoke();

            if (showMessage)
            {
                string s1 = Trans.Get("App seems to run on more machines than it is licensed for.");
                string s2 = Trans.Get("Some features are now disabled.");
                UI.Say(Str.JoinNL(s1, s2), true, Err.Show, false);
            }

            return false;
        }

        internal static bool TryGetWebText(string url, out string text, bool checkExists = true)
        {
            text = Str.Empty;

            // With checkExists a missing remote file returns false before any request; request
            // failures throw to the caller, which CheckForUpdates catches.
            if (checkExists && Web.FileMissing(url)) return false;

            using (WebResponse response = WebRequest.Create(url).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }

            return Str.NotEmpty(text);
        }

        public static void CheckForUpdates(bool silentCheck = true, bool runAfter = true)
        {
            // Store apps update elsewhere, and AppUpdating blocks overlapping runs until the
            // worker clears it.
            if (IsStoreApp || AppUpdating) return;

            string upFile = File("CheckForUpdates.txt");
            // Silent checks need CheckForUpdates.txt, which holds the earliest date the next
            // silent check may contact the server.
            if (silentCheck && !Files.Is(upFile)) return;

            void doneUpFile()
            {
                // Next check in Rand.Int32(7, 13) days for licenses with 2 to 9 screens, otherwise
                // Rand.Int32(14, 21) days.
                int nextUpDays = LicenseScreensCount > 1 && LicenseScreensCount < 10 ? Rand.Int32(7, 13) : Rand.Int32(14, 21);
                Try.WriteText(Time.ToStr(DateTime.Now + TimeSpan.FromDays(nextUpDays), false), upFile, Err.Silent, false);
            }

            void doneUpdate(bool writeUpFile = true)
            {
                if (writeUpFile) doneUpFile();
                AppUpdating = false;
            }

            bool CheckStop()
            {
                // A stop request ends the update: interactive checks tell the user, and the next
                // check date is written.
                if (Str.NotEmpty(StopUpdateMessage) || StopUpdate)
                {
                    if (!silentCheck && CheckPause())
                    {
                        UI.Say(Str.JoinNL(Trans.Get("To update the app:"), StopUpdateMessage), true, Err.Dialog, false);
                    }

                    doneUpdate();
                    return true;
                }

                return false;
            }

            bool CheckPause(bool checkStop = false)
            {
                // While PauseUpdate is set and the user was active within the last 1000 idle
                // units, waits in 1-second steps. Without checkStop it returns true when UI may be
                // shown; with checkStop it returns true only when the update was stopped.
                while (true)
                {
                    if (checkStop && CheckStop()) return true;

                    if (!PauseUpdate || !Env.GetIdleTime(out int idleTime) || idleTime >= 1000) break;

                    Th.Wait(1000);
                }

                return !checkStop && !StopUpdate;
            }

            void update()
            {
                // Check if it's too early to check
                
                if (silentCheck && Files.ReadLine(upFile, out string text, Err.Silent))
                {
                    // A stored date still in the future ends a silent check without contacting the
                    // server and without moving the date.
                    DateTime date = Time.FromStr(text, false);
                    if (date > DateTime.MinValue && date > DateTime.Now)
                    {
                        doneUpdate(false);
                        return;
                    }
                }

                // Base address of all update files, with spaces in the product name replaced by
                // Str.US.
                string web = "https://updates.example/update/" + Product.Replace(Str.SP, Str.US) + "/";
                List<string> modules = new List<string>();
                int updateNewFilesCount = 0;

                try
                {
                    // Check if update is paused

                    if (TryGetWebText(web + "paused.txt", out string paused))
                    {
                        // A paused.txt on the server suspends updating; its text, if any, is shown
                        // to interactive checks as a server message.
                        if (!silentCheck && CheckPause())
                        {
                            UI.Say(Trans.Get("Updating the server. Please retry later.") + (Str.IsEmpty(paused.Trim()) ? Str.Empty : Str.Join(Str.NL, Trans.Get("Message from server:"), Str.SP, paused)), false, Err.Dialog, false);
                        }

                        doneUpdate(false);
                        return;
                    }

                    // License goes first

                    if (LicenseClientID > 0)
                    {
                        // The server's revision for this client ID, padded to four digits, e.g. ID
                        // 7 reads "LIDs/0007.txt"; text that is not a number is an error message.
                        if (TryGetWebText(string.Format("{0}LIDs/{1:0000}.txt", web, LicenseClientID), out string newRevisionStr))
                        {
                            if (Str.IsNumber(newRevisionStr)) // Issuer returns error text on failure
                            {
                                // A newer revision: the key is downloaded next to the app under
                                // the padded client ID, decrypted and read to compare revisions.
                                if (int.Parse(newRevisionStr) > LicenseRevision)
                                {
                                    string rev = string.Format("{0}{1:0000}.key", AppPath, LicenseClientID); //Rev file has client ID
                                    string path = Str.Join(AppPath, Product, ".key");
                                    Err showErrors = silentCheck ? Err.Silent : Err.Show;

                                    if (Files.Delete(rev, showErrors))
                                    {
                                        //Get updated license from remote path and overwrite local license

                                        using (WebClient client = new WebClient())
                                        {
                                            client.DownloadFile(string.Format("{0}LIDs/{1:0000}.dat", web, LicenseClientID), rev);
                                        }

                                        // ReadLicense overwrites every license field; the client
                                        // text is restored, and the main key is rewritten from the
                                        // new fields only if the revision really increased.
                                        string currentLC = LicenseClient;
                                        int currentLR = LicenseRevision;

                                        if (Files.DecryptText(rev, null, showErrors) && ReadLicense(rev, showErrors))
                                        {
                                            // Restore original values

                                            LicenseClient = currentLC;

                                            if (LicenseRevision > currentLR)
                                            {
                                                if (WriteLicense(path, showErrors))
                                                {
                                                    // After the main key is rewritten,
                                                    // Folders.DeleteFilesExcept removes the other .key
                                                    // files in AppPath, keeping path.
                                                    Folders.DeleteFilesExcept(AppPath, ".key", path, false, Err.Silent);
                                                }
                                                else
                                                {
                                                    Files.Delete(rev, Err.Silent);
                                                }
                                            }
                                            else // Older license
                                            {
                                                LicenseRevision = currentLR;
                                            }
                                        }
                                        else
                                        {
                                            Files.Delete(rev, Err.Silent);
                                        }
                                    } //Delete license rev number file
                                } //New license available
                            }
                            else //Error message from issuer
                            {
                                // A reply of Str.SP alone suppresses the server message.
                                if (!silentCheck && newRevisionStr != Str.SP)
                                {
                                    UI.Say(Trans.Get("Message from server:") + newRevisionStr, false, Err.Dialog, false);
                                }

                                doneUpdate();
                                return;
                            }
                        } //Got license rev number
                    }

                    // Check if app has some updates first

                    using (WebResponse response = WebRequest.Create(web + "version.txt").GetResponse())
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        // First line of version.txt is the version or "licensed-unlicensed" pair
                        // split at Str.DASH; further lines name module files to download.
                        string newAppVersion = reader.ReadLine();

                        ExeVersion v = new ExeVersion();

                        if (Str.Contains(newAppVersion, Str.DASH, true))
                        {
                            if (Str.SplitTrim(newAppVersion, out List<string> vers, out int vcnt, Str.DASH) && vcnt == 2)
                            {
                                // Licensed installs take the first part, others the second, e.g.
                                // "2.1-2.0" gives 2.1 or 2.0.
                                v = ExeVersion.From(Licensed ? vers[0] : vers[1]);
                            }
                        }
                        else
                        {
                            v = ExeVersion.From(newAppVersion);
                        }

                        if (v <= ExeVersion.From(Application.ProductVersion))
                        {
                            if (!silentCheck && CheckPause())
                            {
                                UI.Say(Trans.Get("You are using the latest version."), false, Err.Dialog, false);
                            }

                            doneUpdate();
                            return;
                        }
                        else if (Licensed && OS.OSVersion >= OS.Version.Ten)
                        {
                            // Automatic installs need a license and Windows 10 or newer; each
                            // extra module line must resolve inside AppPath, and any such lines
                            // replace UpdateModules.
                            while (!reader.EndOfStream)
                            {
                                string mod = reader.ReadLine().Trim();
                                if (Str.NotEmpty(mod) && IsInAppPath(mod)) modules.Add(mod);
                            }

                            updateNewFilesCount = modules.Count;
                        }
                        else
                        {
                            // Otherwise the user is offered the website, with a note when the OS
                            // is too old.
                            string osNote = OS.OSVersion < OS.Version.Ten ? Str.NL + Trans.Get("Automatic updates require Windows 10 or newer.") : Str.Empty;

                            if (CheckPause() && UI.Ask(Trans.Get("New version available. Visit website?") + osNote, false, false)) PELRIMEX.Run.Web(null, Err.Dialog);

                            doneUpdate();
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (!silentCheck && CheckPause())
                    {
                        UI.Say(ex, Str.JoinNL(Trans.Get("Check for updates failed. Verify connection and retry."), Trans.Get("If you see this error again, please update manually.")), Err.Dialog);
                    }

                    doneUpdate();
                    return;
                }

                // Download loop: after a failed download it repeats only if an interactive user
                // chooses to retry; silent checks give up.
                while (true)
                {
                    if (CheckStop()) return;

                    try
                    {
                        List<string> updateModules = updateNewFilesCount > 0 ? modules : UpdateModules;

                        using (WebClient client = new WebClient())
                        {
                            for (int i = 0, icnt = updateModules.Count; i < icnt; i++)
                            {
                                string module = updateModules[i];
                                string path = AppPath + module;

                                // Each file is downloaded under its listed name into AppPath,
                                // replacing any earlier download.
                                Files.Delete(path, Err.Dialog);
                                client.DownloadFile(web + module, path);
                            }
                        }

                        bool gotKey = false, keyOk = false, keyTested = false;

                        for (int i = 0, scnt = updateModules.Count; i < scnt; i++)
                        {
                            string module = updateModules[i];
                            string path = AppPath + module;

                            // Only ".exe.dat" and ".dll.dat" downloads are checked: the key must
                            // have been read and tested, and key and token must equal the fixed
                            // expected strings; the first failure stops the loop.
                            if (Str.EndsWith(module, ".exe.dat", ".dll.dat"))
                            {
                                gotKey = App.GetPublicKey(path, out string expKeyStr, out string expTokenStr, out keyOk, out keyTested, silentCheck);

                                // Update modules must be signed with the app's key
                                if (!gotKey || !keyTested ||
                                    expKeyStr != "00-24-00-00-04-80-00-00-" +
                                    "94-00-00-00-06-02-00-00-" +
                                    "00-24-00-00-52-53-41-31-" +
                                    "00-04-00-00-01-00-01-00-" +
                                    "D9-D9-8B-DF-07-C3-60-FF-" +
                                    "96-C6-25-CC-AC-DF-6F-AF-" +
                                    "F2-6A-B9-B9-AD-FA-44-F9-" +
                                    "FD-F3-93-00-64-33-75-C7-" +
                                    "EA-FF-FE-4B-7D-EE-4D-2D-" +
                                    "7E-AB-A7-96-89-E2-67-E8-" +
                                    "9F-C0-7A-3F-AE-CD-7E-7B-" +
                                    "53-A5-6E-69-30-C6-18-AB-" +
                                    "58-EE-D5-B5-AE-7A-35-9C-" +
                                    "AA-FA-FC-BF-1B-D1-EC-B7-" +
                                    "0F-DB-A1-D7-5A-CF-04-87-" +
                                    "4B-A4-DD-7B-B1-AE-9A-1C-" +
                                    "56-38-24-B1-68-68-4D-89-" +
                                    "5D-C9-48-49-82-12-EA-F4-" +
                                    "A8-A9-C0-8C-CD-70-A8-D9-" +
                                    "C7-40-39-81-2D-DF-70-CA" ||
                                    expTokenStr != "41-33-90-CD-93-05-D8-C7"
                                )
                                {
                                    keyOk = false;
                                }

                                if (!keyOk) break;
                            }
                        }

                        // On failure every download is deleted. If key testing is off on the
                        // system, the user may go on anyway, which keeps the downloads and turns
                        // off the relaunch after updating.
                        if (!keyOk)
                        {
                            if (!silentCheck & gotKey)
                            {
                                if (keyTested)
                                {
                                    UI.Say(Str.JoinNL("Downloaded binaries were corrupted or altered.", "Update was stopped."), true, Err.Dialog, false);
                                }
                                else if (UI.Ask(Str.JoinNL("Key verification is disabled on your system.", "Executables' origin cannot be verified. Continue ?"), true, false))
                                {
                                    runAfter = false;
                                    break;
                                }
                            }

                            for (int m = 0, cnt = updateModules.Count; m < cnt; m++)
                            {
                                Files.Delete(AppPath + updateModules[m], Err.Dialog);
                            }
                            
                            doneUpdate();
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (silentCheck)
                        {
                            doneUpdate(false);
                            return;
                        }

                        if (CheckPause() && !UI.Retry(ex, Trans.Get("Could not download new app version."), false))
                        {
                            doneUpdate(false);
                            return;
                        }

                        continue;
                    }

                    break;
                }

                // A stop request wins before the user is asked to install.
                if (CheckPause(true)) return;

                if (UI.Ask(Trans.Get("New version available. Update now?"), false, false))
                {
                    if (CheckStop()) return;

                    doneUpFile();

                    try
                    {
                        // The updater runs from a copy of the exe and library in a temp folder, so
                        // the files in AppPath can be replaced while it runs.
                        string tempDir = Str.Join(Path.GetTempPath(), Product, Str.DS);
                        string tempPath = tempDir + Product + ".exe";
                        Directory.CreateDirectory(tempDir);

                        // Copy to temp folder to be able to delete app folder on Installer updating

                        System.IO.File.Copy(Exe, tempPath, true);
                        System.IO.File.Copy(AppPath + "PELRIMEX.dll", tempDir + "PELRIMEX.dll", true);
                        if (!WriteAppConfig(tempPath, showErr: Err.Dialog)) { doneUpdate(); return; } //For same app version to update without issues

                        // Install preparation

                        StringBuilder sb = new StringBuilder();

                        // update.txt lines as Run's update() reads them: AppPath, current exe
                        // name, then the downloaded file names.
                        sb.AppendLine(AppPath);
                        sb.AppendLine(Paths.GetName(Exe));

                        bool AddModules(List<string> names)
                        {
                            for (int i = 0, cnt = names.Count; i < cnt; i++)
                            {
                                string module = names[i];

                                if (Files.Missing(AppPath + module))
                                {
                                    UI.Say(Trans.Get("Downloaded update files are missing. Update cancelled."), true, Err.Dialog, false);
                                    return false;
                                }

                                sb.AppendLine(module);
                            }

                            return true;
                        }

                        if (!AddModules(updateNewFilesCount > 0 ? modules : UpdateModules)) { doneUpdate(); return; }
                        
                        // Server-listed modules are also written to delete.txt so the helper
                        // removes existing targets before renaming; otherwise a stale delete.txt
                        // is removed.
                        if (updateNewFilesCount > 0)
                        {
                            if (!Files.WriteText(tempDir + "delete.txt", string.Join(Str.NL, modules), false, Err.Dialog)) { doneUpdate(); return; }
                        }
                        else
                        {
                            Files.Delete(tempDir + "delete.txt", Err.Silent);
                        }

                        if (!Files.WriteText(tempDir + "update.txt", sb.ToString(), false, Err.Dialog)) { doneUpdate(); return; }

                        // Only if the temp copy starts does this instance run BeforeUpdate and
                        // exit, releasing its files for the helper.
                        if (PELRIMEX.Run.Exe(tempPath, runAfter ? "update" : "updateNoRun", Err.Dialog, true))
                        {
                            BeforeUpdate?.Invoke();
                            Application.Exit();
                        }
                    }
                    catch (Exception ex)
                    {
                        UI.Say(ex, Err.Dialog);
                    }
                }
                else
                {
                    // Remove downloaded update files that were not installed

                    if (updateNewFilesCount > 0)
                    {
                        // Declined: the downloaded files are removed and the next check date is
                        // written.
                        for (int i = 0, cnt = updateNewFilesCount; i < cnt; i++)
                        {
                            Files.Delete(AppPath + modules[i], Err.Silent);
                        }
                    }
                    else
                    {
                        for (int i = 0, cnt = UpdateModules.Count; i < cnt; i++)
                        {
                            Files.Delete(AppPath + UpdateModules[i], Err.Silent);
                        }
                    }

                    doneUpFile();
                }

                AppUpdating = false;
            }

            // Set before the thread starts, so a second call returns at once.
            AppUpdating = true;
            Th.Start(update);
        }

        private static bool IsInAppPath(string name)
        {
            // Rejects names that resolve outside AppPath, such as "..\x.dll" or rooted paths, and
            // names that resolve to AppPath itself; invalid paths return false.
            try
            {
                string root = Path.GetFullPath(AppPath);
                string full = Path.GetFullPath(AppPath + name);
                return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool UpLicense()
        {
            // Cleared first, so this runs once per session. Store apps are always licensed.
            // Otherwise the key is read, drive-bound licenses are handled for per-user setups, and
            // limited screen counts register this machine and user as a node.
            SetLicensed = false;

            if (IsStoreApp)
            {
                _Licensed = true;
            }
            else if (!LicenseExpired)
            {
                string nodesDir = DataPathGlobal + "_nodes" + Str.DS;

                LicenseUserMismatch = false;
                if (!_Licensed) ReadLicense(Str.Empty, Err.Show);

                #region Movable license

                // On a lettered drive, a token file named by a hash of volume label, format, size,
                // type, the nodes path and, except on removable drives, the machine ID is created
                // while licensed; a user-mismatched license passes only if that file already
                // exists.
                if (PerUserSettings && AppPath[1] == Ch.VS) //E.g. "D:"
                {
                    try
                    {
                        DriveInfo di = new DriveInfo(Paths.GetDriveName(AppPath));

                        string sn1 = di.VolumeLabel + di.DriveFormat + di.TotalSize.ToString() + Str.N((int)di.DriveType);

                        string licensesSdDir = Str.Join(nodesDir, "LDs", Str.DS);

                        string idStr = Str.Join(sn1, licensesSdDir.Substring(1), di.DriveType != DriveType.Removable ? Env.MachineID : Str.Empty);
                        string path = Str.Join(licensesSdDir, Str.HexFromBytes(Hash.B2.Get(Str.ToBytes(idStr), 16), false), ".txt");

                        if (_Licensed)
                        {
                            Files.Create(path, Err.Show);
                        }
                        else if (LicenseUserMismatch)
                        {
                            _Licensed = Files.Is(path);
                        }
                    }
                    catch (Exception ex)
                    {
                        UI.Say(ex, Err.Show);
                    }
                }

                #endregion

                #region Multiple screens (remote use)

                if (_Licensed)
                {
                    // Node counting starts once, only for a limited screen count and only after
                    // AppSett.dat exists.
                    if (LicenseScreensCount < int.MaxValue && NodesTimer == null)
                    {
                        //Check only if app was set up
                        if (Files.Is(AppPath + "AppSett.dat"))
                        {
                            #region Check if license is valid for number of machines nodes

                            try
                            {
                                // Get node paths

                                string pelrimexDir = Str.Join(nodesDir, "PelriMex", Str.DS);
                                string qnDir = Str.Join(nodesDir, "Qs", Str.DS);
                                // Node name is machine ID, dash, upper-case user and ".dat"; the
                                // same name is used in both node folders.
                                string id = Str.Join(Env.MachineID, Str.DASH, Env.User.ToUpper(), ".dat");

                                try
                                {
                                    // Opening fails while another process holds this node's file,
                                    // which revokes the license.
                                    ActiveStream = Files.BW(pelrimexDir + id, false); // Kept open for the app's lifetime
                                }
                                catch (Exception) // It's opened & really active or is leftover before crash
                                {
                                    return RevokeLicense();
                                }

                                // Failing to list the marker folder revokes the license; files
                                // held open by running instances survive the deletes.
                                if (Folders.GetFiles(pelrimexDir, ".dat", out List<string> idf, out int c1, false, Err.Show))
                                {
                                    for (int i = 0; i < c1; i++)
                                    {
                                        Files.Delete(idf[i], Err.Silent); //There will be blocked files that will be ignored
                                    }
                                }
                                else
                                {
                                    return RevokeLicense();
                                }

                                void wn()
                                {
                                    if (WriteQn(false)) CountMachinePelriMex();
                                }

                                // Write node

                                bool WriteQn(bool firstWrite)
                                {
                                    // Timer writes need the heartbeat file to still exist; each
                                    // heartbeat is the UTC time in binary form.
                                    if (!firstWrite && Files.Missing(qnDir + id)) return RevokeLicense();

                                    using (BinaryWriter bwqn = Data.BW())
                                    {
                                        bwqn.Write(DateTime.UtcNow.ToBinary());

                                        if (!Try.WriteBW(bwqn, qnDir + id, Err.Silent, false)) return RevokeLicense();
                                    }

                                    return true;
                                }

                                // Count nodes

                                bool CountMachinePelriMex()
                                {
                                    if (Folders.GetFiles(qnDir, ".dat", out List<string> qf, out int qc, false, Err.Show))
                                    {
                                        const int QutFirstWriteMinutes = 12;

                                        // A node counts as active if its heartbeat is under 12
                                        // minutes old, e.g. at 10:30 UTC only writes after 10:18
                                        // count.
                                        DateTime now = DateTime.UtcNow - TimeSpan.FromMinutes(QutFirstWriteMinutes);

                                        int cr = 0;

                                        for (int i = 0; i < qc; i++)
                                        {
                                            // A marker that can be deleted belongs to an ended
                                            // instance, so its heartbeat is removed and not
                                            // counted; this instance's marker is held by
                                            // ActiveStream and always counts.
                                            if (Files.Delete(pelrimexDir + Paths.GetName(qf[i]), Err.Silent))
                                            {
                                                Files.Delete(qf[i], Err.Silent);
                                            }
                                            else
                                            {
                                                // Get last write DateTime
                                                BinaryReader br1 = Try.BinaryReader(qf[i], out bool wasOk, Err.Show);
                                                using (br1)
                                                {
                                                    if (wasOk)
                                                    {
                                                        DateTime lastWrite = DateTime.FromBinary(br1.ReadInt64());

                                                        // Less than 12 minutes since last write
                                                        if (lastWrite > now) cr++;
                                                    }
                                                    else
                                                    {
                                                        return RevokeLicense();
                                                    }
                                                }
                                            }
                                        }

                                        // Passes when active nodes do not exceed the licensed
                                        // screens, e.g. 3 active with 3 screens passes, 4 revokes
                                        // with a message.
                                        return cr <= LicenseScreensCount || RevokeLicense(true);
                                    }

                                    return RevokeLicense();
                                }

                                // The first heartbeat and count must pass before the periodic
                                // timer starts.
                                if (WriteQn(true) && CountMachinePelriMex())
                                {
                                    NodesTimer = Timers.Run(600, wn, false, true);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any unexpected error during the node checks leaves the app
                                // unlicensed.
                                _Licensed = false;
                                UI.Say(ex, Trans.Get("License verification failed."), Err.Show);
                            }
                            #endregion
                        }
                    }
                }

                #endregion

            }

            return _Licensed;
        }

        public static bool WriteLicense(string file, string appID, string client, int clientID = 0, int revision = 0, int days = 0, int screens = int.MaxValue, string licenseArgs = "", string[] userNames = null, Err showErr = Err.Dialog)
        {
            // Version 1 layout: client ID, revision only when the ID is above 0, args, days, start
            // time only when days are above 0, client, screens, then a short user count and the
            // names. {"?"} writes -1, which ReadLicense turns into the first reader's user name.
            // Encryption uses the appID bytes as key.
            using (BinaryWriter bw = Data.BW())
            {
                return Try.Write(bw,

                delegate
                {
                    bw.Write(clientID);

                    if (clientID > 0) bw.Write(revision);

                    bw.Write(licenseArgs);
                    bw.Write(days);

                    if (days > 0) bw.Write(Time.StartTime.ToBinary());

                    bw.Write(client);
                    bw.Write(screens);

                    if (userNames == null)
                    {
                        bw.Write((short)0);
                    }
                    else
                    {
                        int cnt = userNames.Length;
                        if (cnt == 0)
                        {
                            bw.Write((short)0);
                        }
                        else if (userNames[0] == "?")
                        {
                            bw.Write((short)-1);
                        }
                        else
                        {
                            bw.Write((short)cnt);
                            for (int i = 0; i < cnt; i++)
                            {
                                bw.Write(userNames[i]);
                            }
                        }
                    }
                },

                file, 1, showErr, crossUseID: Paths.GetName(file) + appID, encr: EncryptionType.SafeText, key: Str.ToBytes(appID));
            }
        }

        private static bool WriteLicense(string file, Err showErr = Err.Dialog)
        {
            // Writes the current license fields in the same version-1 layout, with AppID as
            // cross-use suffix and key.
            using (BinaryWriter bw = Data.BW())
            {
                return Try.Write(bw,

                delegate
                {
                    bw.Write(LicenseClientID);

                    if (LicenseClientID > 0) bw.Write(LicenseRevision);

                    bw.Write(LicenseArgs);
                    bw.Write(LicenseDays);

                    if (LicenseDays > 0) bw.Write(LicenseStart.ToBinary());

                    bw.Write(LicenseClient);
                    bw.Write(LicenseScreensCount);

                    if (LicenseUserNames == null)
                    {
                        bw.Write((short)0);
                    }
                    else
                    {
                        int cnt = LicenseUserNames.Length;
                        bw.Write((short)cnt);

                        for (int i = 0; i < cnt; i++)
                        {
                            bw.Write(LicenseUserNames[i]);
                        }
                    }
                },

                file, 1, showErr, crossUseID: Paths.GetName(file) + AppID, encr: EncryptionType.SafeText, key: Str.ToBytes(AppID));
            }
        }

        private static bool ReadLicense(string file, Err showErr = Err.Dialog)
        {
            // An empty file means the default "<AppPath><Product>.key", or the first .key file
            // found when that is missing. Reads versions 0 and 1, sets every license field and
            // _Licensed, and returns false only when no usable file exists, the format is refused
            // or a first-use user binding cannot be saved.
            string FailedText() => Trans.Get("Failed to read license information.");

            string oldFile = Str.Empty;

            if (Str.IsEmpty(file))
            {
                file = Str.Join(AppPath, Product, ".key");

                if (Files.Missing(file))
                {
                    if (Folders.GetFirstFile(AppPath, ".key", out oldFile, showErr))
                    {
                        file = oldFile;
                    }
                    else
                    {
                        return _Licensed = false;
                    }
                }
            }

            using (BinaryReader br = Try.BR(file, out int failed, 1, Err.Silent))
            {
                // Statuses other than 0 or 1 are errors; only an existing file's error is shown,
                // with its code.
                if (failed < 0 || failed > 1)
                {
                    if (Try.FileExists(failed)) UI.Say(Str.Join(FailedText(), Str.SP, Trans.Get("Error code:"), Str.SP, failed.ToString()), true, showErr, false);
                    
                    return _Licensed = false;
                }

                if (failed == 1)
                {
                    LicenseClientID = br.ReadInt32();
                    LicenseRevision = LicenseClientID > 0 ? br.ReadInt32() : 0;
                    LicenseArgs = br.ReadString();
                }
                else
                {
                    LicenseClientID = LicenseRevision = 0;
                    LicenseArgs = Str.Empty;
                }

                // Version 0 stores the day count in a byte, version 1 in an int.
                LicenseDays = failed == 0 ? br.ReadByte() : br.ReadInt32();

                if (LicenseDays == 0)
                {
                    LicenseStart = DateTime.MinValue;
                    _Licensed = true;
                }
                else
                {
                    LicenseStart = DateTime.FromBinary(br.ReadInt64()) - TimeSpan.FromDays(1);
                    _Licensed = CheckLicenseExpired() == false;
                }

                LicenseClient = br.ReadString();
                LicenseScreensCount = br.ReadInt32();

                // User binding is read only while still licensed, and for version 0 only if more
                // data follows.
                if (_Licensed && (failed == 1 || Data.NotEOS(br)))
                {
                    if (failed == 1) // File version 1
                    {
                        short count = br.ReadInt16();

                        // -1 binds the license to the user who reads it first; the key is
                        // rewritten with that user, right away for the default file or by the
                        // rename step below for an old file.
                        if (count == -1)
                        {
                            LicenseUserNames = new string[] { Env.User };

                            if (!(Str.NotEmpty(oldFile) || WriteLicense(file))) return _Licensed = false;
                        }
                        else if (count == 0)
                        {
                            LicenseUserNames = null;
                        }
                        else if (count > 0)
                        {
                            LicenseUserNames = new string[count];

                            for (int i = 0; i < count; i++)
                            {
                                LicenseUserNames[i] = br.ReadString();
                            }

                            // With a list, only listed users are licensed; others set
                            // LicenseUserMismatch for the drive-token check in UpLicense.
                            _Licensed = false;

                            for (int i = 0; i < count; i++)
                            {
                                if (LicenseUserNames[i] == Env.User)
                                {
                                    _Licensed = true;
                                    break;
                                }
                            }

                            LicenseUserMismatch = !_Licensed;
                        }
                    }
                    else // File version 0
                    {
                        LicenseUserNames = new string[] { br.ReadString() };

                        if (Str.IsEmpty(LicenseUserNames[0]))
                        {
                            LicenseUserNames[0] = Env.User;

                            if (!(Str.NotEmpty(oldFile) || WriteLicense(file))) return _Licensed = false;
                        }
                        else
                        {
                            _Licensed = LicenseUserNames[0] == Env.User;
                            LicenseUserMismatch = !_Licensed;
                        }
                    }
                }
                else
                {
                    LicenseUserNames = null;
                }
            }

            // A key found under another name is rewritten under the default name, and the old file
            // is deleted once that succeeds.
            if (Str.NotEmpty(oldFile))
            {
                if (WriteLicense(Str.Join(AppPath, Product, ".key"), Err.Silent))
                    Files.Delete(oldFile, Err.Silent);
            }

            return true;
        }

    #endregion

        private static void OnExit(bool crash = false)
        {
            // On a crash the timer and file cleanup is skipped. OnExit can run more than once,
            // from ThreadExit, ApplicationExit and the end of Run; removing a handler that is not
            // attached does nothing.
            if (!crash)
            {
                Timers.Dispose();
                Files.Unlock();
            }

            SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;
            SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            Application.ThreadException -= Application_ThreadException;
            Application.ThreadExit -= Application_Exit;
            Application.ApplicationExit -= Application_Exit;

            LockStart?.Dispose();
            LockStartPath?.Dispose();
            UI.NIcon?.Dispose();
        }

    #region SysEvents
        
        public static void SysEvents(MethodInvoker w_powerModeChanged = null, MethodInvoker w_sessionEnding = null, MethodInvoker w_sessionSwitch = null, MethodInvoker w_displaySettingsChanged = null)
        {
            // Replaces all four callbacks at once; a null argument clears one set earlier.
            w_PowerModeChanged = w_powerModeChanged;
            w_SessionEnding = w_sessionEnding;
            w_SessionSwitch = w_sessionSwitch;
            w_DisplaySettingsChanged = w_displaySettingsChanged;
        }

        private static void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            SysEvents_SessionSwitchReason = e.Reason;
            w_SessionSwitch?.Invoke();
        }

        private static void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            // Cancel is reset to false before returning, so the session end is never blocked;
            // OnLogin.dat makes the next start count as on login.
            e.Cancel = true;

            if (!IsModule) Files.Create(File("OnLogin.dat"), showErr: Err.Silent);

            SysEvents_SessionEndReason = e.Reason;
            w_SessionEnding?.Invoke();

            e.Cancel = false;
        }

        private static void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Suspend pauses timers; resume turns off the sleep timer, reloads shared settings
            // when syncing, checks trial expiry and restarts timers. StatusChange returns before
            // the mode is stored or the callback runs.
            if (e.Mode == PowerModes.Suspend)
            {
                Timers.Suspend();
            }
            else if (e.Mode == PowerModes.Resume)
            {
                if (Env.TimerSleep != null) Env.TimerSleep.Enabled = false;

                if (SyncSharedData) UpSet?.Invoke();

                CheckLicenseExpired();
                Timers.Resume();
            }
            else if (e.Mode == PowerModes.StatusChange)
            {
                return;
            }

            SysEvents_PowerMode = e.Mode;
            w_PowerModeChanged?.Invoke();
        }

        private static void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            void w_update()
            {
                UI.UpdateFormsLocation();
                UI.UpdateFonts();
            }

            // Both values are reset to 0, and the main instance restarts one reusable timer that
            // runs w_update to move forms and refresh fonts.
            UI.ScreenCount = 0;
            UI.PrimaryScreenScalingFactor = 0;

            if (!IsModule)
            {
                if (UpInterfaceTimer == null) UpInterfaceTimer = Timers.JustNew(w_update, true);
                Timers.Reset(UpInterfaceTimer);
            }

            w_DisplaySettingsChanged?.Invoke();
        }

        private static void Application_Exit(object sender, EventArgs e)
        {
            OnExit();
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e) => ReportCrash(e.Exception);

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // A thrown object that is not an Exception cannot go through ReportCrash, so resources
            // are released and the raw object is shown instead.
            if (e.ExceptionObject is Exception ex)
            {
                ReportCrash(ex);
            }
            else
            {
                OnExit(true);
                UI.Say(string.Format("{0} crashed with error code: {1}", Product, e.ExceptionObject), true, Err.Dialog, false);
            }
        }

        internal static void ReportCrash(Exception ex)
        {
            // Releases resources first, offers the report with the support contact and a default
            // log name in DataPath or the desktop stamped with the current time, then exits with
            // code 1.
            OnExit(true);

            string defDir = Paths.TryDir(DataPath, Paths.Desktop) + Product + " crash log " + Time.ToStr(DateTime.Now, true) + ".txt";

            UI.Say(ex, Product + " crashed. Send this to " + SupportEmail, Err.Dialog, defDir);

            Environment.Exit(1);
        }

    #endregion
    }
}
