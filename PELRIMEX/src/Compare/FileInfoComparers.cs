/*
 * Six IComparer<FileInfo> implementations order files by last-write time, in local time or UTC, or
 * by name, each in ascending and descending form; every descending version is its ascending twin
 * with the arguments swapped. PictureInfo holds the date, name, size and type values that picture
 * sorting works on.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PELRIMEX.Compare
{
    public sealed class FileDateModifiedAscendingComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y) => x.LastWriteTime.CompareTo(y.LastWriteTime);
    }

    public sealed class FileDateModifiedDescendingComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y) => y.LastWriteTime.CompareTo(x.LastWriteTime);
    }

    /// <summary>
    /// UTC ordering does not shift when the local offset changes, such as at a daylight-saving
    /// switch.
    /// </summary>
    public sealed class FileDateModifiedUtcAscendingComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y) => x.LastWriteTimeUtc.CompareTo(y.LastWriteTimeUtc);
    }

    public sealed class FileDateModifiedUtcDescendingComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y) => y.LastWriteTimeUtc.CompareTo(x.LastWriteTimeUtc);
    }

    /// <summary>
    /// Names go to API.Compare.StrCmpLogicalW, so runs of digits should compare by numeric value,
    /// e.g. "img2" before "img10".
    /// </summary>
    public sealed class FileInfoNameAscendingComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y) => API.Compare.StrCmpLogicalW(x.Name, y.Name);
    }

    public sealed class FileInfoNameDescendingComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y) => API.Compare.StrCmpLogicalW(y.Name, x.Name);
    }
}

namespace PELRIMEX.IO
{
    /// <summary>
    /// What the Picture comparers sort by.
    /// </summary>
    public sealed class PictureInfo
    {
        public DateTime Date { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
        public string Type { get; set; }
    }
}
