/*
 * Wraps common file-system work in static helpers that report failures through UI.Say instead of
 * throwing, returning a success flag or an empty result. The methods share a small set of helpers:
 * Get creates the parent folder before a write, SR/BR/SW/BW open the streams that the read and
 * write methods then use, and Paths/Str split and compare paths case-insensitively for the move,
 * copy and rename decisions. A process-wide lock registry holds open read handles on chosen files
 * until Unlock releases them. Most methods take an Err value that decides how a caught exception
 * is shown, and they never rethrow it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using PELRIMEX.Interface;
using PELRIMEX.Translate;

namespace PELRIMEX.IO
{
  public sealed class Files
  {
    /// <summary>
    /// Parallel to LockedStreams: the entry at index i of each list describes the same lock, so
    /// every add or remove must touch both lists at the same index under the lock on LockedStreams.
    /// </summary>
    internal static readonly List<string> LockedFiles = new List<string>(); // if file is locked, remove lock and keep the file non-modified while it's locked.
    /// <summary>
    /// Owns the streams kept open for locked files; Unlock and Unlock() dispose them, so a
    /// caller-supplied stream passed to Lock must not be disposed elsewhere while it is registered.
    /// </summary>
    internal static readonly List<Stream> LockedStreams = new List<Stream>(); // hold reference while lock

    /// <summary>Lock a file by opening a stream without locking the file. Prevent the target file from getting modified by keeping the file open.</summary>
    public static bool Lock(string file, Stream stream, Err showErr = Err.Dialog)
    {
      // The single monitor on LockedStreams guards both lists, keeping their indexes aligned when
      // several threads lock or unlock at once.
      lock (LockedStreams)
      {
        // Paths are compared by exact string, so the same file written with a different case or
        // separator counts as a separate entry.
        if (LockedFiles.IndexOf(file) == -1)
        {
          try
          {
            // Get creates the parent folder if needed, but opening with FileMode.Open still throws
            // for a missing file, which is caught and reported. The share mode allows other
            // readers and writers but omits Delete.
            if (stream == null) stream = new FileStream(Get(file), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // The stream is added before the name so that, if adding fails, no name is left
            // without a matching stream.
            LockedStreams.Add(stream);
            LockedFiles.Add(file);
            return true;
          }
          catch (Exception ex) { UI.Say(ex, showErr); }
        }
      }
      // Reached when the file is already registered or opening failed; a stream passed in for an
      // already-locked file is neither stored nor disposed here.
      return false;
    }

    /// <summary>Lock a file by opening a stream without locking the file. Prevent the target file from getting modified by keeping the file open.</summary>
    public static bool Lock(string file, Err showErr = Err.Dialog) { return Lock(file, null, showErr); }

    /// <summary>Unlock file originally locked with 'Lock'. Allow the target file to get modified by closing the stream.</summary>
    public static bool Unlock(string file)
    {
      lock (LockedStreams)
      {
        // A path that was never locked is ignored, and the method still returns true.
        var i = LockedFiles.IndexOf(file);
        if (i > -1)
        {
          LockedFiles.RemoveAt(i);
          // The name is removed first, then the stream at the same index is disposed and removed,
          // keeping both lists aligned.
          LockedStreams[i]?.Dispose();
          LockedStreams.RemoveAt(i);
        }
      }
      return true;
    }

    /// <summary>Unlock file originally locked with 'Lock' and delete it.</summary>
    public static bool UnlockAndDelete(string file, Err showErr = Err.Dialog) { return Unlock(file) && Delete(file, showErr); }

    /// <summary>Unlock all files. Allow the target files to get modified by closing the streams.</summary>
    public static void Unlock()
    {
      lock (LockedStreams)
      {
        // Disposes every held stream before both lists are cleared, so no handle stays open after
        // the registry is emptied.
        for (int i = 0, iLen = LockedStreams.Count; i < iLen; i++) LockedStreams[i]?.Dispose();
        LockedFiles.Clear();
        LockedStreams.Clear();
      }
    }

    /// <summary>Check if path is a file.</summary>
    public static bool Is(string file) { return File.Exists(file); }

    /// <summary>Check if path is not a file.</summary>
    public static bool Missing(string file) { return !File.Exists(file); }

    /// <summary>Returns file path Directory Separator or creates necessary folders. String functions doesn't check folder existence, this function will check folder existence.</summary>
    public static string Get(string file)
    {
      // Only the parent folder is created; the file itself is left untouched and the same path
      // string is returned, so calls can be nested inside a stream constructor.
      string dir = Paths.GetDir(file);
      if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
      return file;
    }

    /// <summary>Move a file from empty path to empty path without overwrite.</summary>
    public static bool Move(string from, string to, Err showErr = Err.Dialog)
    {
      try
      {
        // A move is attempted only when the source exists and the target does not; an existing
        // target makes the method return false without reporting anything.
        if (File.Exists(from) && Missing(to))
        {
          var dirFrom = Paths.GetDir(from);
          var dirTo = Paths.GetDir(to);

          // Compares parent folders ignoring case, so no folder needs to be created when source
          // and target share one.
          if (Str.Equal(dirFrom, dirTo, true))
          {
            // When the names differ only by case, for example a.txt to A.TXT, no move happens and
            // true is still returned.
            if (Str.NotEqual(Paths.GetName(from), Paths.GetName(to), true)) File.Move(from, to);
            return true; // if directories are the same they exist
          }

          // create dir and move file
          if (Folders.Create(dirTo, showErr))
          {
            // Runs only after Folders.Create reports success for the target folder.
            File.Move(from, to);
            return true;
          }
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Move a file from empty path to path with overwrite support.</summary>
    public static bool MoveReplace(string from, string to, Err showErr = Err.Dialog)
    {
      try
      {
        // Unlike Move, an existing target is deleted before the move, so the previous target
        // content is lost.
        if (File.Exists(from))
        {
          var dirTo = Paths.GetDir(to);

          if (Str.Equal(Paths.GetDir(from), dirTo, true))
          {
            // The target is deleted only when the names differ ignoring case, because a case-only
            // difference names the source file itself and deleting it would destroy the file being
            // moved.
            if (Str.NotEqual(Paths.GetName(from), Paths.GetName(to), true))
            {
              if (File.Exists(to)) File.Delete(to);
              File.Move(from, to);
            }
            return true;
          }

          // create dir and move file
          if (Folders.Create(dirTo, showErr))
          {
            // Delete and move are separate calls; if the move then fails, the old target is
            // already gone and the exception is reported.
            if (File.Exists(to)) File.Delete(to);
            File.Move(from, to);
            return true;
          }
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Rename file if not already named like newName.</summary>
    public static bool Rename(string file, string newName, Err showErr = Err.Dialog)
    {
      try
      {
        if (File.Exists(file))
        {
          // The name comparison here is case-sensitive, so a case-only rename such as a.txt to
          // A.txt is passed to API.IO.MoveFile, while an identical name returns true without a
          // call.
          if (Paths.GetName(file) != newName && !API.IO.MoveFile(file, Paths.GetDirDS(file) + newName))
          {
            // The translated message is joined with the path on a new line and shown through
            // UI.Say.
            UI.Say(Str.JoinNL(Trans.Get("Failed to rename file:"), file), true, showErr, false);
            return false;
          }
          return true;
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Rename file if not already named like newName and delete existing output.</summary>
    public static bool RenameReplace(string file, string newName, Err showErr = Err.Dialog)
    {
      try
      {
        if (File.Exists(file))
        {
          // Works on the bare file name; newPath is built from the folder with a trailing
          // separator plus newName.
          var curName = Paths.GetName(file);
          if (curName != newName)
          {
            var newPath = Paths.GetDirDS(file) + newName;
            // With file a.txt and newName A.txt the comparison ignoring case matches, so the
            // target is not deleted, because on a case-insensitive file system it is the source
            // file itself.
            if (Str.NotEqual(curName, newName, true) && File.Exists(newPath)) File.Delete(newPath); // do not delete if trying to rename to same file.
            if (!API.IO.MoveFile(file, newPath))
            {
              UI.Say(Str.JoinNL(Trans.Get("Failed to rename file:"), file), true, showErr, false);
              return false;
            }
          }
          return true;
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Rename file if not already named like newName.</summary>
    public static bool Rename(string dir, string fromName, string toName, Err showErr = Err.Dialog)
    {
      try
      {
        // Str.AddDS makes sure the folder ends with a separator, so dir can be given with or
        // without one.
        var dirDS = Str.AddDS(dir);
        var fromPath = dirDS + fromName;
        if (File.Exists(fromPath))
        {
          // Same decision as the single-path Rename: identical names succeed without a call, and a
          // case-only change is handed to API.IO.MoveFile.
          if (fromName != toName && !API.IO.MoveFile(fromPath, dirDS + toName))
          {
            UI.Say(Str.JoinNL(Trans.Get("Failed to rename file:"), fromPath), true, showErr, false);
            return false;
          }
          return true;
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Rename file if not already named like newName and delete existing output.</summary>
    public static bool RenameReplace(string dir, string fromName, string toName, Err showErr = Err.Dialog)
    {
      try
      {
        var dirDS = Str.AddDS(dir);
        var fromPath = dirDS + fromName;
        if (File.Exists(fromPath))
        {
          if (fromName != toName)
          {
            var toPath = dirDS + toName;
            // Same guard as in the single-path RenameReplace: with fromName b.dat and toName B.DAT
            // nothing is deleted, since both name the same file where case is ignored.
            if (Str.NotEqual(fromName, toName, true) && File.Exists(toPath)) File.Delete(toPath); // do not delete if trying to rename to same file.
            if (!API.IO.MoveFile(fromPath, toPath))
            {
              UI.Say(Str.JoinNL(Trans.Get("Failed to rename file:"), fromPath), true, showErr, false);
              return false;
            }
          }
          return true;
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Copy a file from empty path to empty path without overwrite.</summary>
    public static bool Copy(string from, string to, Err showErr = Err.Dialog)
    {
      try
      {
        if (File.Exists(from))
        {
          var dir = Paths.GetDir(to);
          // True when source and target are the same path ignoring case; copying a file onto
          // itself is skipped and the method returns false.
          var isInternalCopy = Str.Equal(Paths.GetDir(from), dir, true) && Str.Equal(Paths.GetName(from), Paths.GetName(to), true);
          // An existing target makes the method return false without reporting; the target folder
          // is created only after the other checks pass.
          if (!isInternalCopy && !File.Exists(to) && Folders.Create(dir, showErr))
          {
            File.Copy(from, to);
            return true;
          }
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Copy a file from empty path to path with overwrite support.</summary>
    public static bool CopyReplace(string from, string to, Err showErr = Err.Dialog)
    {
      try
      {
        if (File.Exists(from))
        {
          var dir = Paths.GetDir(to);
          var isInternalCopy = Str.Equal(Paths.GetDir(from), dir, true) && Str.Equal(Paths.GetName(from), Paths.GetName(to), true);
          // The same self-copy guard as Copy, but an existing target is overwritten by File.Copy
          // with overwrite set to true.
          if (!isInternalCopy && Folders.Create(dir, showErr))
          {
            File.Copy(from, to, true);
            return true;
          }
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Check if file has attribute ReadOnly.</summary>
    public static bool IsReadOnly(string file) { return (File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly; }

    /// <summary>Check if file has attribute Hidden.</summary>
    public static bool IsHidden(string file) { return (File.GetAttributes(file) & FileAttributes.Hidden) == FileAttributes.Hidden; }

    /// <summary>Check if file has attribute System.</summary>
    public static bool IsSystem(string file) { return (File.GetAttributes(file) & FileAttributes.System) == FileAttributes.System; }

    /// <summary>Remove attribute ReadOnly to prevent Unauthorized Access or UnauthorizedAccessExceptions.</summary>
    public static void RemoveReadOnly(string file)
    {
      var attr = File.GetAttributes(file);
      // Attributes are written back only when ReadOnly is set, leaving other flags in place:
      // ReadOnly|Archive becomes Archive.
      if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) File.SetAttributes(file, RemoveAttr(attr, FileAttributes.ReadOnly));
    }

    /// <summary>Add attribute ReadOnly to prevent manipulation.</summary>
    public static void SetReadOnly(string file) { File.SetAttributes(file, File.GetAttributes(file) | FileAttributes.ReadOnly); }

    /// <summary>
    /// Clears the given flags with a bitwise AND against their complement; used by RemoveReadOnly
    /// on an attribute value it has already read.
    /// </summary>
    static FileAttributes RemoveAttr(FileAttributes attributes, FileAttributes attributesToRemove) { return attributes & ~attributesToRemove; }

    /// <summary>Remove attribute to prevent Unauthorized Access or UnauthorizedAccessExceptions.</summary>
    public static void RemoveAttr(string file, FileAttributes attributesToRemove) { File.SetAttributes(file, File.GetAttributes(file) & ~attributesToRemove); }

    /// <summary>Remove all attributes to prevent Unauthorized Access or UnauthorizedAccessExceptions.</summary>
    public static void CleanAttr(string file) { File.SetAttributes(file, FileAttributes.Normal); }

    /// <summary>Check if 'file' is locked.</summary>
    public static bool IsFileLocked(string file, Err showErr = Err.Dialog)
    {
      FileStream fs = null;
      try
      {
        // Opening with ReadWrite access and no sharing fails if any other handle is open on the
        // file, including one held by this class's own Lock.
        fs = new FileInfo(file).Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        return false;
      }
      catch (IOException ex) when (!(ex is FileNotFoundException || ex is DirectoryNotFoundException)) { return true; }
      catch (Exception ex) { UI.Say(ex, showErr); }
      finally { fs?.Close(); }
      return false;
    }

    /// <summary>Get time file created.</summary>
    public static bool GetDateCreated(string file, out DateTime dateCreated, Err showErr = Err.Dialog)
    {
      try
      {
        // On failure the out value is DateTime.MaxValue and the method returns false, so callers
        // must check the return value before using the date.
        dateCreated = new FileInfo(file).CreationTime;
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      dateCreated = DateTime.MaxValue;
      return false;
    }

    /// <summary>Get UTC time file created.</summary>
    public static bool GetDateCreatedUtc(string file, out DateTime dateCreatedUtc, Err showErr = Err.Dialog)
    {
      try
      {
        dateCreatedUtc = new FileInfo(file).CreationTimeUtc;
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      dateCreatedUtc = DateTime.MaxValue;
      return false;
    }

    /// <summary>Get time file last modified.</summary>
    public static bool GetDateModified(string file, out DateTime dateModified, Err showErr = Err.Dialog)
    {
      try
      {
        dateModified = new FileInfo(file).LastWriteTime;
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      dateModified = DateTime.MaxValue;
      return false;
    }

    /// <summary>Get UTC time file last modified.</summary>
    public static bool GetDateModifiedUtc(string file, out DateTime dateModifiedUtc, Err showErr = Err.Dialog)
    {
      try
      {
        dateModifiedUtc = new FileInfo(file).LastWriteTimeUtc;
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      dateModifiedUtc = DateTime.MaxValue;
      return false;
    }

    /// <summary>Set time file created.</summary>
    public static bool SetDateCreated(string file, DateTime dateCreated, Err showErr = Err.Dialog)
    {
      try
      {
        // Setting the time throws for a missing file, which is caught and reported as a false
        // result.
        new FileInfo(file).CreationTime = dateCreated;
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Set time file last modified.</summary>
    public static bool SetDateModified(string file, DateTime dateModified, Err showErr = Err.Dialog)
    {
      try
      {
        new FileInfo(file).LastWriteTime = dateModified;
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Set both time file created and time file last modified.</summary>
    public static bool SetDate(string file, DateTime date, Err showErr = Err.Dialog)
    {
      try
      {
        var fi = new FileInfo(file);
        // Creation time is set before write time; if the first assignment throws, neither value is
        // changed and false is returned.
        fi.CreationTime = date;
        fi.LastWriteTime = date;
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Get available file path. If 'firstFilePath' exists, try next numbered file.</summary>
    public static bool GetAvailablePath(ref string firstFilePathToTry, bool appendTime = false, Err showErr = Err.Dialog)
    {
      // Splits the path into folder, bare name and extension so a suffix can be placed before the
      // extension.
      string f = firstFilePathToTry;
      string dir = Paths.GetDir(f);
      string name = Paths.GetNameWithoutExt(f);
      string ext = Paths.GetExtWithDot(f);
      // Numbering starts at 2 and is formatted with at least two digits.
      int count = 2;

      // With appendTime the first candidate already carries a time stamp in parentheses, even when
      // the plain path is free.
      if (appendTime) f = Str.Join(dir, Str.DS, name, " (", Time.ToStr(DateTime.Now, true), ")", ext);

      // Creates the folder first; if that fails the ref argument keeps its original value and
      // false is returned.
      if (!Folders.Create(dir, showErr)) return false;

      // Without appendTime, if C:\out\log.txt exists the loop tries C:\out\log (02).txt, then
      // C:\out\log (03).txt, until a free name is found. With appendTime the candidates look like
      // log (stamp (02)).txt, and the stamp is taken again on each pass.
      if (File.Exists(f))
      {
        while (File.Exists(f)) f = Str.Join(dir, Str.DS, name, appendTime ? " (" + Time.ToStr(DateTime.Now, true) + " (" : " (", (count++).ToString("00"), appendTime ? "))" : ")", ext);
      }

      // The ref argument is updated only on success; the path is free at the moment it is checked
      // but is not reserved.
      firstFilePathToTry = f;
      return true;
    }

    /// <summary>Encrypt file.</summary>
    public static bool Encrypt(string file, string key = null, Err showErr = Err.Dialog)
    {
      try
      {
        if (File.Exists(file))
        {
          // The whole file is read into memory, passed with the key from Data.GetKey to
          // Data.Encrypt, and the result is written over the same path. A missing file returns
          // false without a report.
          var enc = Data.Encrypt(File.ReadAllBytes(file), Data.GetKey(key));
          File.WriteAllBytes(file, enc);
          return true;
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Encrypt file text.</summary>
    public static bool EncryptText(string file, string key = null, Err showErr = Err.Dialog)
    {
      try
      {
        if (File.Exists(file))
        {
          // Same read-transform-overwrite flow as Encrypt, but through Data.EncryptText.
          var enc = Data.EncryptText(File.ReadAllBytes(file), Data.GetKey(key));
          File.WriteAllBytes(file, enc);
          return true;
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Decrypt file.</summary>
    public static bool Decrypt(string file, string key = null, Err showErr = Err.Dialog)
    {
      try
      {
        if (File.Exists(file))
        {
          // Reverses Encrypt with the same key lookup, and the result replaces the file content in
          // place.
          var enc = Data.Decrypt(File.ReadAllBytes(file), Data.GetKey(key));
          File.WriteAllBytes(file, enc);
          return true;
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Decrypt file text.</summary>
    public static bool DecryptText(string file, string key = null, Err showErr = Err.Dialog)
    {
      try
      {
        if (File.Exists(file))
        {
          // Counterpart of EncryptText through Data.DecryptText; the variable name enc holds the
          // decrypted bytes here.
          var enc = Data.DecryptText(File.ReadAllBytes(file), Data.GetKey(key));
          File.WriteAllBytes(file, enc);
          return true;
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>If file exists, delete it.</summary>
    public static bool Delete(string file, Err showErr = Err.Dialog)
    {
      try
      {
        // A missing file is not an error: the method returns true, so the result means the file is
        // absent afterwards.
        if (File.Exists(file)) File.Delete(file);
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>If file exists, remove attributes and delete it.</summary>
    public static bool ForceDelete(string file, Err showErr = Err.Dialog)
    {
      try
      {
        if (File.Exists(file))
        {
          try
          {
            // A plain delete is tried first; attributes are changed only if it fails with
            // UnauthorizedAccessException.
            File.Delete(file);
          }
          catch (UnauthorizedAccessException)
          {
            // Resetting to Normal clears ReadOnly, Hidden and System before the second attempt; if
            // that attempt also fails, the outer handler reports it.
            File.SetAttributes(file, FileAttributes.Normal);
            File.Delete(file);
          }
        }
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>If file exists, recycle it.</summary>
    public static bool Recycle(string file, Err showErr = Err.Dialog)
    {
      try
      {
        // The Visual Basic file-system call sends the file to the Recycle Bin, shows only error
        // dialogs, and with UICancelOption.DoNothing a user cancel does not throw. A missing file
        // returns true.
        if (File.Exists(file)) Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(file, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>If file exists, remove attributes and recycle it.</summary>
    public static bool ForceRecycle(string file, Err showErr = Err.Dialog)
    {
      try
      {
        if (File.Exists(file))
        {
          try
          {
            // Same recycle call as Recycle; the attribute reset below runs only after an
            // UnauthorizedAccessException.
            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(file, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
          }
          catch (UnauthorizedAccessException)
          {
            // The attributes are reset to Normal and the same recycle call is made again; a second
            // failure goes to the outer handler.
            File.SetAttributes(file, FileAttributes.Normal);
            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(file, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
          }
        }
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>StreamReader shortcut with optimal arguments.</summary>
    public static StreamReader SR(string file) { return new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8); }

    /// <summary>StreamReader shortcut with optimal arguments.</summary>
    public static StreamReader SR(string file, Encoding enc) { return new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), enc ?? Encoding.UTF8); }

    /// <summary>BinaryReader shortcut with optimal arguments.</summary>
    public static BinaryReader BR(string file) { return new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8); }

    /// <summary>BinaryReader shortcut with optimal arguments.</summary>
    public static BinaryReader BR(string file, Encoding enc) { return new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), enc ?? Encoding.UTF8); }

    /// <summary>StreamWriter shortcut with optimal arguments.</summary>
    public static StreamWriter SW(string file, bool append = false) { return new StreamWriter(new FileStream(Get(file), append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read), Encoding.UTF8); }

    /// <summary>StreamWriter shortcut with optimal arguments.</summary>
    public static StreamWriter SW(string file, Encoding enc, bool append = false) { return new StreamWriter(new FileStream(Get(file), append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read), enc ?? Encoding.UTF8); }

    /// <summary>BinaryWriter shortcut with optimal arguments.</summary>
    public static BinaryWriter BW(string file, bool append = false) { return new BinaryWriter(new FileStream(Get(file), append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read), Encoding.UTF8); }

    /// <summary>BinaryWriter shortcut with optimal arguments.</summary>
    public static BinaryWriter BW(string file, Encoding enc, bool append = false) { return new BinaryWriter(new FileStream(Get(file), append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read), enc ?? Encoding.UTF8); }

    /// <summary>Create empty file.</summary>
    public static bool Create(string file, Err showErr = Err.Dialog)
    {
      try
      {
        // An existing file is left unchanged with its content; only a missing one is created
        // empty. The handle is closed right away by the empty using block.
        if (!File.Exists(Get(file))) using (File.Create(file)) { }
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Create empty file.</summary>
    public static bool Write(string file, Err showErr = Err.Dialog)
    {
      try
      {
        // Unlike Create, this truncates an existing file to zero length.
        using (File.Create(Get(file))) return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Write binary to file.</summary>
    public static bool Write(string file, MemoryStream ms, Err showErr = Err.Dialog)
    {
      try
      {
        // Length is cast to int, and ToArray copies the whole stream no matter where its Position
        // stands.
        int iLen = (int)ms.Length;
        // FileMode.Create replaces any earlier content; the whole buffer is written in one call.
        using (FileStream fs = new FileStream(Get(file), FileMode.Create)) fs.Write(ms.ToArray(), 0, iLen);
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Write binary to file.</summary>
    public static bool Write(string file, byte[] data, Err showErr = Err.Dialog)
    {
      try
      {
        // A null array throws inside the try and is reported, giving false.
        int iLen = data.Length;
        using (FileStream fs = new FileStream(Get(file), FileMode.Create)) fs.Write(data, 0, iLen);
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Write text to file. Creates folders if they don't exist.</summary>
    public static bool WriteText(string file, string text, bool skipExistingFile = false, Err showErr = Err.Dialog) { return WriteText(file, text, out bool exists, skipExistingFile, showErr); }

    /// <summary>Write text to file. Creates folders if they don't exist.</summary>
    public static bool WriteText(string file, string text, out bool exists, bool skipExistingFile = false, Err showErr = Err.Dialog)
    {
      bool r;
      // The non-short-circuit & always runs File.Exists, but exists is true only when the file
      // exists and skipExistingFile is set; with the flag off, exists is false even for an
      // existing file.
      exists = r = File.Exists(file) & skipExistingFile;
      // A skipped write still counts as success and returns true.
      if (r) return true;

      try
      {
        // SW truncates any existing file and writes UTF-8; r stays false if SW or Write throws.
        using (StreamWriter writer = SW(file)) writer.Write(text);
        r = true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return r;
    }

    /// <summary>Write text to file. Creates folders if they don't exist.</summary>
    public static bool WriteText(string file, string text, Encoding enc, bool skipExistingFile = false, Err showErr = Err.Dialog) { return WriteText(file, text, enc, out bool exists, skipExistingFile, showErr); }

    /// <summary>Write text to file. Creates folders if they don't exist.</summary>
    public static bool WriteText(string file, string text, Encoding enc, out bool exists, bool skipExistingFile = false, Err showErr = Err.Dialog)
    {
      bool r;
      // Same skip rule as the UTF-8 overload: exists is true only when skipping actually happened.
      exists = r = File.Exists(file) & skipExistingFile;
      if (r) return true;

      try
      {
        // A null encoding falls back to UTF-8 inside SW.
        using (StreamWriter writer = SW(file, enc)) writer.Write(text);
        r = true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return r;
    }

    /// <summary>Write text to file. Creates folders if they don't exist.</summary>
    public static bool WriteLines(string file, string[] textLines, Err showErr = Err.Dialog)
    {
      try
      {
        using (StreamWriter writer = SW(file))
          for (int i = 0, iLen = textLines.Length; i < iLen; i++) writer.WriteLine(textLines[i]);
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Write text to file. Creates folders if they don't exist.</summary>
    public static bool WriteLines(string file, string[] textLines, Encoding enc, Err showErr = Err.Dialog)
    {
      try
      {
        using (StreamWriter writer = SW(file, enc))
          for (int i = 0, iLen = textLines.Length; i < iLen; i++) writer.WriteLine(textLines[i]);
        return true;
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return false;
    }

    /// <summary>Read first line and verify if path is a directory or file. Returns path and DS if directory.</summary>
    public static bool ReadPath(string file, out string path, bool isFile = false, Err showErr = Err.Dialog)
    {
      try
      {
        // A missing file, an empty file or an exception all end with path set to Str.Empty and
        // false.
        if (File.Exists(file))
        {
          using (var reader = SR(file))
          {
            if (!reader.EndOfStream)
            {
              // Only the first line is read; the rest of the file is ignored.
              path = reader.ReadLine();
              // With isFile the result is whether that line names an existing file, and the line
              // is returned as read.
              if (isFile) return File.Exists(path);
              if (Directory.Exists(path))
              {
                // A folder path gets a trailing separator, so C:\data becomes C:\data plus the
                // separator, ready for a file name to be appended.
                Str.AddDS(ref path);
                return true;
              }
              // The first line names neither an existing folder nor, with isFile, a file: path
              // keeps that line but false is returned.
              return false;
            }
          }
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      path = Str.Empty;
      return false;
    }

    /// <summary>Read first line and verify if path is a directory or file. Returns path and DS if directory.</summary>
    public static bool ReadPath(string file, out bool exists, out string path, bool isFile = false, Err showErr = Err.Dialog)
    {
      bool exist;
      // Reports whether the source file exists separately from whether its first line is a valid
      // path, so callers can tell the two failures apart.
      exists = exist = File.Exists(file);
      if (exist)
      {
        try
        {
          using (var reader = SR(file))
          {
            if (!reader.EndOfStream)
            {
              path = reader.ReadLine();
              if (isFile) return File.Exists(path);
              if (Directory.Exists(path))
              {
                Str.AddDS(ref path);
                return true;
              }
              return false;
            }
          }
        }
        catch (Exception ex) { UI.Say(ex, showErr); }
      }
      path = Str.Empty;
      return false;
    }

    /// <summary>Read entire file using BinaryReader.</summary>
    public static byte[] ReadBytes(string file, Err showErr = Err.Dialog)
    {
      try
      {
        // Length is cast to int, so the whole file must fit in one array; any failure returns an
        // empty array, which looks the same as an empty file.
        using (BinaryReader reader = BR(file)) return reader.ReadBytes((int)reader.BaseStream.Length);
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return new byte[0];
    }

    /// <summary>Read part of file using BinaryReader.</summary>
    public static byte[] ReadBytes(string file, int start, int count, Err showErr = Err.Dialog)
    {
      try
      {
        using (BinaryReader reader = BR(file))
        {
          // start is a byte offset; ReadBytes then returns fewer than count bytes when the end of
          // the file comes first, and an empty array at or past the end.
          reader.BaseStream.Position = start;
          return reader.ReadBytes(count);
        }
      }
      catch (Exception ex) { UI.Say(ex, showErr); }
      return new byte[0];
    }

    /// <summary>Read entire file.</summary>
    public static bool ReadText(string file, out string text, Err showErr = Err.Dialog) { return ReadText(file, out bool exists, out text, null, 0, showErr); }

    /// <summary>Read entire file.</summary>
    public static bool ReadText(string file, out string text, Encoding enc, Err showErr = Err.Dialog) { return ReadText(file, out bool exists, out text, enc, 0, showErr); }
    
    /// <summary>Read entire file.</summary>
    public static bool ReadText(string file, out bool exists, out string text, Err showErr = Err.Dialog) { return ReadText(file, out exists, out text, null, 0, showErr); }

    /// <summary>Read entire file.</summary>
    public static bool ReadText(string file, out bool exists, out string text, Encoding enc, Err showErr = Err.Dialog) { return ReadText(file, out exists, out text, enc, 0, showErr); }

    /// <summary>Read entire file.</summary>
    public static bool ReadText(string file, out bool exists, out string text, Encoding enc, int streamPosition = 0, Err showErr = Err.Dialog)
    {
      bool r;
      exists = r = File.Exists(file);

      if (r)
      {
        try
        {
          using (var reader = SR(file, enc))
          {
            // Position is set in bytes on the base stream before the reader buffers anything, so
            // reading starts at that byte offset; 0 or a negative value reads from the start.
            if (streamPosition > 0) reader.BaseStream.Position = streamPosition;
            text = reader.ReadToEnd();
          }
          // true means the text was read, possibly empty; false means the file is missing or
          // reading failed, and text is then Str.Empty.
          return true;
        }
        catch (Exception ex) { UI.Say(ex, showErr); }
      }

      text = Str.Empty;
      return false;
    }

    /// <summary>Read first line.</summary>
    public static bool ReadLine(string file, out string textLine, Err showErr = Err.Dialog) { return ReadLine(file, out bool exists, out textLine, null, showErr); }

    /// <summary>Read first line.</summary>
    public static bool ReadLine(string file, out string textLine, Encoding enc, Err showErr = Err.Dialog) { return ReadLine(file, out bool exists, out textLine, enc, showErr); }

    /// <summary>Read first line.</summary>
    public static bool ReadLine(string file, out bool exists, out string textLine, Err showErr = Err.Dialog) { return ReadLine(file, out exists, out textLine, null, showErr); }

    /// <summary>Read first line.</summary>
    public static bool ReadLine(string file, out bool exists, out string textLine, Encoding enc, Err showErr = Err.Dialog)
    {
      bool r;
      exists = r = File.Exists(file);

      if (r)
      {
        try
        {
          using (var reader = SR(file, enc))
          {
            // An existing but empty file returns false with exists true and textLine empty.
            if (!reader.EndOfStream)
            {
              // ReadLine drops the line terminator, so the returned text holds no trailing CR or
              // LF.
              textLine = reader.ReadLine();
              return true;
            }
          }
        }
        catch (Exception ex) { UI.Say(ex, showErr); }
      }

      textLine = Str.Empty;
      return false;
    }

    /// <summary>Read all lines.</summary>
    public static bool ReadLines(string file, out List<string> textLines, out int count, bool removeEmptyLines = true, Err showErr = Err.Dialog) { return ReadLines(file, out bool exists, out textLines, out count, null, removeEmptyLines, 0, 0, showErr); }

    /// <summary>Read all lines.</summary>
    public static bool ReadLines(string file, out List<string> textLines, out int count, Encoding enc, bool removeEmptyLines = true, Err showErr = Err.Dialog) { return ReadLines(file, out bool exists, out textLines, out count, enc, removeEmptyLines, 0, 0, showErr); }

    /// <summary>Count lines.</summary>
    public static bool ReadLines(string file, out bool exists, out List<string> textLines, out int count, bool removeEmptyLines = true, Err showErr = Err.Dialog) { return ReadLines(file, out exists, out textLines, out count, null, removeEmptyLines, 0, 0, showErr); }

    /// <summary>Count lines.</summary>
    public static bool ReadLines(string file, out bool exists, out List<string> textLines, out int count, Encoding enc, bool removeEmptyLines = true, Err showErr = Err.Dialog) { return ReadLines(file, out exists, out textLines, out count, enc, removeEmptyLines, 0, 0, showErr); }

    /// <summary>Count lines. max<=0 is read all, otherwise limit to 'max' lines</summary>
    public static bool ReadLines(string file, out bool exists, out List<string> textLines, out int count, Encoding enc, bool removeEmptyLines = true, int max = 0, Err showErr = Err.Dialog) { return ReadLines(file, out exists, out textLines, out count, enc, removeEmptyLines, max, 0, showErr); }

    /// <summary>Count lines. max<=0 is read all, otherwise limit to 'max' lines</summary>
    public static bool ReadLines(string file, out bool exists, out List<string> textLines, out int count, Encoding enc, bool removeEmptyLines = true, int max = 0, int streamPosition = 0, Err showErr = Err.Dialog)
    {
      // Outputs are set before any check, so a missing file still yields an empty list and a count
      // of 0.
      textLines = new List<string>();
      count = 0;

      bool r;
      exists = r = File.Exists(file);
      if (r)
      {
        try
        {
          using (StreamReader reader = SR(file, enc))
          {
            // Same byte-offset start as ReadText.
            if (streamPosition > 0) reader.BaseStream.Position = streamPosition;

            // Only 0 is mapped to int.MaxValue; a negative max is never reached by the counter, so
            // it also reads every line.
            if (max == 0) max = int.MaxValue;
            // Given lines "a", "", "b" with removeEmptyLines true and max 0, the result is
            // ["a","b"] with count 2; with max 1 reading stops after ["a"] with count 1.
            while (!reader.EndOfStream)
            {
              string textLine = reader.ReadLine();
              // Lines that Str.NotEmpty rejects are skipped when removeEmptyLines is set, and
              // skipped lines do not count toward max.
              if (!removeEmptyLines || Str.NotEmpty(textLine))
              {
                textLines.Add(textLine);
                if (++count == max)
                {
                  r = true;
                  break;
                }
              }
            }
          }
          // Returns true whether reading stopped at max or at the end of the file; false only for
          // a missing file or a caught exception.
          return true;
        }
        catch (Exception ex) { UI.Say(ex, showErr); }
      }
      return false;
    }

    /// <summary>Read all lines.</summary>
    public static bool ReadLines(string file, out string[] textLines, out int count, bool removeEmptyLines = true, Err showErr = Err.Dialog) { return ReadLines(file, out bool exists, out textLines, out count, null, removeEmptyLines, 0, 0, showErr); }

    /// <summary>Read all lines.</summary>
    public static bool ReadLines(string file, out string[] textLines, out int count, Encoding enc, bool removeEmptyLines = true, Err showErr = Err.Dialog) { return ReadLines(file, out bool exists, out textLines, out count, enc, removeEmptyLines, 0, 0, showErr); }

    /// <summary>Count lines.</summary>
    public static bool ReadLines(string file, out bool exists, out string[] textLines, out int count, bool removeEmptyLines = true, Err showErr = Err.Dialog) { return ReadLines(file, out exists, out textLines, out count, null, removeEmptyLines, 0, 0, showErr); }

    /// <summary>Count lines.</summary>
    public static bool ReadLines(string file, out bool exists, out string[] textLines, out int count, Encoding enc, bool removeEmptyLines = true, Err showErr = Err.Dialog) { return ReadLines(file, out exists, out textLines, out count, enc, removeEmptyLines, 0, 0, showErr); }

    /// <summary>Count lines. max<=0 is read all, otherwise limit to 'max' lines</summary>
    public static bool ReadLines(string file, out bool exists, out string[] textLines, out int count, Encoding enc, bool removeEmptyLines = true, int max = 0, Err showErr = Err.Dialog) { return ReadLines(file, out exists, out textLines, out count, enc, removeEmptyLines, max, 0, showErr); }

    /// <summary>Count lines. max<=0 is read all, otherwise limit to 'max' lines</summary>
    public static bool ReadLines(string file, out bool exists, out string[] textLines, out int count, Encoding enc, bool removeEmptyLines = true, int max = 0, int streamPosition = 0, Err showErr = Err.Dialog)
    {
      // Starts with an empty array so callers get a non-null value even when reading fails.
      textLines = new string[0];
      // Delegates all reading, filtering and limits to the List overload and only converts the
      // result to an array on success.
      if (ReadLines(file, out exists, out List<string> list, out count, enc, removeEmptyLines, max, streamPosition, showErr))
      {
        textLines = list.ToArray();
        return true;
      }
      return false;
    }
  }
}
