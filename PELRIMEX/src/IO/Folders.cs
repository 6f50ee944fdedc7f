/*
 * Wraps System.IO directory operations in methods that catch every exception, report it through
 * UI.Say using the caller's Err mode, and return false instead of throwing. A true result means
 * the operation succeeded or there was nothing to do, such as deleting a folder that does not
 * exist. The listing methods fill an out list and count from Directory.GetFiles or
 * Directory.GetDirectories and filter by extension themselves, and the sorted variants call them
 * before sorting with Compare.Comparer. GetAvailablePath builds on Create, and DeleteFilesExcept
 * hands each file to Files.Delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELRIMEX.Interface;

namespace PELRIMEX.IO
{
    public static class Folders
    {
        public static bool Is(string dir) => Directory.Exists(dir);
        public static bool Missing(string dir) => !Directory.Exists(dir);
        /// <summary>
        /// Returns true whether the folder already existed or was just made, and false only when an
        /// exception was reported; CreateDirectory also makes any missing parent folders.
        /// </summary>
        public static bool Create(string path, Err showErr = Err.Dialog)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return true;
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// A missing source returns false without any message, while Directory.Move throwing, for
        /// example because the target already exists, is reported and also returns false.
        /// </summary>
        public static bool Move(string from, string to, Err showErr = Err.Dialog)
        {
            try
            {
                if (Directory.Exists(from))
                { 
                    Directory.Move(from, to);
                    return true;
                }
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Renames only within the same parent folder, with parents compared under Str.Case; for
        /// example "C:\a\old" to "C:\a\new" is renamed, but a target under another parent returns
        /// false silently. A missing source also returns false.
        /// </summary>
        public static bool Rename(string from, string to, Err showErr = Err.Dialog)
        {
            try
            {
                if (Directory.Exists(from))
                {
                    string oldRootPath = Paths.GetDir(from);
                    string newRootPath = Paths.GetDir(to);
                    if (oldRootPath.Equals(newRootPath, Str.Case))
                    {
                        // Identical names return true without touching the disk. A failed
                        // API.IO.MoveFile is always shown as a dialog, whatever showErr asks for.
                        if (Paths.GetName(from) != Paths.GetName(to) && !API.IO.MoveFile(from, to))
                        {
                            UI.Say(Translate.Trans.Get("Failed to rename directory:") + Str.NL + from, true, Err.Dialog, false);
                            return false;
                        }
                        return true;
                    }
                }
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Deletes recursively; a folder that does not exist counts as success.
        /// </summary>
        public static bool Delete(string dir, Err showErr = Err.Dialog)
        {
            try
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
                return true;
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Passes a null skip file, so every file matching the extension is deleted.
        /// </summary>
        public static bool DeleteFiles(string dir, string extWithDot, bool searchSubfolders = false, Err showErr = Err.Dialog) => DeleteFilesExcept(dir, extWithDot, null, searchSubfolders, showErr);
        /// <summary>
        /// The four branches pick the test once, for an empty extension or skip file, instead of
        /// checking per file. The results of Files.Delete are not checked, so true means the folder
        /// was listed, not that every file went; a missing folder returns false with no message.
        /// </summary>
        public static bool DeleteFilesExcept(string dir, string extWithDot, string skipFile, bool searchSubfolders = false, Err showErr = Err.Dialog)
        {
            try
            {
                if (Is(dir))
                {
                    string[] files = Directory.GetFiles(dir, "*", searchSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    if (Str.IsEmpty(extWithDot))
                    {
                        if (Str.IsEmpty(skipFile))
                        {
                            for (int i = 0, n = files.Length; i < n; i++)
                            {
                                Files.Delete(files[i], showErr);
                            }
                        }
                        else
                        {
                            foreach (string file in files)
                            {
                                // skipFile is compared with the paths Directory.GetFiles returns,
                                // which start with dir as it was passed, so it must be given in
                                // that same form to match.
                                if (Str.NotEqual(file, skipFile, true))
                                {
                                    Files.Delete(file, showErr);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Str.IsEmpty(skipFile))
                        {
                            foreach (string file in files)
                            {
                                // The extension is matched as a suffix of the whole path, so
                                // ".txt" matches "notes.old.txt"; the leading dot stops it from
                                // matching "atxt".
                                if (file.EndsWith(extWithDot, Str.Case))
                                {
                                    Files.Delete(file, showErr);
                                }
                            }
                        }
                        else
                        {
                            foreach (string file in files)
                            {
                                if (file.EndsWith(extWithDot, Str.Case) && Str.NotEqual(file, skipFile, true))
                                {
                                    Files.Delete(file, showErr);
                                }
                            }
                        }
                    }
                    return true;
                }
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Unlike Delete there is no existence check, so a missing folder throws, is reported, and
        /// returns false.
        /// </summary>
        public static bool ForceDelete(string folder, Err showErr = Err.Dialog)
        {
            try
            {
                Directory.Delete(folder, true);
            }
            catch (UnauthorizedAccessException)
            {
                // An access failure is retried once after setting the folder and every file in all
                // its subfolders to Normal, which removes attributes such as ReadOnly that can
                // block deletion; a second failure is reported and returns false.
                try
                {
                    File.SetAttributes(folder, FileAttributes.Normal);
                    string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                    }
                    Directory.Delete(folder, true);
                }
                catch (Exception e) { UI.Say(e, showErr); return false; }
            }
            catch (Exception e) { UI.Say(e, showErr); return false; }
            return true;
        }
        /// <summary>
        /// Moves the folder to the Recycle Bin. OnlyErrorDialogs lets the shell show its own error
        /// dialogs, and UICancelOption.DoNothing keeps a cancel by the user from throwing.
        /// </summary>
        public static bool Recycle(string folder, Err showErr = Err.Dialog)
        {
            try
            {
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(folder, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
                return true;
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Same retry as ForceDelete, except that only files directly inside the folder have their
        /// attributes reset, not those in subfolders.
        /// </summary>
        public static bool ForceRecycle(string folder, Err showErr = Err.Dialog)
        {
            try
            {
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(folder, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
            }
            catch (UnauthorizedAccessException)
            {
                try
                {
                    File.SetAttributes(folder, FileAttributes.Normal);
                    string[] files = Directory.GetFiles(folder);
                    foreach (string file in files)
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                    }
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(folder, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
                }
                catch (Exception e) { UI.Say(e, showErr); return false; }
            }
            catch (Exception e) { UI.Say(e, showErr); return false; }
            return true;
        }
        /// <summary>
        /// Finds a folder path that does not exist yet and writes it back through the ref argument
        /// only on success; the parent folder is created first, and false is returned if that
        /// fails. Example: if "C:\out\Run" and "C:\out\Run (02)" both exist, the result is
        /// "C:\out\Run (03)".
        /// </summary>
        public static bool GetAvailablePath(ref string firstFolderPathToTryNotEndingWithDS, bool appendTime = false, Err showErr = Err.Dialog)
        {
            string d = firstFolderPathToTryNotEndingWithDS;
            string dir = Paths.GetDir(d);
            string name = Paths.GetName(d);
            if (appendTime)
            {
                // With appendTime the first candidate becomes "name (time)" before the existence
                // test, so the plain name is never tried.
                d = Str.Join(dir, Str.DS, name, " (", Time.ToStr(DateTime.Now, true), ")");
            }
            if (!Create(dir, showErr))
            {
                return false;
            }
            // Suffixes start at 2 and use two digits, giving "02", "03" and so on; from 100 on
            // they grow to three digits.
            int count = 2;
            if (Directory.Exists(d))
            {
                while (Directory.Exists(d))
                {
                    NextName();
                }
            }
            firstFolderPathToTryNotEndingWithDS = d;
            return true;

            // The local function updates the captured d and count. With appendTime the time is
            // read again on each try, giving "name (time (02))".
            void NextName()
            {
                if (appendTime)
                {
                    d = Str.Join(dir, Str.DS, name, " (", Time.ToStr(DateTime.Now, true), " (", count++.ToString("00"), "))");
                    return;
                }
                d = Str.Join(dir, Str.DS, name, " (", count++.ToString("00"), ")");
            }

        }
        /// <summary>
        /// A missing folder returns true with an empty list and count 0; only an exception returns
        /// false. filter is passed to Directory.GetDirectories as its search pattern.
        /// </summary>
        public static bool GetDirs(string dir, out List<string> dirs, out int count, bool searchSubfolders = false, string filter = "*", Err showErr = Err.Dialog)
        {
            dirs = new List<string>();
            count = 0;
            try
            {
                if (Folders.Is(dir))
                {
                    dirs.AddRange(Directory.GetDirectories(dir, filter, searchSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
                    count = dirs.Count;
                }
                return true;
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Same as the string overload, except that each path is wrapped in a DirectoryInfo and
        /// count is taken from the array length.
        /// </summary>
        public static bool GetDirs(string dir, out List<DirectoryInfo> dirs, out int count, bool searchSubfolders = false, string filter = "*", Err showErr = Err.Dialog)
        {
            dirs = new List<DirectoryInfo>();
            count = 0;
            try
            {
                if (Folders.Is(dir))
                {
                    string[] paths = Directory.GetDirectories(dir, filter, searchSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    count = paths.Length;
                    for (int i = 0; i < count; i++)
                    {
                        dirs.Add(new DirectoryInfo(paths[i]));
                    }
                }
                return true;
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Recursive results are sorted with DirPathAsc and top-level results with FilePathAsc;
        /// sorting is skipped when listing failed or found nothing.
        /// </summary>
        public static bool GetDirsSorted(string dir, out List<string> dirs, out int count, bool searchSubfolders = false, string filter = "*", Err showErr = Err.Dialog)
        {
            bool result = GetDirs(dir, out dirs, out count, searchSubfolders, filter, showErr);
            if (result && count > 0)
            {
                if (searchSubfolders)
                {
                    dirs.Sort(Compare.Comparer.DirPathAsc);
                    return result;
                }
                dirs.Sort(Compare.Comparer.FilePathAsc);
            }
            return result;
        }
        /// <summary>
        /// An empty extension keeps every file. A missing folder gives true with count 0, as in
        /// GetDirs.
        /// </summary>
        public static bool GetFiles(string dir, string extWithDot, out List<string> files, out int count, bool searchSubfolders = false, Err showErr = Err.Dialog)
        {
            files = new List<string>();
            count = 0;
            try
            {
                if (Folders.Is(dir))
                {
                    string[] paths = Directory.GetFiles(dir, "*", searchSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    if (Str.IsEmpty(extWithDot))
                    {
                        files.AddRange(paths);
                    }
                    else
                    {
                        for (int i = 0, n = paths.Length; i < n; i++)
                        {
                            if (paths[i].EndsWith(extWithDot, Str.Case))
                            {
                                files.Add(paths[i]);
                            }
                        }
                    }
                    count = files.Count;
                }
                return true;
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Same filtering as the string overload, with each kept path wrapped in a FileInfo.
        /// </summary>
        public static bool GetFiles(string dir, string extWithDot, out List<FileInfo> files, out int count, bool searchSubfolders = false, Err showErr = Err.Dialog)
        {
            files = new List<FileInfo>();
            count = 0;
            try
            {
                if (Folders.Is(dir))
                {
                    string[] paths = Directory.GetFiles(dir, "*", searchSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    if (Str.IsEmpty(extWithDot))
                    {
                        for (int i = 0, n = paths.Length; i < n; i++)
                        {
                            files.Add(new FileInfo(paths[i]));
                        }
                    }
                    else
                    {
                        for (int i = 0, n = paths.Length; i < n; i++)
                        {
                            if (paths[i].EndsWith(extWithDot, Str.Case))
                            {
                                files.Add(new FileInfo(paths[i]));
                            }
                        }
                    }
                    count = files.Count;
                }
                return true;
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// A null array keeps every file, but an empty array keeps none.
        /// </summary>
        public static bool GetFiles(string dir, string[] extsWithDot, out List<string> files, out int count, bool searchSubfolders = false, Err showErr = Err.Dialog)
        {
            files = new List<string>();
            count = 0;
            try
            {
                if (Folders.Is(dir))
                {
                    string[] paths = Directory.GetFiles(dir, "*", searchSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    if (extsWithDot == null)
                    {
                        files.AddRange(paths);
                    }
                    else
                    {
                        // Each path is tested against every extension with no break, so a path
                        // matching two entries, such as "a.tar.gz" with ".gz" and ".tar.gz", is
                        // added twice and counted twice.
                        for (int i = 0, n = paths.Length, k = extsWithDot.Length; i < n; i++)
                        {
                            for (int j = 0; j < k; j++)
                            {
                                if (paths[i].EndsWith(extsWithDot[j], Str.Case))
                                {
                                    files.Add(paths[i]);
                                }
                            }
                        }
                    }
                    count = files.Count;
                }
                return true;
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Same matching as the string-array overload, including duplicates when a path matches
        /// more than one extension, with each match wrapped in a FileInfo.
        /// </summary>
        public static bool GetFiles(string dir, string[] extsWithDot, out List<FileInfo> files, out int count, bool searchSubfolders = false, Err showErr = Err.Dialog)
        {
            files = new List<FileInfo>();
            count = 0;
            try
            {
                if (Folders.Is(dir))
                {
                    string[] paths = Directory.GetFiles(dir, "*", searchSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    if (extsWithDot == null)
                    {
                        for (int i = 0, n = paths.Length; i < n; i++)
                        {
                            files.Add(new FileInfo(paths[i]));
                        }
                    }
                    else
                    {
                        for (int i = 0, n = paths.Length, k = extsWithDot.Length; i < n; i++)
                        {
                            for (int j = 0; j < k; j++)
                            {
                                if (paths[i].EndsWith(extsWithDot[j], Str.Case))
                                {
                                    files.Add(new FileInfo(paths[i]));
                                }
                            }
                        }
                    }
                    count = files.Count;
                }
                return true;
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Sorts with FilePathAsc only when the listing succeeded and found something.
        /// </summary>
        public static bool GetFilesSorted(string dir, string extWithDot, out List<string> files, out int count, bool searchSubfolders = false, Err showErr = Err.Dialog)
        {
            bool result = GetFiles(dir, extWithDot, out files, out count, searchSubfolders, showErr);
            if (result && count > 0)
            {
                files.Sort(Compare.Comparer.FilePathAsc);
            }
            return result;
        }
        /// <summary>
        /// FileInfo lists are sorted with FileInfoPathAsc, again only after a successful, non-empty
        /// listing.
        /// </summary>
        public static bool GetFilesSorted(string dir, string extWithDot, out List<FileInfo> files, out int count, bool searchSubfolders = false, Err showErr = Err.Dialog)
        {
            bool result = GetFiles(dir, extWithDot, out files, out count, searchSubfolders, showErr);
            if (result && count > 0)
            {
                files.Sort(Compare.Comparer.FileInfoPathAsc);
            }
            return result;
        }
        /// <summary>
        /// Sorts the string-array results with FilePathAsc; any duplicates from the unsorted
        /// listing are kept.
        /// </summary>
        public static bool GetFilesSorted(string dir, string[] extsWithDot, out List<string> files, out int count, bool searchSubfolders = false, Err showErr = Err.Dialog)
        {
            bool result = GetFiles(dir, extsWithDot, out files, out count, searchSubfolders, showErr);
            if (result && count > 0)
            {
                files.Sort(Compare.Comparer.FilePathAsc);
            }
            return result;
        }
        /// <summary>
        /// Sorts the FileInfo results of the string-array overload with FileInfoPathAsc.
        /// </summary>
        public static bool GetFilesSorted(string dir, string[] extsWithDot, out List<FileInfo> files, out int count, bool searchSubfolders = false, Err showErr = Err.Dialog)
        {
            bool result = GetFiles(dir, extsWithDot, out files, out count, searchSubfolders, showErr);
            if (result && count > 0)
            {
                files.Sort(Compare.Comparer.FileInfoPathAsc);
            }
            return result;
        }
        /// <summary>
        /// Searches only the top folder. "First" follows the order Directory.GetFiles returns,
        /// which the platform does not guarantee to be sorted. When nothing matches or the folder
        /// is missing, the result is false with file left empty and no message.
        /// </summary>
        public static bool GetFirstFile(string dir, string extWithDot, out string file, Err showErr = Err.Dialog)
        {
            file = Str.Empty;
            try
            {
                if (Folders.Is(dir))
                {
                    string[] files = Directory.GetFiles(dir, "*", SearchOption.TopDirectoryOnly);
                    if (Str.IsEmpty(extWithDot))
                    {
                        if (files.Length > 0)
                        {
                            file = files[0];
                            return true;
                        }
                    }
                    else
                    {
                        for (int i = 0, n = files.Length; i < n; i++)
                        {
                            if (files[i].EndsWith(extWithDot, Str.Case))
                            {
                                file = files[i];
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
        /// <summary>
        /// Same search as the string overload, but file stays null when nothing is found.
        /// </summary>
        public static bool GetFirstFile(string dir, string extWithDot, out FileInfo file, Err showErr = Err.Dialog)
        {
            file = null;
            try
            {
                if (Folders.Is(dir))
                {
                    string[] files = Directory.GetFiles(dir, "*", SearchOption.TopDirectoryOnly);
                    if (Str.IsEmpty(extWithDot))
                    {
                        if (files.Length > 0)
                        {
                            file = new FileInfo(files[0]);
                            return true;
                        }
                    }
                    else
                    {
                        for (int i = 0, n = files.Length; i < n; i++)
                        {
                            if (files[i].EndsWith(extWithDot, Str.Case))
                            {
                                file = new FileInfo(files[i]);
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e) { UI.Say(e, showErr); }
            return false;
        }
    }
}
