/*
 * Decides whether a folder path should count as system or hidden, based on its text and, when
 * needed, its file attributes. On the first call a shared list of root-relative prefixes is filled
 * and then reused by every later call. Each check runs from the cheapest to the most costly: a dot
 * right after the root, a known prefix, a "$" or DSDOT anywhere, and finally the System and Hidden
 * attributes read from disk. CanShow combines these checks according to two display flags, and
 * CanShowSubfolders applies CanShow to the immediate children of a folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELRIMEX.Interface;

namespace PELRIMEX.IO
{
    public static class SysPath
    {
        /// <summary>
        /// Holds prefixes matched against the path after its root, such as "Windows"; it is filled
        /// once by Init.
        /// </summary>
        private static readonly List<string> StartWith = new List<string>();
        private static int StartWithCount = 0;
        private static readonly string DSDOT = Str.DS + Str.DOT;
        private static readonly string DOLLAR = "$";

        /// <summary>
        /// The four literal entries are added before the try block, so the list is never empty
        /// after Init and it runs only once. Substring(3) strips a drive root, turning
        /// "C:\ProgramData" into "ProgramData". If any of these lookups throws, the entries after
        /// it are skipped.
        /// </summary>
        private static void Init(Err showErr = Err.Silent)
        {
            StartWith.Add("Windows");
            StartWith.Add("System");
            StartWith.Add("RECYCLE");
            StartWith.Add("Recovery");
            try
            {
                StartWith.Add(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).Substring(3));
                StartWith.Add(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).Substring(3));
                StartWith.Add(Paths.AppData.Substring(3));
                StartWith.Add(Paths.ProgramFiles.Substring(3));
            }
            catch (Exception e) { UI.Say(e, showErr); }
            StartWithCount = StartWith.Count;
        }

        /// <summary>
        /// The first matching check wins, so a hidden "C:\Windows" returns KnownSystem without its
        /// attributes being read. Prefixes match only at the start, so "C:\SystemBackup" also
        /// matches "System". A path no longer than the root, such as "C:\", returns None.
        /// </summary>
        public static SysPathType GetPathType(string path, Err showErr = Err.Silent)
        {
            if (StartWith.Count == 0) Init();
            // A network path such as "\\server" skips its two separators; any other path skips 3,
            // which assumes a root of the form "C:\".
            int skip = Str.StartsWith(path, Str.DSS) ? 2 : 3;
            if (path.Length > skip) //path minus StartWith won't cause exception
            {
                if (path[skip] == Ch.DOT)
                {
                    return SysPathType.StartsWithDot;
                }
                string pathMinusSds = path.Substring(skip);
                for (int i = 0; i < StartWithCount; i++)
                {
                    if (pathMinusSds.StartsWith(StartWith[i], Str.Case))
                    {
                        return SysPathType.KnownSystem;
                    }
                }
                if (pathMinusSds.Contains(DOLLAR))
                {
                    return SysPathType.KnownSystem;
                }
                if (pathMinusSds.Contains(DSDOT))
                {
                    return SysPathType.StartsWithDot;
                }
                // Only paths that pass every text check reach the disk. System is tested before
                // Hidden, and an attribute read that fails is reported and gives None.
                try
                {
                    FileAttributes atts = new DirectoryInfo(path).Attributes;
                    if ((atts & FileAttributes.System) == FileAttributes.System)
                    {
                        return SysPathType.FlaggedSystem;
                    }
                    if ((atts & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        return SysPathType.FlaggedHidden;
                    }
                }
                catch (Exception e) { UI.Say(e, showErr); }
            }
            return SysPathType.None;
        }
        /// <summary>
        /// Applies the same checks as GetPathType but ignores the Hidden attribute; a dot after the
        /// root still counts as system.
        /// </summary>
        public static bool IsSystemPath(string path, Err showErr = Err.Silent)
        {
            if (StartWith.Count == 0) Init(Err.Silent);
            int skip = Str.StartsWith(path, Str.DSS) ? 2 : 3;
            if (path.Length > skip) // path minus StartWith won't cause exception
            {
                if (path[skip] == Ch.DOT)
                {
                    return true;
                }
                string pathMinusSds = path.Substring(skip);
                for (int i = 0; i < StartWithCount; i++)
                {
                    if (pathMinusSds.StartsWith(StartWith[i], Str.Case))
                    {
                        return true;
                    }
                }
                if (pathMinusSds.Contains(DOLLAR) || pathMinusSds.Contains(DSDOT))
                {
                    return true;
                }
                try
                {
                    FileAttributes atts = new DirectoryInfo(path).Attributes;
                    if ((atts & FileAttributes.System) == FileAttributes.System)
                    {
                        return true;
                    }
                }
                catch (Exception e) { UI.Say(e, showErr); }
            }
            return false;
        }
        /// <summary>
        /// Checks only a dot after the root and the Hidden attribute, with no prefix, "$" or DSDOT
        /// tests.
        /// </summary>
        public static bool IsHiddenPath(string path, Err showErr = Err.Silent)
        {
            if (StartWith.Count == 0) Init(Err.Silent);
            int skip = Str.StartsWith(path, Str.DSS) ? 2 : 3;
            if (path.Length > skip) // path minus StartWith won't cause exception
            {
                if (path[skip] == Ch.DOT)
                {
                    return true;
                }
                try
                {
                    FileAttributes atts = new DirectoryInfo(path).Attributes;
                    if ((atts & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        return true;
                    }
                }
                catch (Exception e) { UI.Say(e, showErr); }
            }
            return false;
        }
        /// <summary>
        /// Combines IsSystemPath and the Hidden attribute in a single pass, reading the attributes
        /// at most once.
        /// </summary>
        public static bool IsSystemPathOrHidden(string path, Err showErr = Err.Silent)
        {
            if (StartWith.Count == 0) Init(Err.Silent);
            int skip = Str.StartsWith(path, Str.DSS) ? 2 : 3;
            if (path.Length > skip) //path minus StartWith won't cause exception
            {
                if (path[skip] == Ch.DOT)
                {
                    return true;
                }
                string pathMinusSds = path.Substring(skip);
                for (int i = 0; i < StartWithCount; i++)
                {
                    if (pathMinusSds.StartsWith(StartWith[i], Str.Case))
                    {
                        return true;
                    }
                }
                if (pathMinusSds.Contains(DOLLAR) || pathMinusSds.Contains(DSDOT))
                {
                    return true;
                }
                try
                {
                    FileAttributes atts = new DirectoryInfo(path).Attributes;
                    if ((atts & FileAttributes.System) == FileAttributes.System)
                    {
                        return true;
                    }
                    if ((atts & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        return true;
                    }
                }
                catch (Exception e) { UI.Say(e, showErr); }
            }
            return false;
        }
        /// <summary>
        /// hideSystem with showHidden hides only system paths, hideSystem alone hides system or
        /// hidden paths, showHidden alone hides only names that start with a dot after the root,
        /// and with neither flag hidden paths are hidden.
        /// </summary>
        public static bool CanShow(string dir, bool hideSystem = true, bool showHidden = false, Err showErr = Err.Silent)
        {
            if (hideSystem)
            {
                if (showHidden)
                {
                    if (IsSystemPath(dir, showErr))
                    {
                        return false;
                    }
                }
                else
                {
                    if (IsSystemPathOrHidden(dir, showErr))
                    {
                        return false;
                    }
                }
            }
            else if (showHidden)
            {
                if (PathStartsWithDot(dir))
                {
                    return false;
                }
            }
            else
            {
                if (IsHiddenPath(dir, showErr))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Stops at the first immediate child that CanShow accepts. A missing or empty folder
        /// returns false, because GetDirs then reports a count of 0.
        /// </summary>
        public static bool CanShowSubfolders(string dir, bool hideSystem = true, bool showHidden = false, Err showErr = Err.Silent)
        {
            if (Folders.GetDirs(dir, out List<string> dirs, out int count, false, "*", showErr))
            {
                for (int i = 0; i < count; i++)
                {
                    if (CanShow(dirs[i], hideSystem, showHidden, showErr))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// A pure text check with no disk access, so it does not need Init.
        /// </summary>
        public static bool PathStartsWithDot(string path)
        {
            int skip = Str.StartsWith(path, Str.DSS) ? 2 : 3;
            return path.Length > skip && path[skip] == Ch.DOT;
        }
    }
}
