namespace PELRIMEX
{
    /// <summary>
    /// How an error is reported. Dialog (0) shows a modal message and offers to retry,
    /// Show shows a message that is not modal and gives up, Silent reports nothing.
    /// </summary>
    public enum Err
    {
        Dialog = 0, Silent, Show
    }

    /// <summary>
    /// Where a data file or folder lies. Values below PerUserOrProtected pick the global (shared) folder.
    /// The ...OrProtected values prefer the protected %AppData% copy of Store apps.
    /// </summary>
    public enum ResType
    {
        Global, GlobalOrProtected, PerUserOrProtected, PerUser
    }

    /// <summary>
    /// Result of Str.GetCase: all digits (or empty), lower case only, upper case only, both, no letters.
    /// </summary>
    public enum StrCase
    {
        Number, Lower, Upper, Mixed, NoLetters
    }

    /// <summary>
    /// After which characters Str.ToProper capitalises.
    /// </summary>
    public enum StrType
    {
        Space, SpaceUS, SpaceNL, NotLetter, NotNumber, NotLetterOrNumber
    }
}

namespace PELRIMEX.IO
{
    /// <summary>
    /// When a conditional write (Try.*Con, Try.CreateFile) is skipped.
    /// </summary>
    public enum SkipPathType
    {
        None, File, SomeFile, SettFile, FileInDir, Dir, SomeDir
    }

    /// <summary>
    /// Stored as a byte in the file header of Try.Write, so the order is part of the file format.
    /// </summary>
    public enum EncryptionType
    {
        None, Unsafe, SafeText, Local
    }

    public enum FileRemoveMode
    {
        Delete, Recycle, Move
    }

    public enum SysPathType
    {
        None, StartsWithDot, KnownSystem, FlaggedSystem, FlaggedHidden
    }
}

namespace PELRIMEX.Interface
{
    /// <summary>
    /// How Forms.Set saves and restores the bounds of a form. Size must stay 2.
    /// </summary>
    public enum SaveBounds
    {
        None, CenterParent, Size
    }

    /// <summary>
    /// How Forms.Activate brings a form to the front.
    /// </summary>
    public enum FormActivationType
    {
        Minimize, Hybrid
    }
}
