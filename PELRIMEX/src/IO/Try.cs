using System;
using System.IO;
using System.Net;
using System.Text;
using static PELRIMEX.Interface.UI;
using static PELRIMEX.Threads.Th;
using static PELRIMEX.Data;
using Trans = PELRIMEX.Translate.Trans;
using B2 = PELRIMEX.Hash.B2;

using WF = System.Windows.Forms;
using MI = System.Windows.Forms.MethodInvoker;
using VF = Microsoft.VisualBasic.FileIO.FileSystem;
namespace PELRIMEX.IO;

#region Try
/// <summary>
/// Tries to read or write a file a number of times with Retry dialogs and more.
/// <para/>Also for simple creation of empty files and recycling or finally deleting files.
/// </summary>
public static class Try
{
  #region Negative Version Numbers
  /// <summary>
  /// A version number meaning that the file is empty.
  /// </summary>
  private const int EmptyFile = -1;
  /// <summary>
  /// A version number meaning that the file is corrupted.
  /// It also evaluates as "file is empty".
  /// </summary>
  private const int CorruptedFile = -2;
  /// <summary>
  /// A version number meaning that the given decryption algorythm failed.
  /// It also evaluates as "file is empty".
  /// </summary>
  private const int FailedToDecryptFile = -3;
  /// <summary>
  /// A version number meaning that the file doesn't exist.
  /// It also evaluates as "file is empty".
  /// </summary>
  private const int MissingFile = -4;
  #endregion
  #region Public Version Evaluations
  /// <summary>
  /// Is the file version number evaluted as failed decryption?
  /// <para/>Negative version numbers means a problem.
  /// </summary>
  public static bool FileDecryptionFailed(int version) => version == FailedToDecryptFile;
  /// <summary>
  /// Is the file version number evaluted as corrupted?
  /// <para/>Negative version numbers means a problem.
  /// </summary>
  public static bool FileIsCorrupted(int version) => version == CorruptedFile;
  /// <summary>
  /// Is the file version number evaluted as existing?
  /// <para/>Negative version numbers means a problem, but the file might still exist. Even if the number means failed decryption.
  /// </summary>
  public static bool FileExists(int version) => version > MissingFile;
  /// <summary>
  /// Is the file version number evaluted as missing?
  /// <para/>Negative version numbers means a problem.
  /// </summary>
  public static bool FileMissing(int version) => version == MissingFile;
  /// <summary>
  /// Is the file version number greater than empty (i.e. equal to or above 0)?
  /// <para/>Negative version numbers means no data.
  /// </summary>
  public static bool FileHasData(int version) => version > EmptyFile;
  /// <summary>
  /// Is the file version number evaluted as empty?
  /// <para/>Negative version numbers mean the file is empty.
  /// </summary>
  public static bool FileIsEmpty(int version) => version < 0;
  #endregion

  // --------------------------------------------------------------------------- Cancel Retry
  private static bool Cancel(Exception ex, Err showErr)
  {
    if (showErr == Err.Show)
      Say(ex, Err.Show);
    // Returns true to stop retrying. Only Err.Dialog asks the user; with any other mode the first
    // call after the silent retries gives up, and Show only reports before giving up.
    return showErr != Err.Dialog || !Retry(ex.Message, false, "Try again");
  }

  // --------------------------------------------------------------------------- Binary Reader
  /// <inheritdoc cref="BinaryReader(string, out bool, out bool, Encoding, Err)" select="param"/>
  public static BinaryReader BinaryReader(string file, Err showErr = Err.Dialog) => BinaryReader(file, out _, out _, null, showErr);

  /// <inheritdoc cref="BinaryReader(string, out bool, out bool, Encoding, Err)" select="param"/>
  public static BinaryReader BinaryReader(string file, Encoding enc, Err showErr = Err.Dialog) => BinaryReader(file, out _, out _, enc, showErr);

  /// <inheritdoc cref="BinaryReader(string, out bool, out bool, Encoding, Err)" select="param"/>
  public static BinaryReader BinaryReader(string file, out bool success, Err showErr = Err.Dialog) => BinaryReader(file, out success, out _, null, showErr);

  /// <inheritdoc cref="BinaryReader(string, out bool, out bool, Encoding, Err)" select="param"/>
  public static BinaryReader BinaryReader(string file, out bool success, Encoding enc, Err showErr = Err.Dialog) => BinaryReader(file, out success, out _, enc, showErr);

  /// <inheritdoc cref="BinaryReader(string, out bool, out bool, Encoding, Err)" select="param"/>
  public static BinaryReader BinaryReader(string file, out bool success, out bool exists, Err showErr = Err.Dialog) => BinaryReader(file, out success, out exists, null, showErr);

  /// <summary>
  /// Try get a reader for binary file that might be in use by other programs.
  /// <para/>
  /// The op is guaranteed to release file before returning.
  /// <para/>
  /// Use Data methods on the reader to evaluate data.
  /// </summary>
  /// <param name="file">does NOT replace any other file extension to .dat (like Paths.ReplaceExt would)</param>
  /// <param name="success">= exists and no retry was cancelled?</param>
  /// <param name="exists">= file exists?</param>
  /// <returns>reader with the data from file, or default empty reader if the file is missing, empty or reading was cancelled</returns>
  /// <remarks>
  /// The file will not be changed in any way.
  /// </remarks>
  public static BinaryReader BinaryReader(string file, out bool success, out bool exists, Encoding enc, Err showErr = Err.Dialog)
  {
    success = true;
    // 9 silent retries plus the first try give up to 10 attempts before Cancel is asked; once n is
    // below zero each further failure goes straight to Cancel, so a Retry answer in the dialog
    // loops with no wait.
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      // Existence is checked again on each pass, so a file deleted between retries ends the loop
      // with success false instead of retrying.
      if (!(exists = Files.Is(file)))
      {
        success = false; return Data.BR();
      }
      try
      {
        using BinaryReader rdr = Files.BR(file);
        // The int cast limits reads to files below 2 GB.
        int len = (int)rdr.BaseStream.Length;
        // Data.BR builds the reader from a copy of the bytes, so the file handle is closed by the
        // using before the caller reads.
        if (len > 0) return Data.BR(rdr.ReadBytes(len), enc); // ok or also failed... no retry
        // A zero length file counts as success with an empty reader.
        return Data.BR(); // no retry
      }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) { success = false; return Data.BR(); }
      }
    }
  }


  // --------------------------------------------------------------------------- Stream Reader
  /// <inheritdoc cref="StreamReader(string, out bool, out bool, Encoding, Err)" select="param"/>
  public static StreamReader StreamReader(string file, Err showErr = Err.Dialog) => StreamReader(file, out _, out _, null, showErr);
  /// <inheritdoc cref="StreamReader(string, out bool, out bool, Encoding, Err)" select="param"/>
  public static StreamReader StreamReader(string file, Encoding enc, Err showErr = Err.Dialog) => StreamReader(file, out _, out _, enc, showErr);

  /// <inheritdoc cref="StreamReader(string, out bool, out bool, Encoding, Err)" select="param"/>
  public static StreamReader StreamReader(string file, out bool success, Err showErr = Err.Dialog) => StreamReader(file, out success, out _, null, showErr);

  /// <inheritdoc cref="StreamReader(string, out bool, out bool, Encoding, Err)" select="param"/>
  public static StreamReader StreamReader(string file, out bool success, Encoding enc, Err showErr = Err.Dialog) => StreamReader(file, out success, out _, enc, showErr);

  /// <inheritdoc cref="StreamReader(string, out bool, out bool, Encoding, Err)" select="param"/>
  public static StreamReader StreamReader(string file, out bool success, out bool exists, Err showErr = Err.Dialog) => StreamReader(file, out success, out exists, null, showErr);

  /// <summary>
  /// Try get a reader for a file that might be in use by other programs.
  /// <para/>
  /// The op is guaranteed to release file before return.
  /// <para/>
  /// Use Data methods on the reader to evaluate data.
  /// </summary>
  /// <param name="file">does NOT replace any other file extension to .dat (like Paths.ReplaceExt would)</param>
  /// <param name="success">= exists and no retry was cancelled?</param>
  /// <param name="exists">= file exists?</param>
  /// <returns>reader with the data from file, or default empty reader if the file is missing, empty or reading was cancelled</returns>
  /// <remarks>
  /// The file will not be changed in any way.
  /// </remarks>
  public static StreamReader StreamReader(string file, out bool success, out bool exists, Encoding enc, Err showErr = Err.Dialog)
  {
    success = true;
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      if (!(exists = Files.Is(file)))
      {
        success = false; return Data.SR();
      }
      try
      {
        using BinaryReader rdr = Files.BR(file);
        int len = (int)rdr.BaseStream.Length;
        if (len > 0) return Data.SR(rdr.ReadBytes(len), enc); // ok or also failed... no retry
        return Data.SR(); // no retry
      }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) { success = false; return Data.SR(); }
      }
    }
  }

  /// <summary>
  /// Try get a reader for a file whose content hash and version are stored in a .dat file beside it.
  /// <para/>
  /// The op is guaranteed to release file before return.
  /// <para/>
  /// Use Data methods on the reader to evaluate data.
  /// </summary>
  /// <param name="file">the file to read; its .dat file holds the content hash and version byte</param>
  /// <param name="hash">The 8 byte B2 hash of the file content.</param>
  /// <param name="hashMatch">hash stored in the .dat file matches the calculated hash?</param>
  /// <param name="version">0-255 byte user version number</param>
  /// <param name="maxVersion">Make argument value at least as high as the highest file reader version the code is programmed to read.
  /// <para/>A file with a higher version than this will evaluate as an empty file.</param>
  /// <returns>reader with the data from file, or default empty reader</returns>
  /// <remarks>
  /// Assume the file is MISSING if version == -4.<br/>
  /// Assume data is EMPTY if version is negative.<br/>
  /// version equal to or bigger than 1 might need special converter to handle the data correct.
  /// <para/>
  /// ONLY returns data if (hashMatch).<br/>
  /// The file will not be changed in any way.
  /// </remarks>
  public static StreamReader SR(string file, out int version, uint maxVersion, out byte[] hash, out bool hashMatch, Err showErr = Err.Dialog)
  {
    hash = new byte[0]; version = EmptyFile;
    hashMatch = false;
    byte[] data = ReadData(file, out bool exists, showErr); //Get full file
    // An empty content file and a missing one both return no data; only the version tells them
    // apart.
    if (data.Length == 0) { version = exists ? EmptyFile : MissingFile; return Data.SR(); }
    int datVersion; //version of the .dat file
    using BinaryReader brSalted = BR(file = Paths.ReplaceExt(file, "dat"), out datVersion, 0, showErr);
    { //escope prepare file version 0 checks
      int hlen = 8;
      hash = B2.Get(data, hlen); //unkeyed quick hash of content
      if (datVersion == 0) //file.dat exists and file version 0
      {
        // Only the first 8 bytes of the content hash are compared, matching the 8 byte hash
        // written by WriteHash.
        if (hashMatch = brSalted.ReadBytes(hlen).IsEqual(hash, hlen)) //file.dat content is valid?
        {
          version = brSalted.ReadByte(); //is file version number within the specified maxVersion range?
          // version is widened for the compare against the uint maxVersion; a stored byte above
          // maxVersion means a newer writer.
          if (version > maxVersion)
          {
            version = EmptyFile;
            Say(Str.JoinNL(new[] { Trans.Get("File format issue:"), file }), true, showErr, false); //file format issue... you need to update:
            return Data.SR(); //default reader
          }
          return Data.SR(data);
        }
      }
    }
    // Reached when the .dat file is missing, corrupted, has another version or its hash does not
    // match; version stays EmptyFile in every such case.
    return Data.SR(); //default reader
  }

  /// <summary>
  /// Try get a reader for a binary file written by <see cref="Write(BinaryWriter, MI, string, bool, int, Err, byte, string, EncryptionType, byte[])"/> that might be in use by other programs.
  /// <para/>
  /// The op is guaranteed to release file before return.
  /// <para/>
  /// Use Data methods on the reader to evaluate data.
  /// </summary>
  /// <param name="file">file with salted hash header, version byte and encryption type.</param>
  /// <param name="version">0-255 byte user version number</param>
  /// <param name="maxVersion">Make argument value at least as high as the highest file reader version the code is programmed to read.
  /// <para/>A file with a higher version than this will evaluate as an empty file.</param>
  /// <param name="crossUseID">
  /// <b>Must</b> be either null or same value for File Write as well as File Read.
  /// <para/>
  /// If not empty it is used as salt instead of file name + AppID, and as key if key is null.
  /// </param>
  /// <param name="key">
  /// <b>Must</b> evaluate as same value for File Write as well as File Read.
  /// <para/>
  /// If value is not null, then use that key to decrypt.
  /// </param>
  /// <returns>data or default if file don't exists or is corrupted or decryption failed</returns>
  /// <remarks>
  /// Assume the file is MISSING if version == -4.<br/>
  /// Assume data is CORRUPT if version == -2.<br/>
  /// Assume decryption FAILED if version == -3.<br/>
  /// Assume data is EMPTY if version is negative.<br/>
  /// version equal to or bigger than 1 might need special converter to handle the data correct.
  /// <para/>
  /// ONLY returns data if the salted hash matches.<br/>
  /// The file will not be changed in any way.
  /// </remarks>
  public static BinaryReader BR(string file, out int version, uint maxVersion = 0, Err showErr = Err.Dialog, string? crossUseID = null, byte[]? key = null)
  {
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      try
      {
        if (Files.Missing(file)) { version = MissingFile; return Data.BR(); }
        using BinaryReader brFile = Files.BR(file);
        int len = (int)brFile.BaseStream.Length; // include hash
        using BinaryReader brV0 = Data.BR(brFile.ReadBytes(len));
        // Header layout read here: byte 0 is the b2dat version (must be 0), byte 1 is hash size
        // minus 4, then the salted hash, then the payload. The len > 6 guard means at least 7
        // bytes, so the two header bytes plus a 4 byte minimum hash still leave content to hash.
        if (len > 6 && IsB2dat(brV0, ref len))
        {
          // This byte is the hash-header version. Only 0 is understood; any other value evaluates
          // as empty and asks the user to update.
          version = brV0.ReadByte();
          // Decode reads the next byte as the file's own user version, overwriting the hash-header
          // version just read into version.
          if (version == 0) return Decode(brV0, out version, len);
          version = EmptyFile;
          SayUpdate("File reader version issue:");
          return Data.BR(); //default reader
        }
        else //corrupted
        {
          version = CorruptedFile;
          Say(Str.JoinNL(new[] { Trans.Get("Corrupted file:"), file }), true, showErr, false); //file corrupted...:
          return Data.BR(); //default reader
        }
      }
      catch (Exception ex)
      {
        // Any exception, including a failure to open a file locked by another program, is retried
        // 9 times, 100 ms apart, before Cancel decides to give up or ask.
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) { version = File.Exists(file) ? EmptyFile : MissingFile; return Data.BR(); }
      }
    }

    //Try.BR local file functions
    void SayUpdate(string reason) => Say(Str.Join(new[] { Trans.Get(reason), Str.SP, Paths.GetName(file), Str.NL, Trans.Get("Please update"), Str.SP, Sett.Product }), true, showErr, false);
    bool IsB2dat(BinaryReader br, ref int len)
      => br.ReadByte() == 0 && IsHashMatch(br, ref len);
    bool IsHashMatch(BinaryReader br, ref int len)
    {
      // The stored size byte is hashSize - 4, so a byte of 0 means a 4 byte hash and hlen = 6
      // header bytes. Example: a stored 12 gives hsize 16 and hlen 18, and the hashed payload is
      // len - 18 bytes.
      int hsize = br.ReadByte() + 4, hlen = hsize + 2;
      if (len > hlen)
      {
        byte[] salt = Str.ToBytes(Str.IsEmpty(crossUseID) ? Paths.GetName(file) + Sett.AppID : crossUseID!); //make file name sensitive value be less guessable and project sensitive when wanted
        // The hash covers the payload plus the salt, never the header. A reader with a different
        // file name, AppID or crossUseID than the writer gets a mismatch and the file evaluates as
        // corrupted.
        if (br.ReadBytes(hsize).IsEqual(B2.Get(hsize, new[] { br.ReadBytes(len - hlen), salt })))
        { br.BaseStream.Position = hlen; len -= hlen; return true; }
      }
      return false; //embedded hash is invalid
    }
    BinaryReader Decode(BinaryReader br, out int v, int len)
    {
      v = br.ReadByte();
      int _encr = br.ReadByte();
      // The encryption byte must be a defined EncryptionType index; a value past the enum count
      // comes from a newer writer and evaluates as empty.
      if (v > maxVersion || _encr > Enum.GetValues(typeof(EncryptionType)).Length - 1)
      {
        v = EmptyFile;
        SayUpdate("File format issue:"); //hash version or encryption type > version / encr
        return Data.BR(); //default reader
      }
      EncryptionType encr = (EncryptionType)_encr;
      if (encr == EncryptionType.None)
        return Data.BR(br.ReadBytes(len - 2));
      // define key
      if (encr == EncryptionType.Unsafe)
      {
        // Same key rule as the writer: an explicit key wins, otherwise crossUseID bytes are used
        // when crossUseID is not empty.
        key = key == null && crossUseID.NotEmpty() ? Str.ToBytes(crossUseID!) : key;
        return Data.BR(br.ReadBytes(len - 2).Decrypt(key));
      }
      //else encr is a safe encryption type
      key = key == null && crossUseID.NotEmpty() ? Str.ToBytes(crossUseID!) : key;
      //decrypted hash match as well as decrypt success?
      byte[] hash = br.ReadBytes(8), dCode = br.ReadBytes(len - 10);
      byte[] dBytes = encr == EncryptionType.SafeText ? dCode.DecryptText(key) : dCode.Decrypt(key);
      // Comparing the hash of the decrypted bytes with the stored one is the only check that the
      // key was right; a mismatch evaluates as failed decryption, not as corrupted.
      if (hash.IsEqual(B2.Get(dBytes, 8), 8)) return Data.BR(dBytes);
      v = FailedToDecryptFile;
      Say(Str.JoinNL(new[] { Trans.Get("File decryption failed:"), file }), true, showErr, false); //decryption failed:
      return Data.BR();
    }
  }

  // --------------------------------------------------------------------------- Read Text
  /// <inheritdoc cref="ReadText(string, out bool, out string, Encoding, Err)" select="param"/>
  public static bool ReadText(string file, out string text, Err showErr = Err.Dialog) => ReadText(file, out _, out text, null, showErr);

  /// <inheritdoc cref="ReadText(string, out bool, out string, Encoding, Err)" select="param"/>
  public static bool ReadText(string file, out string text, Encoding enc, Err showErr = Err.Dialog) => ReadText(file, out _, out text, enc, showErr);

  /// <inheritdoc cref="ReadText(string, out bool, out string, Encoding, Err)" select="param"/>
  public static bool ReadText(string file, out bool exists, out string text, Err showErr = Err.Dialog) => ReadText(file, out exists, out text, null, showErr);

  /// <summary>
  /// Try read all text from a file until end.
  /// </summary>
  /// <param name="file">to be read</param>
  /// <param name="exists">= file.Exists()</param>
  /// <param name="text"> content or string.Empty</param>
  /// <returns>success?</returns>
  /// <remarks>
  /// false if the file is missing or any Retry was cancelled.
  /// <para/>
  /// never returns null
  /// </remarks>
  public static bool ReadText(string file, out bool exists, out string text, Encoding enc, Err showErr = Err.Dialog)
  {
    using StreamReader sr = StreamReader(file, out bool ok, out exists, enc, showErr);
    // HasData guards ReadToEnd on the default empty reader so the result is empty text rather than
    // null.
    text = sr.HasData() ? sr.ReadToEnd() : Str.Empty;
    return ok;
  }

  /// <inheritdoc cref="ReadText(string, out bool, out string, Encoding, Err)" select="param"/>
  public static string ReadText(string file, Err showErr = Err.Dialog) => ReadText(file, out bool _, out bool _, null, showErr);

  /// <inheritdoc cref="ReadText(string, out bool, out string, Encoding, Err)" select="param"/>
  public static string ReadText(string file, Encoding enc, Err showErr = Err.Dialog) => ReadText(file, out bool _, out bool _, enc, showErr);

  /// <inheritdoc cref="ReadText(string, out bool, out string, Encoding, Err)" select="param"/>
  public static string ReadText(string file, out bool success, Err showErr = Err.Dialog) => ReadText(file, out success, out bool _, null, showErr);

  /// <inheritdoc cref="ReadText(string, out bool, out string, Encoding, Err)" select="param"/>
  public static string ReadText(string file, out bool success, Encoding enc, Err showErr = Err.Dialog) => ReadText(file, out success, out bool _, enc, showErr);

  /// <inheritdoc cref="ReadText(string, out bool, out string, Encoding, Err)" select="param"/>
  public static string ReadText(string file, out bool success, out bool exists, Err showErr = Err.Dialog) => ReadText(file, out success, out exists, null, showErr);

  /// <param name="file">to be read</param>
  /// <param name="success">= exists and no retry was cancelled?</param>
  /// <param name="exists">= file.Exists()</param>
  /// <remarks>
  /// ALWAYS return STRING, even if success == false...
  /// <para/>
  /// return "" if there is no file or no data.
  /// </remarks>
  public static string ReadText(string file, out bool success, out bool exists, Encoding enc, Err showErr = Err.Dialog)
  {
    using StreamReader sr = StreamReader(file, out success, out exists, enc, showErr);
    return sr.HasData() ? sr.ReadToEnd() : Str.Empty;
  }

  // --------------------------------------------------------------------------- Read Data
  /// <param name="fileURL">web file link</param>
  /// <param name="len">length of the data read</param>
  /// <remarks>
  /// ALWAYS return an empty array, not null. But use len instead in if-tests. len == 0 means no data.
  /// <para/>
  /// Never returns null.
  /// </remarks>
  public static byte[] ReadData(Uri fileURL, out long len, Err showErr = Err.Dialog)
  {
    while (true)
    {
      // The web read has no silent retries: every failure goes to Cancel at once, and with
      // Err.Dialog the loop only ends when the user cancels.
      try { using Stream stream = WebRequest.Create(fileURL).GetResponse().GetResponseStream(); var data = stream.ToArray(); len = data.Length; return data; }
      catch (Exception ex) { if (Cancel(ex, showErr)) { len = 0; return new byte[0]; } }
    }
  }

  /// <inheritdoc cref="ReadData(string, out bool, Err)" select="param"/>
  public static byte[] ReadData(string file, Err showErr = Err.Dialog) => ReadData(file, out _, showErr);

  /// <param name="file">to be read</param>
  /// <param name="exists">= file.Exists()</param>
  /// <remarks>
  /// ALWAYS return an empty array, not null.
  /// <para/>
  /// Never returns null.
  /// </remarks>
  public static byte[] ReadData(string file, out bool exists, Err showErr = Err.Dialog)
  {
    int n = 9; //n is ordered by programmar to retry
    exists = true;
    while (true)
    {
      try
      {
        // Missing is checked inside the try so that a file removed during retries ends cleanly
        // with exists false.
        if (Files.Missing(file))
        { exists = false; return new byte[0]; }
        using BinaryReader rdr = Files.BR(file);
        int len = (int)rdr.BaseStream.Length;
        if (len > 0) return rdr.ReadBytes(len);
        return new byte[0];
      }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) return new byte[0];
      }
    }
  }

  // --------------------------------------------------------------------------- (Create) Write File
  /// <summary>
  /// Try create zero length file a number of retries.
  /// </summary>
  /// <returns>success?</returns>
  public static bool WriteFile(string file, Err showErr = Err.Dialog)
  {
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      // Files.Get is used for the path before creating; disposing the stream at once leaves a zero
      // length file and truncates an existing one.
      try { using (File.Create(Files.Get(file))) { return true; } }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) break;
      }
    }
    return false;
  }

  /// <summary>
  /// Try create zero length file in IPC dir a number of retries.<para/>
  /// Use to tell another program process to do something.
  /// </summary>
  /// <returns>success?</returns>
  public static bool WriteIpc(string id, Err showErr = Err.Dialog) => WriteFile(IPC.GetFile(id, false), showErr);

  /// <inheritdoc cref="WriteIpc(string, Err)"/>
  public static bool WriteIpcGlobal(string id, Err showErr = Err.Dialog) => WriteFile(IPC.GetFile(id, true), showErr);

  /// <summary>
  /// Write text to the IPC file of id.
  /// </summary>
  /// <param name="text">
  /// <br/>empty text is empty data
  /// </param>
  public static bool WriteIpc(string id, string text, Err showErr = Err.Dialog) => WriteData(Str.ToBytes(text), IPC.GetFile(id, false), showErr);

  /// <inheritdoc cref="WriteIpc(string, string, Err)"/>
  public static bool WriteIpcGlobal(string id, string text, Err showErr = Err.Dialog) => WriteData(Str.ToBytes(text), IPC.GetFile(id, true), showErr);

  /// <summary>
  /// IPC write that shows a message if writing failed.
  /// </summary>
  /// <param name="text">The text that is written if !empty. Also shown if writing failed and failureMessage is empty</param>
  /// <param name="failureMessage">The text that is shown to user if writing IPC data failed. If empty, then use text for it</param>
  /// <param name="showErr"></param>
  /// <returns>success?</returns>
  public static bool WriteIpcSay(string id, string text, string failureMessage = null, Err showErr = Err.Dialog)
  {
    bool success;
    if (Str.IsEmpty(text))
    {
      // Empty text only needs a marker file. Errors are silenced here so the only message shown is
      // the one chosen below.
      success = WriteFile(IPC.GetFile(id, false), Err.Silent);
      if (!success && Str.NotEmpty(failureMessage))
        Say(failureMessage, true, showErr, false);
    }
    else
    {
      success = WriteData(Str.ToBytes(text), IPC.GetFile(id, false), Err.Silent);
      if (!success)
        Say(Str.IsEmpty(failureMessage) ? text : failureMessage, true, showErr, false);
    }
    return success;
  }

  /// <inheritdoc cref="WriteIpcSay(string, string, string, Err)"/>
  public static bool WriteIpcSayGlobal(string id, string text, string failureMessage = null, Err showErr = Err.Dialog)
  {
    bool success;
    if (Str.IsEmpty(text))
    {
      success = WriteFile(IPC.GetFile(id, true), Err.Silent);
      if (!success && Str.NotEmpty(failureMessage))
        Say(failureMessage, true, showErr, false);
    }
    else
    {
      success = WriteData(Str.ToBytes(text), IPC.GetFile(id, true), Err.Silent);
      if (!success)
        Say(Str.IsEmpty(failureMessage) ? text : failureMessage, true, showErr, false);
    }
    return success;
  }

  /// <summary>
  /// Saves the content hash and a version byte of textFile to textFile.dat.
  /// <para/>
  /// Read it back with <see cref="SR(string, out int, uint, out byte[], out bool, Err)"/>.
  /// </summary>
  /// <param name="textFile">Full file path to the hashed file. Its extension is replaced by .dat for the hash file.</param>
  /// <param name="eightByteB2Hash">8 byte B2 hash of file content.</param>
  /// <param name="textFileVersion">0-255 byte version number</param>
  /// <returns>True if no IO error occured.</returns>
  public static bool WriteHash(string textFile, byte[] eightByteB2Hash, int textFileVersion = 0, Err showErr = Err.Dialog)
  {
    using BinaryWriter bw = Data.BW();
    // The .dat content is the 8 byte hash then the version byte, written through Write so it gets
    // the b2dat header with a 4 byte salted hash and user version 0, as SR expects.
    return Write(bw, () => { bw.Write(eightByteB2Hash); bw.Write((byte)textFileVersion); }, Paths.ReplaceExt(textFile, "dat"), 0, showErr);
  }

  /// <summary>Write to file that may be locked for write. Up to 10 tries.</summary>
  /// <returns>True if no IO error occured.</returns>
  public static bool WriteBW(BinaryWriter bw, string file, Err showErr = Err.Dialog, bool append = false) => WriteData(bw.ToArray(), file, showErr, append);

  /// <summary>Write to file that may be locked for write. Up to 10 tries.</summary>
  /// <returns>True if no IO error occured.</returns>
  public static bool WriteSW(StreamWriter sw, string file, Err showErr = Err.Dialog, bool append = false) => WriteData(sw.ToArray(), file, showErr, append);

  /// <summary>Write to file that may be locked for write. Up to 10 tries.</summary>
  /// <returns>True if no IO error occured.</returns>
  public static bool WriteText(string text, string file, Err showErr = Err.Dialog, bool append = false) => WriteData(Str.ToBytes(text), file, showErr, append);

  /// <summary>Write to file that may be locked for write. Up to 10 tries.</summary>
  /// <returns>True if no IO error occured.</returns>
  public static bool WriteData(byte[] data, string file, Err showErr = Err.Dialog, bool append = false)
  {
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      try { using (BinaryWriter bw = Files.BW(file, append)) bw.Write(data); return true; }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) break;
      }
    }
    return false;
  }

  /// <param name="work">is usually bw.Write(...) on writer.<br/>It is assumed that the work starts from writer.BaseStream.Position == 0</param>
  /// <param name="file">full file path</param>
  /// <param name="noIPC">if true, the IPC file watcher skips this file</param>
  /// <param name="fileVersion">0-255 (inside file header, not hash header)</param>
  /// <param name="showErr">how to report errors</param>
  /// <param name="hashSize">default is byte-size 4 / 32 bit. It is kept between 4 and 64.</param>
  /// <param name="crossUseID">
  /// If not empty it is used as salt instead of file name + AppID, and as key if key is null.
  /// </param>
  /// <param name="encr">encryption type of the data.</param>
  /// <param name="key">
  /// If value is null, then key is value of crossUseID if crossUseID.NotEmpty().
  /// </param>
  /// <remarks>
  /// Only writes if data is changed or the file doesn't exist.
  /// <para/>
  /// Read the file back with <see cref="BR(string, out int, uint, Err, string, byte[])"/>.
  /// </remarks>
  public static bool Write(BinaryWriter writer, MI work, string file, bool noIPC, int fileVersion = 0, Err showErr = Err.Dialog, byte hashSize = 4, string crossUseID = null!, EncryptionType encr = EncryptionType.None, byte[] key = null!) => Write(writer, work, file, noIPC, fileVersion, showErr, hashSize, crossUseID, encr, key, false);

  /// <inheritdoc cref="Write(BinaryWriter, MI, string, bool, int, Err, byte, string, EncryptionType, byte[])" select="param|remarks"/>
  /// <summary>Like Write, but keeps the file open and locked after writing.</summary>
  public static bool WriteLocked(BinaryWriter writer, MI work, string file, bool noIPC, int fileVersion = 0, Err showErr = Err.Dialog, byte hashSize = 4, string crossUseID = null!, EncryptionType encr = EncryptionType.None, byte[] key = null!) => Write(writer, work, file, noIPC, fileVersion, showErr, hashSize, crossUseID, encr, key, true);

  private static bool Write(BinaryWriter writer, MI work, string file,
    bool noIPC, int fileVersion, Err showErr, byte hashSize, string crossUseID, EncryptionType encr, byte[] key, bool lockFile)
  {
    // work fills writer; a failure here is reported as a data processing issue and nothing is
    // written to disk.
    try { work(); }
    catch (Exception ex) { SayDataProcessingIssue(ex, file, showErr); return false; }
    using BinaryWriter bw = Data.BW();
    byte[] data = writer.ToArray();
    // The writer is rewound and its content rewritten with the header in front. It is overwritten
    // rather than cleared, so it must not be shorter than before; the prefix grows the content, so
    // ToArray then holds the full new image.
    writer.BaseStream.Position = 0;
    // Inner header: b2dat version 0, user version, encryption type. BR's Decode reads them in this
    // order.
    writer.Write((byte)0); //b2dat version //
    writer.Write((byte)fileVersion);
    writer.Write((byte)encr); //Encryption Type
    if (encr == EncryptionType.None)
      writer.Write(data);
    else
    {
      // Unsafe encryption stores no content hash, so a wrong key is not detected on read; safe
      // types store 8 bytes that Decode checks after decrypting.
      if (encr != EncryptionType.Unsafe)
        writer.Write(B2.Get(data, 8)); //unkeyed quick hash of content
      //encrypt data
      key = key == null && crossUseID.NotEmpty() ? Str.ToBytes(crossUseID!) : key;
      writer.Write(encr == EncryptionType.SafeText ? data.EncryptText(key) : data.Encrypt(key));
    }
    data = writer.ToArray();
    //
    bw.Write(false); //b2dat version
    // Clamped to 4..64 so that hashSize - 4 fits the reader's rule hsize = byte + 4. Example: 100
    // becomes 64, stored as 60.
    if (hashSize > 64) hashSize = 64; else if (hashSize < 4) hashSize = 4;
    bw.Write((byte)(hashSize - 4));
    // The salt must be the same on read; renaming a file without crossUseID makes its hash fail,
    // which is why WriteRename writes a new header.
    byte[] salt = Str.ToBytes(crossUseID.IsEmpty() ? Paths.GetName(file) + Sett.AppID : crossUseID!); //b2dat
    bw.Write(B2.Get(hashSize, new[] { data, salt })); //rest of bw.BaseStream is the whole data

    bw.Write(data);
    data = bw.ToArray();
    bool IsSameData()
    {
      // Files in a folder named IPC are always written, since rewriting the same content is itself
      // the signal to another process.
      if (Paths.NameEquals(Paths.GetDir(file), "IPC"))
        return false;
      else try { int len = data.Length; if (File.Exists(file) && new FileInfo(file).Length == len && File.ReadAllBytes(file).IsEqual(data, len)) return true; } catch {; }
      return false;
    }
    if (!lockFile && IsSameData()) return true; //don't write the same data again; a file to lock is still opened and kept
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      try
      {
        // Registered before writing so the IPC watcher does not react to this program's own write.
        if (noIPC) IPC.SkipFile(file);
        if (lockFile)
        {
          BinaryWriter bwLockedFile;
          // The list of locked files and its streams share one index, so both are changed and read
          // under the same lock.
          int idx; lock (Files.LockedStreams) idx = Files.LockedFiles.IndexOf(file);
          if (idx < 0)
          {
            // The new stream is kept in LockedStreams and not disposed, which keeps the file
            // locked after return.
            bwLockedFile = Files.BW(file, false);
            lock (Files.LockedStreams)
            {
              Files.LockedFiles.Add(file);
              Files.LockedStreams.Add(bwLockedFile.BaseStream);
            }
          }
          else
            lock (Files.LockedStreams) bwLockedFile = Data.BW(Files.LockedStreams[idx], 0);
          bwLockedFile.Write(data);
          bwLockedFile.BaseStream.SetLength(data.Length); // a shorter rewrite leaves no tail of the last one
          bwLockedFile.Flush(); // on disk now, not at the next write
        }
        else
        {
          using (BinaryWriter brh = Files.BW(file, false)) //append is always false, the file is replaced
            brh.Write(data);
        }
        return true;
      }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) break;
      }
    }
    return false;
  }

  /// <inheritdoc cref="Write(BinaryWriter, MI, string, bool, int, Err, byte, string, EncryptionType, byte[])" select="param|summary|remarks"/>
  public static bool Write(BinaryWriter writer, MI work, string file, int fileVersion = 0, Err showErr = Err.Dialog, byte hashSize = 4, string crossUseID = null!, EncryptionType encr = EncryptionType.None, byte[] key = null!) => Write(writer, work, file, false, fileVersion, showErr, hashSize, crossUseID, encr, key, false);

  /// <inheritdoc cref="Write(BinaryWriter, MI, string, bool, int, Err, byte, string, EncryptionType, byte[])" select="param|summary|remarks"/>
  public static bool WriteLocked(BinaryWriter writer, MI work, string file, int fileVersion = 0, Err showErr = Err.Dialog, byte hashSize = 4, string crossUseID = null!, EncryptionType encr = EncryptionType.None, byte[] key = null!) => Write(writer, work, file, false, fileVersion, showErr, hashSize, crossUseID, encr, key, true);

  /// <summary>Reads the file and writes its data with a new header to newName in the same folder.</summary>
  /// <param name="file">full path of the original file</param>
  /// <param name="newName">new file name with extension</param>
  /// <param name="hashSize">at least 4 but at most 64.</param>
  /// <param name="crossUseID">
  /// If not empty it is used as salt instead of file name + AppID, and as key if key is null.
  /// </param>
  /// <param name="encr">encryption type of the new file.</param>
  /// <param name="key">
  /// key to decrypt the original and encrypt the new file.
  /// </param>
  /// <returns>success?</returns>
  public static bool WriteRename(string file, string newName, Err showErr = Err.Dialog, byte hashSize = 4, string crossUseID = null!, EncryptionType encr = EncryptionType.None, byte[] key = null!)
  {
    // Renaming to the same name, compared without case, is refused, so the file would never be
    // read and overwritten in place.
    if (Str.NotEqual(Paths.GetName(file), newName, true) && File.Exists(file))
    {
      int ver;
      // uint.MaxValue accepts any user version so the data can be copied unchanged, and the
      // original version is passed on to the new file.
      using (BinaryReader br = BR(file, out ver, uint.MaxValue, showErr, crossUseID, key))
        if (FileHasData(ver))
        {
          using (BinaryWriter bw = Data.BW())
            return Write(bw, () => { bw.Write(br.ReadBytes((int)br.BaseStream.Length)); }, Paths.GetDirDS(file) + newName, true, ver, showErr, hashSize, crossUseID, encr, key);
        }
    }
    return false;
  }

  // --------------------------------------------------------------------------- Create and Delete Empty File / Dir
  /// <summary>
  /// Condition control variable. True if all OKAY. False if a previous write or create operation failed.
  /// <para/>
  /// Used by the *Con methods: they only act while it is true and update it with their result.
  /// </summary>
  public static bool WriteCondition = true;

  /// <inheritdoc cref="IO.Try.WriteData(byte[], string, Err, bool)" select="param|returns"/>
  /// <remarks>WriteCondition will be updated at return.</remarks>
  public static bool WriteDataCon(byte[] data, string file, SkipPathType skip = SkipPathType.File, string skipPath = null!)
  {
    // Once any Con call fails, every later Con call does nothing and returns false until
    // WriteCondition is set true again.
    if (WriteCondition && CanCreateFile(file, skip, skipPath))
       WriteCondition = WriteData(data, file, Err.Silent);
    return WriteCondition;
  }

  /// <inheritdoc cref="IO.Try.WriteText(string, string, Err, bool)" select="param|returns"/>
  /// <remarks>WriteCondition will be updated at return.</remarks>
  public static bool WriteTextCon(string text, string file, SkipPathType skip = SkipPathType.File, string skipPath = null!)
  {
    if (WriteCondition && CanCreateFile(file, skip, skipPath))
      WriteCondition = WriteText(text, file, Err.Silent);
    return WriteCondition;
  }

  /// <summary>WriteTextCon to the settings file settFileName</summary>
  /// <returns>WriteCondition value at return</returns>
  public static bool WriteSettTextCon(string text, string settFileName,
    SkipPathType skip = SkipPathType.File, string skipPath = null!)
  {
    if (WriteCondition)
    {
      string file = Sett.File(settFileName, ResType.PerUser, false);
      if (CanCreateFile(file, skip, skipPath))
        WriteCondition = WriteText(text, file, Err.Silent);
    }
    return WriteCondition;
  }

  /// <summary>
  /// CreateFile while WriteCondition is true.
  /// </summary>
  /// <returns>WriteCondition</returns>
  /// <remarks>
  /// - does not tell user about the result.
  /// <para/>
  /// - WriteCondition will be updated at return.
  /// </remarks>
  public static bool CreateFileCon(string file, SkipPathType skip = SkipPathType.File, string skipPath = null!)
  {
    if (WriteCondition)
      WriteCondition = CreateFile(file, skip, skipPath, Err.Silent);
    return WriteCondition;
  }

  /// <inheritdoc cref="CreateFilesCon(string, SkipPathType, string[])"/>
  public static bool CreateFilesCon(params string[] filePaths) => CreateFilesCon(null, SkipPathType.File, filePaths);
  /// <inheritdoc cref="CreateFilesCon(string, SkipPathType, string[])"/>
  public static bool CreateFilesCon(SkipPathType skip, params string[] filePaths) => CreateFilesCon(null, skip, filePaths);
  /// <returns>WriteCondition</returns>
  /// <remarks>
  /// - WriteCondition will be updated at return.
  /// </remarks>
  public static bool CreateFilesCon(string skipPath, SkipPathType skip, params string[] filePaths)
  {
    if (WriteCondition)
      foreach (string file in filePaths)
      {
        if (!WriteCondition)
          break;
        // Stops at the first failed file; the files after it are not touched.
        WriteCondition = CreateFile(file, skip, skipPath, Err.Silent);
      }
    return WriteCondition;
  }

  /// <summary>CreateFileCon for the settings file settFileName</summary>
  /// <returns>WriteCondition</returns>
  /// <remarks>
  /// - WriteCondition will be updated at return.
  /// </remarks>
  public static bool CreateSettFileCon(string settFileName,
    SkipPathType skip = SkipPathType.File, string skipPath = null!)
  {
    if (WriteCondition)
      WriteCondition = CreateFile(Sett.File(settFileName, ResType.PerUser, false), skip, skipPath, Err.Silent);
    return WriteCondition;
  }

  /// <returns>WriteCondition</returns>
  /// <remarks>
  /// - WriteCondition will be updated at return.
  /// </remarks>
  public static bool CreateIpcFilesCon(params string[] ipcIDs)
  {
    if (WriteCondition)
      foreach (string id in ipcIDs)
      {
        if (!WriteCondition)
          break;
        WriteCondition = CreateFile(IPC.GetFile(id, false), SkipPathType.File, null!, Err.Silent);
      }
    return WriteCondition;
  }

  /// <returns>WriteCondition</returns>
  /// <remarks>
  /// - WriteCondition will be updated at return.
  /// </remarks>
  public static bool CreateIpcFilesGlobalCon(params string[] ipcIDs)
  {
    if (WriteCondition)
      foreach (string id in ipcIDs)
      {
        if (!WriteCondition)
          break;
        WriteCondition = CreateFile(IPC.GetFile(id, true), SkipPathType.File, null!, Err.Silent);
      }
    return WriteCondition;
  }

  /// <summary> Make a file an empty file with no data in it
  /// <para/>Create if doesn't exists... or start with empty if already exists...
  /// </summary>
  /// <param name="file">full path</param>
  /// <param name="skip">Skip creation if...</param>
  /// <param name="skipPath">Skip creation based on this path.</param>
  /// <returns>true if created or skipped, false if a retry was cancelled</returns>
  public static bool CreateFile(string file, SkipPathType skip = SkipPathType.File, string skipPath = null!, Err showErr = Err.Dialog)
  {
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      try
      {
        // A skipped file counts as success, so the Con callers keep going.
        if (CanCreateFile(file, skip, skipPath))
          using (File.Create(Files.Get(file))) { }
        return true;
      }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) break;
      }
    }
    return false;
  }

  /// <inheritdoc cref="CreateFile(string, SkipPathType, string, Err)"/>
  public static bool CreateFiles(SkipPathType skip, string skipPath, Err showErr = Err.Dialog, params string[] files)
  {
    for (int i = 0; i < files.Length; ++i)
      if (!CreateFile(files[i], skip, skipPath, showErr))
        return false;
    return true;
  }

  /// <summary>
  /// Should the file be created, i.e. is it not skipped by skip and skipPath?
  /// </summary>
  /// <inheritdoc cref="CreateFile(string, SkipPathType, string, Err)" select="param"/>
  /// <returns>false if the creation should be skipped</returns>
  static bool CanCreateFile(string file, SkipPathType skip, string skipPath = null!)
  {
    // Every skip type except None first skips a file that already exists; only when it is missing
    // are the other rules checked.
    if (skip != SkipPathType.None && Files.Is(file)) return false;
    else if (skip == SkipPathType.SomeFile) { if (skipPath.NotEmpty() && Files.Is(skipPath)) return false; }
    else if (skip == SkipPathType.SettFile)
    {
      if (skipPath.NotEmpty())
      { if (Files.Is(Sett.File(skipPath, ResType.PerUser, false))) return false; }
      else { string name = Paths.GetName(file); if (name.StartsWith(Str.US)) { if (Files.Is(Sett.File(name.Substring(1), ResType.PerUser, false))) return false; } }
    }
    else if (skip == SkipPathType.FileInDir)
    {
      if (skipPath.NotEmpty())
      { if (Files.Is(Paths.GetDir(file) + Str.DS + skipPath)) return false; }
      else { string name = Paths.GetName(file), dir = Paths.GetDir(file); if (name.StartsWith(Str.US)) { if (Files.Is(dir + Str.DS + name.Substring(1))) return false; }
        else { if (Files.Is(dir + Str.DS + (Str.US + name))) return false; } }
    }
    else if (skip == SkipPathType.Dir)
    {
      if (Folders.Is(Paths.GetDir(file))) return false;
    }
    else if (skip == SkipPathType.SomeDir)
    {
      if (Folders.Is(skipPath)) return false;
    }
    return true;
  }

  /// <returns>success status</returns>
  public static bool DeleteFile(string file, Err showErr = Err.Dialog)
  {
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      try { if (File.Exists(file)) File.Delete(file); return true; }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) break;
      }
    }
    return false;
  }

  /// <returns>success status</returns>
  /// <remarks>Also removes read only status if found</remarks>
  public static bool ForceDeleteFile(string file, Err showErr = Err.Dialog)
  {
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      try
      {
        if (File.Exists(file))
          try { File.Delete(file); }
          catch (UnauthorizedAccessException) { File.SetAttributes(file, FileAttributes.Normal); File.Delete(file); }
        return true;
      }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) break;
      }
    }
    return false;
  }

  /// <returns>success status</returns>
  public static bool RecycleFile(string file, Err showErr = Err.Dialog)
  {
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      // The file goes to the recycle bin. Error dialogs come from the shell, and a cancel in them
      // is ignored, counting as success.
      try { if (File.Exists(file)) VF.DeleteFile(file, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing); return true; }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) break;
      }
    }
    return false;
  }

  /// <returns>success status</returns>
  /// <remarks>Also removes read only status if found</remarks>
  public static bool ForceRecycleFile(string file, Err showErr = Err.Dialog)
  {
    int n = 9; //n is ordered by programmar to retry
    while (true)
    {
      try
      {
        if (File.Exists(file))
          try { VF.DeleteFile(file, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing); }
          catch (UnauthorizedAccessException) { File.SetAttributes(file, FileAttributes.Normal); VF.DeleteFile(file, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing); }
        return true;
      }
      catch (Exception ex)
      {
        if (n-- > 0) Wait(100);
        else if (Cancel(ex, showErr)) break;
      }
    }
    return false;
  }

  /// <inheritdoc cref="Files.Unlock(string)"/>
  /// <returns>false on any error that can't be handled via error dialog and cancel - after retries.</returns>
  public static bool UnlockAndDeleteFile(string file, Err showErr = Err.Dialog) => Files.Unlock(file) && DeleteFile(file, showErr);
}
#endregion
