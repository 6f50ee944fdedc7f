/*
 * Static helpers that split paths into directory, name and extension by the last Ch.DS and the
 * last '.', check names and paths for invalid characters, test the file system, and return a few
 * special folders. The Got* methods turn LastIndexOf results into "index just after the character"
 * values, which are 0 when the character is absent, and the Get* methods feed these into
 * Substring. An extension only counts when its dot comes after the last separator and is not the
 * final character. Many getters come in pairs: one returns a string with a fallback, the other
 * returns a bool and passes the string out. The Is*Valid methods report the first bad character
 * through UI.Say unless silent is set.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Versioning;
using System.Text;

using PELRIMEX.Interface;
using PELRIMEX.Translate;

namespace PELRIMEX.IO
{
    public sealed class Paths
    {
        #region Util
        /// <summary>
        /// Keeps the entries that end with extWithDot under the Str.Case comparison, in their given
        /// order. The caller must include the dot, e.g. ".txt", or "atxt" would also match "txt".
        /// An empty array gives an empty list.
        /// </summary>
        public static List<string> Filter(string extWithDot, params string[] files)
        {
            List<string> list = new List<string>();
            for (int i = 0, len = files.Length; i < len; i++)
            {
                if (files[i].EndsWith(extWithDot, Str.Case))
                {
                    list.Add(files[i]);
                }
            }
            return list;
        }
        #endregion

        #region GotXxxx
        /// <summary>
        /// LastIndexOf gives -1 when there is no Ch.DS, so adding 1 makes nextIndex 0 and the test
        /// false. Otherwise nextIndex is the first index after the last separator, which equals the
        /// length when the path ends with one.
        /// </summary>
        public static bool GotDSC(string path, out int nextIndex)
        {
            return (nextIndex = path.LastIndexOf(Ch.DS) + 1) > 0;
        }

        /// <summary>
        /// Same scheme for the last '.': nextIndex is 0 when there is none, else the index just
        /// past it, where an extension would start.
        /// </summary>
        public static bool GotDot(string path, out int nextIndex)
        {
            return (nextIndex = path.LastIndexOf('.') + 1) > 0;
        }

        /// <summary>
        /// An extension exists only when the last dot lies after the last separator and at least
        /// one character follows it. Example: for "x.y" + Ch.DS + "z" the dot gives 2 and the
        /// separator gives 4, so 4 &lt; 2 fails and there is no extension. For "a." nextIndex is 2
        /// and the length is 2, so it also fails.
        /// </summary>
        public static bool GotExt(string path, out int nextIndex)
        {
            int indexAfterDsc;
            return GotDSC(path, out indexAfterDsc) ?
                GotDot(path, out nextIndex) && indexAfterDsc < nextIndex && path.Length > nextIndex :
                GotDot(path, out nextIndex) && path.Length > nextIndex;
        }

        /// <summary>
        /// Same test, but the caller supplies the separator position, so callers that already ran
        /// GotDSC don't search again. An indexAfterDsc of 0 means no separator and skips the
        /// ordering check.
        /// </summary>
        public static bool GotExt(string path, int indexAfterDsc, out int nextIndex)
        {
            return indexAfterDsc > 0 ?
                GotDot(path, out nextIndex) && indexAfterDsc < nextIndex && path.Length > nextIndex :
                GotDot(path, out nextIndex) && path.Length > nextIndex;
        }
        #endregion

        #region Get
        /// <summary>
        /// With no separator the whole path is the name; with a trailing separator the name is
        /// empty.
        /// </summary>
        public static string GetName(string path)
        {
            int indexAfterDsc;
            return GotDSC(path, out indexAfterDsc) ?
                path.Length > indexAfterDsc ?
                path.Substring(indexAfterDsc) :
                Str.Empty :
                path;
        }
        /// <summary>
        /// Unlike the string overload, this returns false with an empty name both when the path has
        /// no separator at all and when it ends with one.
        /// </summary>
        public static bool GetName(string path, out string name)
        {
            int indexAfterDsc;
            if (GotDSC(path, out indexAfterDsc) && path.Length > indexAfterDsc)
            {
                name = path.Substring(indexAfterDsc);
                return true;
            }

            name = Str.Empty;
            return false;
        }

        /// <summary>
        /// Because it uses the bool overload of GetName, a bare name with no separator never
        /// matches.
        /// </summary>
        public static bool NameEquals(string path, string to)
        {
            string name;
            return GetName(path, out name) && Str.Equal(name, to, true);
        }

        /// <summary>
        /// Takes the text after the last separator and drops its last extension. Example: for "ab"
        /// + Ch.DS + "c.txt", indexAfterDsc is 3 and indexAfterExt is 5, so Substring(3, 5 - 1 - 3)
        /// gives "c". A trailing separator gives an empty string; with no separator the extension
        /// is cut from the whole path.
        /// </summary>
        public static string GetNameWithoutExt(string path)
        {
            int indexAfterDsc, indexAfterExt;
            return GotDSC(path, out indexAfterDsc) ?
                path.Length > indexAfterDsc ?
                GotExt(path, indexAfterDsc, out indexAfterExt) ?
                path.Substring(indexAfterDsc, indexAfterExt - 1 - indexAfterDsc) :
                path.Substring(indexAfterDsc) :
                Str.Empty :
                GotExt(path, indexAfterDsc, out indexAfterExt) ?
                path.Substring(0, indexAfterExt - 1) :
                path;
        }
        /// <summary>
        /// Returns true for a bare name without separators, unlike GetName(path, out name). Only a
        /// path ending with a separator returns false with an empty name.
        /// </summary>
        public static bool GetNameWithoutExt(string path, out string name)
        {
            int indexAfterDsc;
            if (GotDSC(path, out indexAfterDsc))
            {
                if (path.Length > indexAfterDsc)
                {
                    int indexAfterExt;
                    name = GotExt(path, indexAfterDsc, out indexAfterExt) ?
                        path.Substring(indexAfterDsc, indexAfterExt - 1 - indexAfterDsc) :
                        path.Substring(indexAfterDsc);
                    return true;
                }
            }
            else
            {
                int indexAfterExt;
                // GotDSC left indexAfterDsc at 0 on this branch, which makes GotExt skip its
                // separator-ordering check.
                name = GotExt(path, indexAfterDsc, out indexAfterExt) ?
                    path.Substring(0, indexAfterExt - 1) :
                    path;
                return true;
            }

            name = Str.Empty;
            return false;
        }

        /// <summary>
        /// Returns the extension without its dot, e.g. "f.tar.gz" gives "gz", or an empty string
        /// when GotExt finds none.
        /// </summary>
        public static string GetExt(string path)
        {
            int indexAfterExt;
            return GotExt(path, out indexAfterExt) ?
                path.Substring(indexAfterExt) :
                Str.Empty;
        }

        /// <summary>
        /// Does the work of GetNameWithoutExt and GetExt in one pass over the separator and dot
        /// positions. The name is the return value and the extension comes out through
        /// extWithoutDot.
        /// </summary>
        public static string GetNameAndExt(string path, out string extWithoutDot)
        {
            int indexAfterDsc;
            if (GotDSC(path, out indexAfterDsc))
            {
                if (path.Length > indexAfterDsc)
                {
                    int indexAfterExt;
                    if (GotExt(path, indexAfterDsc, out indexAfterExt))
                    {
                        extWithoutDot = path.Substring(indexAfterExt);
                        return path.Substring(indexAfterDsc, indexAfterExt - 1 - indexAfterDsc);
                    }

                    extWithoutDot = Str.Empty;
                    return path.Substring(indexAfterDsc);
                }

                // A trailing separator leaves no name, so both results are empty; the assignment
                // also supplies the return value.
                return extWithoutDot = Str.Empty;
            }

            // No separator here: indexAfterDsc is 0, so the whole path is split as a name.
            int indexAfterExt2;
            if (GotExt(path, indexAfterDsc, out indexAfterExt2))
            {
                extWithoutDot = path.Substring(indexAfterExt2);
                return path.Substring(0, indexAfterExt2 - 1);
            }

            extWithoutDot = Str.Empty;
            return path;
        }
        /// <summary>
        /// Splits into the part before the last dot and the part after it. GotExt still checks
        /// separators, so a dot that sits before a separator is not taken as an extension.
        /// </summary>
        public static string GetNameAndExtFromName(string name, out string extWithoutDot)
        {
            int indexAfterExt;
            if (GotExt(name, out indexAfterExt))
            {
                extWithoutDot = name.Substring(indexAfterExt);
                return name.Substring(0, indexAfterExt - 1);
            }

            extWithoutDot = Str.Empty;
            return name;
        }

        /// <summary>
        /// Looks only at the last dot and ignores separators, so the result is cut at the last dot
        /// wherever it lies. A trailing dot or no dot returns the input unchanged.
        /// </summary>
        public static string RemoveExt(string fileName)
        {
            int indexAfterDot;
            return GotDot(fileName, out indexAfterDot) && fileName.Length > indexAfterDot ?
                fileName.Substring(0, indexAfterDot - 1) :
                fileName;
        }

        /// <summary>
        /// Keeps everything up to and including the last dot and appends the new extension, e.g.
        /// "f.txt" with "md" gives "f.md". When the dot is missing, comes before the last separator
        /// or ends the string, "." plus the extension is appended to the whole path instead.
        /// </summary>
        public static string ReplaceExt(string path, string extWithoutDot)
        {
            int indexAfterDsc = path.LastIndexOf(Ch.DS) + 1;
            int indexAfterDot = path.LastIndexOf('.') + 1;
            return indexAfterDot > indexAfterDsc && path.Length > indexAfterDot ?
                path.Substring(0, indexAfterDot) + extWithoutDot :
                path + "." + extWithoutDot;
        }

        /// <summary>
        /// Same position test as ReplaceExt. Substring starts one before indexAfterDot, so the
        /// result includes the dot, e.g. ".txt".
        /// </summary>
        public static string GetExtWithDot(string path)
        {
            int indexAfterDsc = path.LastIndexOf(Ch.DS) + 1;
            int indexAfterDot = path.LastIndexOf('.') + 1;
            return indexAfterDot > indexAfterDsc && path.Length > indexAfterDot ?
                path.Substring(indexAfterDot - 1) :
                Str.Empty;
        }

        /// <summary>
        /// Trailing separators are trimmed first, so a directory path gives its parent rather than
        /// itself. indexDsc must be above 0, so a separator only at index 0 gives an empty string.
        /// With no separator at all, a path ending in Str.VS is returned whole.
        /// </summary>
        public static string GetDir(string path)
        {
            if (path.EndsWith(Str.DS))
            {
                path = path.TrimEnd(Ch.DS);
            }

            int indexDsc = path.LastIndexOf(Ch.DS);
            return indexDsc > 0 ?
                path.Substring(0, indexDsc) :
                indexDsc < 0 && path.EndsWith(Str.VS) ?
                path :
                Str.Empty;
        }
        /// <summary>
        /// Same rules as GetDir(path). It returns false with an empty dir only where the string
        /// overload falls back to Str.Empty.
        /// </summary>
        public static bool GetDir(string path, out string dir)
        {
            if (path.EndsWith(Str.DS))
            {
                path = path.TrimEnd(Ch.DS);
            }

            int indexDsc = path.LastIndexOf(Ch.DS);
            if (indexDsc > 0)
            {
                dir = path.Substring(0, indexDsc);
            }
            else if (indexDsc < 0 && path.EndsWith(Str.VS))
            {
                dir = path;
            }
            else
            {
                dir = Str.Empty;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like GetDir but the result keeps a trailing separator. Substring takes indexDsc + 1
        /// characters, the Str.VS case gets Str.DS appended, and the fallback is Str.DS rather than
        /// an empty string.
        /// </summary>
        public static string GetDirDS(string path)
        {
            if (path.EndsWith(Str.DS))
            {
                path = path.TrimEnd(Ch.DS);
            }

            int indexDsc = path.LastIndexOf(Ch.DS);
            return indexDsc > 0 ?
                path.Substring(0, indexDsc + 1) :
                indexDsc < 0 && path.EndsWith(Str.VS) ?
                path + Str.DS :
                Str.DS;
        }
        /// <summary>
        /// Returns false in the fallback case yet still sets dir to Str.DS, so dir matches what
        /// GetDirDS(path) would return.
        /// </summary>
        public static bool GetDirDS(string path, out string dir)
        {
            if (path.EndsWith(Str.DS))
            {
                path = path.TrimEnd(Ch.DS);
            }

            int indexDsc = path.LastIndexOf(Ch.DS);
            if (indexDsc > 0)
            {
                dir = path.Substring(0, indexDsc + 1);
            }
            else if (indexDsc < 0 && path.EndsWith(Str.VS))
            {
                dir = path + Str.DS;
            }
            else
            {
                dir = Str.DS;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Merges GetDir and GetDirDS: in each of the three cases, addDS picks between the two
        /// results.
        /// </summary>
        public static string GetDir(string path, bool addDS)
        {
            if (path.EndsWith(Str.DS))
            {
                path = path.TrimEnd(Ch.DS);
            }

            int indexDsc = path.LastIndexOf(Ch.DS);
            return indexDsc > 0 ?
                path.Substring(0, addDS ? indexDsc + 1 : indexDsc) :
                indexDsc < 0 && path.EndsWith(Str.VS) ?
                addDS ? path + Str.DS : path :
                addDS ? Str.DS : Str.Empty;
        }

        /// <summary>
        /// Name of the directory holding path. Example: "a" + Ch.DS + "b" + Ch.DS + "c.txt" gives
        /// GetDir "a" + Ch.DS + "b" and then "b". When GetDir leaves no separator, GetName returns
        /// it whole.
        /// </summary>
        public static string GetDirName(string path)
        {
            return GetName(GetDir(path));
        }
        public static bool DirNameEquals(string path, string name)
        {
            return Str.Equal(GetName(GetDir(path)), name, true);
        }

        /// <summary>
        /// Returns maybeExists only when Directory.Exists finds it; otherwise it returns exists
        /// without checking it.
        /// </summary>
        public static string TryDir(string maybeExists, string exists)
        {
            return Directory.Exists(maybeExists) ?
                maybeExists :
                exists;
        }

        /// <summary>
        /// Tries three forms in order. A second character equal to Ch.VS gives the first two
        /// characters. A path starting with Str.DSS gives everything before the index Str.Contains
        /// reports for Str.DS. Anything that matches none of the three forms gives an empty string.
        /// </summary>
        public static string GetDriveName(string path)
        {
            // C:
            // \\hostname
            if (path[1] == Ch.VS)
            {
                return path.Substring(0, 2);
            }
            int driveIndex;
            if (path.StartsWith(Str.DSS) &&
                Str.Contains(path, Str.DS, out driveIndex, 2, 1,
                true))
            {
                return path.Substring(0, driveIndex);
            }
            // On Unix the volume and directory separators are both "/", and the root is the drive.
            if (Ch.VS == Ch.DS && path.StartsWith(Str.DS))
            {
                return Str.DS;
            }

            return Str.Empty;
        }
        /// <summary>
        /// True whenever GetDriveName found any of its three forms.
        /// </summary>
        public static bool GetDriveName(string path, out string driveName)
        {
            return (driveName = GetDriveName(path)) != Str.Empty;
        }

        /// <summary>
        /// Compares against GetExt, which has no dot, so pass "txt" rather than ".txt". A path
        /// without an extension only matches an empty string.
        /// </summary>
        public static bool ExtIs(string path, string extWithoutDot)
        {
            return Str.Equal(GetExt(path), extWithoutDot, true);
        }
        /// <summary>
        /// Returns true on the first match and false for an empty list; GetExt is recomputed on
        /// each pass.
        /// </summary>
        public static bool ExtIs(string path, params string[] extsWithoutDot)
        {
            for (int i = 0, len = extsWithoutDot.Length; i < len; i++)
            {
                if (Str.Equal(GetExt(path), extsWithoutDot[i], true))
                {
                    return true;
                }
            }
            return false;
        }
        public static bool ExtIsNot(string path, string extWithoutDot)
        {
            return Str.NotEqual(GetExt(path), extWithoutDot, true);
        }
        #endregion

        #region Is
        /// <summary>
        /// Null, empty or all-whitespace paths fail without any message, even when silent is false.
        /// The outer loop runs over the invalid characters, so the reported one is the first in
        /// Path.GetInvalidPathChars order that occurs in the path, not the first bad character of
        /// the path.
        /// </summary>
        public static bool IsPathValid(string path, bool silent = false)
        {
            if (path == null || path.Trim().Length == 0)
            {
                return false;
            }
            var invalidPathChars = Path.GetInvalidPathChars();
            for (int i = 0, len = invalidPathChars.Length; i < len; i++)
            {
                var c = invalidPathChars[i];
                for (int k = 0, len2 = path.Length; k < len2; k++)
                {
                    if (path[k] == c)
                    {
                        if (!silent)
                        {
                            UI.Say(string.Format("{0} {1}{2}{3}", Trans.Get("Invalid character in path:"), c, Str.NL, path), false, Err.Dialog, false);
                        }
                        return false;
                    }
                }
            }
            return true;
        }
        public static bool IsPathNotValid(string path, bool silent = false)
        {
            return !IsPathValid(path, silent);
        }

        /// <summary>
        /// Same scheme as IsPathValid but with Path.GetInvalidFileNameChars. That set includes '/',
        /// so any string containing it fails here.
        /// </summary>
        public static bool IsNameValid(string fileName, bool silent = false)
        {

            if (Str.IsEmpty(fileName) || fileName.Trim().Length == 0)
            {
                return false;
            }
            var invalidFileNameChars = Path.GetInvalidFileNameChars();
            for (int i = 0, len = invalidFileNameChars.Length; i < len; i++)
            {
                var c = invalidFileNameChars[i];
                for (int k = 0, len2 = fileName.Length; k < len2; k++)
                {
                    if (fileName[k] == c)
                    {
                        if (!silent)
                        {
                            UI.Say(string.Format("{0} {1}{2}{3}", Trans.Get("Invalid character in file name:"), c, Str.NL, fileName), false, Err.Dialog, false);
                        }
                        return false;
                    }
                }
            }

            return true;
        }
        public static bool IsNameNotValid(string fileName, bool silent = false)
        {
            return !IsNameValid(fileName, silent);
        }

        /// <summary>
        /// Validates a full path by splitting it. The directory part is checked against the path
        /// character set and the name part against the stricter file-name set, so separators are
        /// accepted in the directory while a bad name character still fails.
        /// </summary>
        public static bool IsValid(string path, bool silent = false)
        {
            if (Str.IsEmpty(path) || path.Trim().Length == 0)
            {
                return false;
            }

            string dir = GetDir(path), name = GetName(path);
            var invalidPathChars = Path.GetInvalidPathChars();
            for (int i = 0, len = invalidPathChars.Length; i < len; i++)
            {
                var c = invalidPathChars[i];
                for (int k = 0, len2 = dir.Length; k < len2; k++)
                {
                    if (dir[k] == c)
                    {
                        if (!silent)
                        {
                            UI.Say(string.Format("{0} {1}{2}{3}", Trans.Get("Invalid character in path:"), c, Str.NL, dir), false, Err.Dialog, false);
                        }
                        return false;
                    }
                }
            }

            var invalidFileNameChars = Path.GetInvalidFileNameChars();
            for (int i = 0, len = invalidFileNameChars.Length; i < len; i++)
            {
                var c = invalidFileNameChars[i];
                for (int k = 0, len2 = name.Length; k < len2; k++)
                {
                    if (name[k] == c)
                    {
                        if (!silent)
                        {
                            UI.Say(string.Format("{0} {1}{2}{3}", Trans.Get("Invalid character in file name:"), c, Str.NL, name), false, Err.Dialog, false);
                        }
                        return false;
                    }
                }
            }

            return true;
        }
        public static bool IsNotValid(string path, bool silent = false)
        {
            return !IsValid(path, silent);
        }

        /// <summary>
        /// Blank input becomes the fixed name "filename". Each character found in
        /// Path.GetInvalidFileNameChars is replaced one for one by Ch.US, so the length is kept
        /// until the final Trim, which only drops leading and trailing whitespace.
        /// </summary>
        public static string GetValidFileName(string fileName)
        {

            if (Str.IsEmpty(fileName) || fileName.Trim().Length == 0)
            {
                return "filename";
            }

            var invalidChars = Path.GetInvalidFileNameChars();

            int counter = invalidChars.Length;

            StringBuilder sb = new StringBuilder();
            char c;

            // Local function that reads the captured c and counter; c must be set in the loop
            // below before it is called.
            bool GotChar()
            {
                for (int i = 0; i < counter; i++)
                {
                    if (c == invalidChars[i])
                        return true;
                }
                return false;
            }

            for (int i = 0; i < fileName.Length; i++)
            {
                c = fileName[i];
                sb.Append(GotChar() ?
                    Ch.US : c);
            }

            return sb.ToString().Trim();
        }

        /// <summary>
        /// Builds the name one character at a time. Each code point listed below is replaced by the
        /// plain letter appended for it, other characters from 32 to 255 are copied, and control
        /// characters and anything above 255 become Ch.US.
        /// </summary>
        public static string GetASCIIFileName(string fileName, bool ensureToBeValid = true)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0, len = fileName.Length; i < len; i++)
            {
                char c = fileName[i];
                if (c == '\u0219' || c == '\u015F')
                    sb.Append('s');
                else if (c == '\u0218' || c == '\u015E')
                    sb.Append('S');
                else if (c == '\u021B' || c == '\u0163')
                    sb.Append('t');
                else if (c == '\u021A' || c == '\u0162')
                    sb.Append('T');
                else if (c == '\u0103' || c == '\u00E2')
                    sb.Append('a');
                else if (c == '\u0102' || c == '\u00C2')
                    sb.Append('A');
                else if (c == '\u00EE')
                    sb.Append('i');
                else if (c == '\u00CE')
                    sb.Append('I');
                else if (c > 31 && c < 256)
                    sb.Append(c);
                else
                    sb.Append(Ch.US);
            }

            // With ensureToBeValid the text also goes through GetValidFileName, so blank input
            // becomes "filename"; without it an empty input stays empty.
            return (ensureToBeValid ?
                GetValidFileName(sb.ToString()) :
                sb.ToString()).Trim();
        }

        /// <summary>
        /// True when the path has at most three characters or its character at index 3 is not '.'.
        /// The length test comes first, so index 3 is only read when it exists.
        /// </summary>
        public static bool IsSafe(string path)
        {
            // drive
            // drive:
            // drive:\
            // drive:\dir
            return path.Length <= 3 || path[3] != '.';
        }

        /// <summary>
        /// The exact negation of IsSafe, written out with the same two tests.
        /// </summary>
        public static bool IsNotSafe(string path)
        {
            return path.Length > 3 && path[3] == '.';
        }

        /// <summary>
        /// Reads the attributes through DirectoryInfo; any exception thrown while reading them is
        /// caught and gives false.
        /// </summary>
        public static bool IsHidden(string path)
        {
            try
            {
                return (new DirectoryInfo(path).Attributes &
                    FileAttributes.Hidden) == FileAttributes.Hidden;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// A false result means either a directory or a failure to read the attributes, such as for
        /// a missing path, since the catch also returns false.
        /// </summary>
        public static bool IsFile(string path)
        {
            try
            {
                return (File.GetAttributes(path) & FileAttributes.Directory) !=
                    FileAttributes.Directory;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Mirror of IsFile: a missing or unreadable path is caught and gives false.
        /// </summary>
        public static bool IsFolder(string path)
        {
            try
            {
                return (File.GetAttributes(path) & FileAttributes.Directory) ==
                    FileAttributes.Directory;
            }
            catch
            {
                return false;
            }
        }
        public static bool Is(string path)
        {
            return Directory.Exists(path) || File.Exists(path);
        }

        public static bool IsNot(string path)
        {
            return !Directory.Exists(path) && !File.Exists(path);
        }

        /// <summary>
        /// Directories are checked first, so isFile stays false for them. The assignment inside the
        /// conditional both sets isFile and supplies the true result.
        /// </summary>
        public static bool Is(string path, out bool isFile)
        {
            isFile = false;
            return Directory.Exists(path) ?
                true :
                File.Exists(path) ?
                isFile = true :
                false;
        }

        /// <summary>
        /// Checks only the kind asked for, so a directory passed with shouldBeFile true gives
        /// false.
        /// </summary>
        public static bool Is(string path, bool shouldBeFile)
        {
            return shouldBeFile ?
                File.Exists(path) :
                Directory.Exists(path);
        }
        #endregion

        #region Usefull paths
        /// <summary>
        /// Each folder property asks Environment again on every read and appends Str.DS, so a file
        /// name can be added straight after it.
        /// </summary>
        public static string AppData
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Str.DS;
            }
        }
        public static string Desktop
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + Str.DS;
            }
        }
        public static string ProgramFiles
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + Str.DS;
            }
        }
        public static string System
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.System) + Str.DS;
            }
        }
        public static string UserDocuments
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Str.DS;
            }
        }
        /// <summary>
        /// The first three characters of the system folder path, with no separator appended.
        /// </summary>
        public static string WinDrive
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.System).Substring(0, 3);
            }
        }
        /// <summary>
        /// Unlike the folder properties above, the current directory comes back without an added
        /// separator.
        /// </summary>
        public static string CurrentDir
        {
            get
            {
                return Directory.GetCurrentDirectory();
            }
        }
        #endregion

        /// <summary>
        /// Splits text lazily into words. A space is appended after trimming so the loop flushes
        /// the last word, and each whitespace character ends a word. When the trimmed text starts
        /// with the directory separator, separators split words too, so "/a b" with '/' as
        /// separator yields "", "a", "b". Runs of delimiters yield empty strings.
        /// </summary>
        public static IEnumerable<string> GetWordsInPath(string text)
        {
            var sb = new StringBuilder();
            int len = (text = text.Trim() + " ").Length;
            if (text.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
                char dsc = Path.DirectorySeparatorChar;
                for (int i = 0; i < len; i++)
                {
                    if (char.IsWhiteSpace(text[i]) || text[i] == dsc)
                    {
                        yield return sb.ToString();
                        sb = new StringBuilder();
                    }
                    else
                        sb.Append(text[i]);
                }
            }
            else
            {
                for (int i = 0; i < len; i++)
                {
                    if (char.IsWhiteSpace(text[i]))
                    {
                        yield return sb.ToString();
                        sb = new StringBuilder();
                    }
                    else
                        sb.Append(text[i]);
                }
            }
        }
    }
}
