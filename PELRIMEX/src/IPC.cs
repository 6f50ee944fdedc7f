using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PELRIMEX.Interface;
using PELRIMEX.IO;
using PELRIMEX.Translate;

namespace PELRIMEX
{
    /// <summary>
    /// A class that enables communication just by creating files with specific names.
    /// </summary>
    public static class IPC
    {
        /// <summary>
        /// Guards ActiveNames and the timer restart in CanFire, so FileSystemWatcher callbacks
        /// on different threads do not check and add names at the same time.
        /// </summary>
        static readonly object Obj = new object();
        /// <summary>
        /// Whether this class is enabled.
        /// </summary>
        public static bool Enabled = false;

        /// <summary>
        /// Relative names of files already reported in the current burst. Every match adds its name
        /// here and later events with the same name are refused, until TimerIPC_Tick clears the
        /// list.
        /// </summary>
        static List<string> ActiveNames;

        /// <summary>
        /// A thread pool timer, so it ticks whichever thread starts it, even a watcher callback's
        /// thread that has no message loop. Tick runs on a pool thread and clears the list under
        /// Obj.
        /// </summary>
        static System.Timers.Timer TimerIPC;

        /// <summary>
        /// Must run before any other member, because CanFire and TimerIPC_Tick use TimerIPC and
        /// ActiveNames, which are only created here. Setting Enabled to true is the last step,
        /// so the class switches on only after both objects exist.
        /// </summary>
        internal static bool Init()
        {
            ActiveNames = new List<string>();
            // The list of handled names lives for 500 ms after the last event that reached
            // CanFire.
            TimerIPC = new System.Timers.Timer() { Interval = 500 };
            TimerIPC.Elapsed += TimerIPC_Tick;

            return Enabled = true;
        }

        /// <summary>
        /// Any call while enabled restarts the 500 ms window. A steady stream of events less than
        /// 500 ms apart therefore keeps the handled list from being cleared at all.
        /// </summary>
        static bool CanFire()
        {
            if (!Enabled) { return false; }
            // Setting Enabled to false and then true is how the timer restarts its
            // interval. Setting it to true alone would not reset a timer that is already running.
            if (TimerIPC.Enabled)
            {
                TimerIPC.Enabled = false;
                TimerIPC.Enabled = true;
            }
            else { TimerIPC.Enabled = true; }

            return true;
        }
        #region Pause - Resume
        /// <summary>
        /// Pauses this class.
        /// </summary>
        public static void Pause() { Enabled = false; }
        /// <summary>
        /// Reume this class, after a pause was called. A class that Init never set up (data not on
        /// NTFS) stays disabled.
        /// </summary>
        public static void Resume() { Enabled = TimerIPC != null; }
        #endregion

        #region Static paths
        /// <summary>
        /// The path is the shared settings folder plus the relative name from GetName. For example,
        /// id "Start" becomes SettPathGlobal + "IPC" + Str.DS + "Start_" + user id + ".dat".
        /// </summary>
        internal static string GetFile(string id, string extWithoutDot, bool global = false)
        {
            return Sett.SettPathGlobal + GetName(id, extWithoutDot, global);
        }
        internal static string GetFile(string id, bool global = false)
        {
            return GetFile(id, "dat", global);
        }
        #endregion

        /// <summary>
        /// There are three name forms. A leading Str.DS is dropped and neither the "IPC" folder nor
        /// the user id is added. An id that already contains Str.DS keeps its own folder. A plain
        /// id goes into the "IPC" folder. Unless global is true, the user id is put between the id
        /// and the extension.
        /// </summary>
        internal static string GetName(string id, string extWithoutDot, bool global = false)
        {
            // This branch ignores global, so the name is the same for every user.
            if (id.StartsWith(Str.DS))
            {
                return Str.Join(id.Substring(1), ".", extWithoutDot);
            }
            else if (id.Contains(Str.DS))
            {
                return Str.Join(id, global ? ("." + extWithoutDot) : Str.Join(Str.US, Sett.UserID, ".", extWithoutDot));
            }
            else
            {
                return Str.Join("IPC", Str.DS, id, global ? ("." + extWithoutDot) : Str.Join(Str.US, Sett.UserID, ".", extWithoutDot));
            }
        }
        internal static string GetName(string id, bool global = false)
        {
            return GetName(id, "dat", global);
        }
        /// <summary>
        /// These overloads always return true. They exist only so that GetName can sit inside the
        /// &amp;&amp; chains in Is.
        /// </summary>
        internal static bool GetName(string id, string extWithoutDot, out string name, bool global = false)
        {
            name = GetName(id, extWithoutDot, global);
            return true;
        }
        internal static bool GetName(string id, out string name, bool global = false)
        {
            name = GetName(id, "dat", global);
            return true;
        }

        #region Creation
        /// <summary>
        /// Creates a file with a given IPC ID. The user id is automatically saved with it. The native string must be english.
        /// </summary>
        /// <param name="id">The ID of this file for communication. The user id is automatically added after the ID (Separated by an underscore).</param>
        public static bool Send(string id, string failureMessage)
        {
            try
            {
                // On a failed check, this overload shows failureMessage itself. The Err overloads
                // below return false without a message of their own.
                if (Sett.RunsOnNTFS(Err.Dialog))
                {
                    // If the app is running elsewhere, no file is created, and the method returns
                    // whatever SayAppRunsElsewhere returns.
                    if (Sett.RunsElsewhere) { return UI.SayAppRunsElsewhere(Err.Dialog); }

                    string path = GetFile(id);
                    string dir = Paths.GetDir(path);
                    // The receiver watches for a new file, so the folder must exist before
                    // File.Create can make the file.
                    if (!Directory.Exists(dir)) { Directory.CreateDirectory(dir); }

                    // The file is empty: its name alone is the signal. The using block closes the
                    // handle at once, so the receiver can open the file.
                    using (File.Create(path)) { return true; }
                }
                else
                {
                    if (failureMessage.NotEmpty()) { UI.Say(failureMessage); }
                    return false;
                }
            }
            catch (Exception e) { UI.Say(e, failureMessage); return false; }
        }
        /// <summary>
        /// Creates a file so that only 1 instance of a program is running. The native string must be english.
        /// </summary>
        public static bool SendAppRuns()
        {
            // Creates the per-user "Start" signal. Another instance watching the folder can take
            // its appearance as a sign that a second copy was launched.
            return Send("Start", Trans.Get("Another instance is already running."));
        }

        /// <summary>
        /// Creates a file with a given IPC ID that is accessible to all users of this machine. The native string must be english.
        /// </summary>
        /// <param name="id">The ID of this file for communication. The user id is not automatically added after the ID, so you can control it by yourself if needed.</param>
        public static bool SendGlobal(string id, string failureMessage)
        {
            try
            {
                if (Sett.RunsOnNTFS(Err.Dialog))
                {
                    if (Sett.RunsElsewhere) { return UI.SayAppRunsElsewhere(Err.Dialog); }

                    // global is true, so the user id is left out. Every user's process that
                    // watches the folder sees the same file name.
                    string path = GetFile(id, true);
                    string dir = Paths.GetDir(path);
                    if (!Directory.Exists(dir)) { Directory.CreateDirectory(dir); }

                    using (File.Create(path)) { return true; }
                }
                else
                {
                    if (failureMessage.NotEmpty()) { UI.Say(failureMessage); }
                    return false;
                }
            }
            catch (Exception e) { UI.Say(e, failureMessage); return false; }
        }

        /// <summary>
        /// Creates a file with a given IPC ID. The user id is automatically saved with it.
        /// </summary>
        /// <param name="id">The ID of this file for communication. The user id is automatically added after the ID (Separated by an underscore).</param>
        public static bool Send(string id, Err showErr = Err.Dialog)
        {
            if (Sett.RunsOnNTFS(showErr))
            {
                if (Sett.RunsElsewhere) { return UI.SayAppRunsElsewhere(showErr); }

                // Unlike the overloads above, folder creation and errors are left to Files.Write,
                // and showErr controls how failures are reported.
                return Files.Write(GetFile(id), showErr);
            }
            else { return false; }
        }
        /// <summary>
        /// Creates a file with a given IPC ID that is accessible to all users of this machine.
        /// </summary>
        /// <param name="id">The ID of this file for communication. The user id is not automatically added after the ID, so you can control it by yourself if needed.</param>
        public static bool SendGlobal(string id, Err showErr = Err.Dialog)
        {
            if (Sett.RunsOnNTFS(showErr))
            {
                if (Sett.RunsElsewhere) { return UI.SayAppRunsElsewhere(showErr); }

                return Files.Write(GetFile(id, true), showErr);
            }
            else { return false; }
        }

        /// <summary>
        /// Creates a file with a given IPC ID and the specified text. The user id is automatically saved with it.
        /// </summary>
        /// <param name="id">The ID of this file for communication. The user id is automatically added after the ID (Separated by an underscore).</param>
        public static bool SendText(string id, string text, Err showErr = Err.Dialog)
        {
            if (Sett.RunsOnNTFS(showErr))
            {
                if (Sett.RunsElsewhere) { return UI.SayAppRunsElsewhere(showErr); }

                // The text is written as the file content. The receiver reads it back through the
                // Is or Any overloads that return text.
                return Files.WriteText(GetFile(id), text, false, showErr);
            }
            else { return false; }
        }
        /// <summary>
        /// Creates a file with a given IPC ID that is accessible to all users of this machine and the specified text.
        /// </summary>
        /// <param name="id">The ID of this file for communication. The user id is not automatically added after the ID, so you can control it by yourself if needed.</param>
        public static bool SendTextGlobal(string id, string text, Err showErr = Err.Dialog)
        {
            if (Sett.RunsOnNTFS(showErr))
            {
                if (Sett.RunsElsewhere) { return UI.SayAppRunsElsewhere(showErr); }

                return Files.WriteText(GetFile(id, true), text, false, showErr);
            }
            else { return false; }
        }
        #endregion

        #region Validation
        #region GetID
        /// <summary>
        /// Gets the ID from a file IPC was sent.
        /// </summary>
        /// <param name="global">
        /// <para>When 'true', looks for a global ID file.</para>
        /// <para>When 'false', looks for an ID only on your own ID file.</para>
        /// </param>
        /// <param name="dirName">If the ID file name contains a directory at the beginning, like "My Dir\ID_user.dat", dirName will contain "My Dir" and GetID will return "ID".</param>
        /// <returns>'true' if a new ID was found, 'false' otherwise.</returns>
        public static bool GetID(FileSystemEventArgs e, out string dirName, out string id, bool global = false)
        {
            // Both out values are empty on every path that returns false.
            dirName = id = Str.Empty;

            lock (Obj)
            {
                #region CanFire
                // When the class is paused, nothing is matched, but the handled list is also not
                // refreshed.
                if (CanFire())
                {
                    string name = e.Name;

                    // Only the first Str.DS splits off the folder, so a deeper path such as "A" +
                    // Str.DS + "B" + Str.DS + "x_u.dat" gives dirName "A", and the rest stays in
                    // the name.
                    int index = name.IndexOf(Str.DS);
                    if (index > -1)
                    {
                        dirName = name.Substring(0, index);
                        name = name.Substring(index + 1);
                    }

                    // For a per-user file, the user id is part of the search string. Files of
                    // other users, or global files, then give -1 and are not reported. For a
                    // global file, the last dot cuts off the extension, so "Stop.dat" gives id
                    // "Stop".
                    index = name.LastIndexOf(global ? "." : (Str.US + Sett.UserID + "."));
                    if (index > -1)
                    {
                        // The id is set even when the name was already handled, so a false result
                        // can still come with a filled id.
                        id = name.Substring(0, index);

                        // The handled list is keyed by the full relative name, including the
                        // folder. The same file name in two folders counts as two signals.
                        if (!ActiveNames.Contains(e.Name))
                        {
                            ActiveNames.Add(e.Name);
                            // The watcher can raise several events for one file creation. This
                            // records the name so that only the first one within the 500 ms window
                            // returns true.
                            return true;
                        }
                    }
                }
                #endregion
            }
            return false;
        }
        /// <summary>
        /// Gets the ID from a file IPC was sent.
        /// </summary>
        /// <param name="global">
        /// <para>When 'true', looks for a global ID file.</para>
        /// <para>When 'false', looks for an ID only on your own ID file.</para>
        /// </param>
        /// <param name="dirName">If the ID file name contains a directory at the beginning, like "My Dir\ID_user.dat", dirName will contain "My Dir" and GetID will return "ID".</param>
        /// <returns>The ID of a file if found, an empty string otherwise.</returns>
        public static string GetID(FileSystemEventArgs e, out string dirName, bool global = false)
        {
            dirName = Str.Empty;

            lock (Obj)
            {
                #region CanFire
                if (CanFire())
                {
                    string name = e.Name;

                    int index = name.IndexOf(Str.DS);
                    if (index > -1)
                    {
                        dirName = name.Substring(0, index);
                        name = name.Substring(index + 1);
                    }

                    index = name.LastIndexOf(global ? "." : (Str.US + Sett.UserID + "."));
                    if (index > -1)
                    {
                        // Unlike the bool overload, an id found in an already handled name is not
                        // returned. The result is empty on every path that returns false.
                        name = name.Substring(0, index);

                        if (!ActiveNames.Contains(e.Name))
                        {
                            ActiveNames.Add(e.Name);
                            return name;
                        }
                    }
                }
                #endregion
            }
            return Str.Empty;
        }
        /// <summary>
        /// Gets the ID from a file IPC was sent.
        /// </summary>
        /// <param name="global">
        /// <para>When 'true', looks for a global ID file.</para>
        /// <para>When 'false', looks for an ID only on your own ID file.</para>
        /// </param>
        /// <returns>The ID of a file if found, an empty string otherwise.</returns>
        public static string GetID(FileSystemEventArgs e, bool global = false)
        {
            string dirName;
            return GetID(e, out dirName, global);
        }
        #endregion

        /// <summary>
        /// Excludes a given path from being fired.
        /// </summary>
        /// <param name="path">The path of the file to skip. If it starts with the GlobalSettPath path, that part is removed. The rest of the string(path) is added to an internal list, so any file creation equal to the path will be skipped.</param>
        public static void SkipFile(string path)
        {
            lock (Obj)
            {
                #region CanFire
                if (CanFire())
                {
                    // This stores the path relative to the settings folder, the same form e.Name
                    // has. Because the window restarts here, the skip lasts about 500 ms after the
                    // last event.
                    ActiveNames.Add(path.Remove(Sett.SettPathGlobal, true));
                }
                #endregion
            }
        }
        /// <summary>
        /// Checks whether the file created was the specified IPC file.
        /// </summary>
        /// <param name="global">
        /// <para>When 'true', looks for a global ID file.</para>
        /// <para>When 'false', looks for an ID only on your own ID file.</para>
        /// </param>
        public static bool Is(FileSystemEventArgs e, string id, string extWithoutDot, bool global = false)
        {
            lock (Obj)
            {
                #region CanFire
                string name;
                // The order matters: CanFire runs first so every event restarts the window. The
                // name is compared with e.Name ignoring case, and the built name is only recorded
                // after it matched.
                if (CanFire() && GetName(id, extWithoutDot, out name, global) && e.Name.Equal(name, true) && !ActiveNames.Contains(name))
                {
                    ActiveNames.Add(name);
                    return true;
                }
                #endregion
            }
            return false;
        }
        /// <summary>
        /// Checks whether the file created was the specified IPC file.
        /// </summary>
        /// <param name="global">
        /// <para>When 'true', looks for a global ID file.</para>
        /// <para>When 'false', looks for an ID only on your own ID file.</para>
        /// </param>
        public static bool Is(FileSystemEventArgs e, string id, bool global = false)
        {
            lock (Obj)
            {
                #region CanFire
                string name;
                if (CanFire() && GetName(id, out name, global) && e.Name.Equal(name, true) && !ActiveNames.Contains(name))
                {
                    ActiveNames.Add(name);
                    return true;
                }
                #endregion
            }
            return false;
        }
        /// <summary>
        /// Checks whether the file created was the specified IPC file.
        /// </summary>
        /// <param name="global">
        /// <para>When 'true', looks for a global ID file.</para>
        /// <para>When 'false', looks for an ID only on your own ID file.</para>
        /// </param>
        public static bool Is(FileSystemEventArgs e, string id, string extWithoutDot, out string text, out bool success, bool global = false, Err showErr = Err.Dialog)
        {
            lock (Obj)
            {
                #region CanFire
                string name;
                // The name is recorded before reading, so a failed read still consumes the signal.
                // Repeat events in the same window will not try the read again.
                if (CanFire() && GetName(id, extWithoutDot, out name, global) && e.Name.Equal(name, true) && !ActiveNames.Contains(name))
                {
                    ActiveNames.Add(name);
                    // true here means the file matched. success shows separately whether its text
                    // could be read.
                    success = Files.ReadText(e.FullPath, out text, showErr);
                    return true;
                }
                #endregion
            }
            text = Str.Empty;
            // No match gives an empty text and success false.
            return success = false;
        }
        /// <summary>
        /// Checks whether the file created was the specified IPC file.
        /// </summary>
        /// <param name="global">
        /// <para>When 'true', looks for a global ID file.</para>
        /// <para>When 'false', looks for an ID only on your own ID file.</para>
        /// </param>
        public static bool Is(FileSystemEventArgs e, string id, string extWithoutDot, out string text, bool global = false, Err showErr = Err.Dialog)
        {
            bool success;
            return Is(e, id, extWithoutDot, out text, out success, global, showErr);
        }
        /// <summary>
        /// Checks whether the file created was the specified IPC file.
        /// </summary>
        /// <param name="global">
        /// <para>When 'true', looks for a global ID file.</para>
        /// <para>When 'false', looks for an ID only on your own ID file.</para>
        /// </param>
        public static bool Is(FileSystemEventArgs e, string id, out string text, out bool success, bool global = false, Err showErr = Err.Dialog)
        {
            lock (Obj)
            {
                #region CanFire
                string name;
                if (CanFire() && GetName(id, out name, global) && e.Name.Equal(name, true) && !ActiveNames.Contains(name))
                {
                    ActiveNames.Add(name);
                    success = Files.ReadText(e.FullPath, out text, showErr);
                    return true;
                }
                #endregion
            }
            text = Str.Empty;
            return success = false;
        }
        /// <summary>
        /// Checks whether the file created was the specified IPC file.
        /// </summary>
        /// <param name="global">
        /// <para>When 'true', looks for a global ID file.</para>
        /// <para>When 'false', looks for an ID only on your own ID file.</para>
        /// </param>
        public static bool Is(FileSystemEventArgs e, string id, out string text, bool global = false, Err showErr = Err.Dialog)
        {
            bool success;
            return Is(e, id, out text, out success, global, showErr);
        }

        /// <summary>
        /// Checks whether the file created was any of the specified IPC files.
        /// </summary>
        public static bool Are(FileSystemEventArgs e, params string[] ipcIDs)
        {
            // Ids are tried in order, and the first match stops the loop. Each Is call
            // restarts the window even when it does not match.
            for (int a = 0, b = ipcIDs.Length; a < b; a++)
            {
                if (Is(e, ipcIDs[a])) { return true; }
            }

            return false;
        }
        /// <summary>
        /// Checks whether the file created was any of the specified IPC files.
        /// </summary>
        public static bool Are(FileSystemEventArgs e, out string text, Err showErr, params string[] ipcIDs)
        {
            bool success;
            return Are(e, out text, out success, showErr, ipcIDs);
        }
        /// <summary>
        /// Checks whether the file created was any of the specified IPC files.
        /// </summary>
        public static bool Are(FileSystemEventArgs e, out string text, out bool success, Err showErr, params string[] ipcIDs)
        {
            for (int a = 0, b = ipcIDs.Length; a < b; a++)
            {
                // Always matches per-user names. Ids meant to be global need AreGlobal.
                if (Is(e, ipcIDs[a], out text, out success, false, showErr)) { return true; }
            }

            text = Str.Empty;
            return success = false;
        }

        /// <summary>
        /// Checks whether the file created was any of the specified IPC files.
        /// </summary>
        public static bool AreGlobal(FileSystemEventArgs e, params string[] ipcIDs)
        {
            for (int a = 0, b = ipcIDs.Length; a < b; a++)
            {
                if (Is(e, ipcIDs[a], true)) { return true; }
            }

            return false;
        }
        /// <summary>
        /// Checks whether the file created was any of the specified IPC files.
        /// </summary>
        public static bool AreGlobal(FileSystemEventArgs e, out string text, Err showErr, params string[] ipcIDs)
        {
            // The text is only set from the first matching id. If the read fails, this still
            // returns true.
            for (int a = 0, b = ipcIDs.Length; a < b; a++)
            {
                if (Is(e, ipcIDs[a], out text, true, showErr)) { return true; }
            }

            text = Str.Empty;
            return false;
        }

        /// <summary>
        /// Checks whether the file created is inside the specified directory, optionally gets the file name without the extension.
        /// </summary>
        public static bool Any(FileSystemEventArgs e, string dir, out string fileNameWithoutExt, string extWithoutDot)
        {
            lock (Obj)
            {
                #region CanFire
                // The folder is matched as a prefix of e.Name and the extension as a suffix,
                // ignoring case. A file in a subfolder of dir also matches.
                if (CanFire() && !ActiveNames.Contains(e.Name) && e.Name.StartsAndEndsWith(dir + Str.DS, "." + extWithoutDot, true))
                {
                    ActiveNames.Add(e.Name);
                    fileNameWithoutExt = Paths.GetNameWithoutExt(e.Name);
                    return true;
                }
                #endregion
            }
            fileNameWithoutExt = Str.Empty;
            return false;
        }
        /// <summary>
        /// Checks whether the file created is inside the specified directory, optionally gets the file name without the '.txt' extension.
        /// </summary>
        public static bool Any(FileSystemEventArgs e, string dir, out string fileNameWithoutExt)
        {
            return Any(e, dir, out fileNameWithoutExt, "txt");
        }
        /// <summary>
        /// Checks whether the file created is inside the specified directory, optionally gets the file content..
        /// </summary>
        public static bool Any(FileSystemEventArgs e, string dir, out string fileNameWithoutExt, out string text, out bool success, Err showErr = Err.Dialog)
        {
            lock (Obj)
            {
                #region CanFire
                if (CanFire() && !ActiveNames.Contains(e.Name) && e.Name.StartsAndEndsWith(dir + Str.DS, ".txt", true))
                {
                    ActiveNames.Add(e.Name);
                    fileNameWithoutExt = Paths.GetNameWithoutExt(e.Name);
                    // Unlike the other Any overload, this returns the read result. A matched file
                    // whose text cannot be read returns false, yet its name stays recorded.
                    return success = Files.ReadText(e.FullPath, out text, showErr);
                }
                #endregion
            }

            text = fileNameWithoutExt = Str.Empty;
            return success = false;
        }
        /// <summary>
        /// Checks whether the file created is inside the specified directory, optionally gets the file content.
        /// </summary>
        public static bool Any(FileSystemEventArgs e, string dir, out string fileNameWithoutExt, out string text, Err showErr = Err.Dialog)
        {
            bool success;
            return Any(e, dir, out fileNameWithoutExt, out text, out success, showErr);
        }
        #endregion

        /// <summary>
        /// Runs once per burst: the timer is stopped first, so the list is cleared a single time
        /// 500 ms after the last CanFire call, and the next signal with the same name is accepted
        /// again.
        /// </summary>
        static void TimerIPC_Tick(object sender, EventArgs e)
        {
            lock (Obj) { TimerIPC.Enabled = false; ActiveNames.Clear(); }
        }
    }
}
