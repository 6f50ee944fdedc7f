using System.Runtime.InteropServices;

namespace PELRIMEX.API
{
    // Note: inside namespace PELRIMEX.API these class names hide the namespaces PELRIMEX.Compare
    // and PELRIMEX.IO; write those namespaces fully qualified there.

    public static class Compare
    {
        /// <summary>Natural-order compare as in Windows Explorer: digit runs compare as numbers, letters ignore case.</summary>
        [DllImport("shlwapi", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string x, string y);
    }

    public static class IO
    {
        private const uint MOVEFILE_COPY_ALLOWED = 0x2;
        private const uint MOVEFILE_WRITE_THROUGH = 0x8;

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool MoveFileEx(string existingFileName, string newFileName, uint flags);

        /// <summary>Moves or renames a file or folder (copy and delete across volumes); does not replace an existing target.</summary>
        public static bool MoveFile(string from, string to) => MoveFileEx(from, to, MOVEFILE_COPY_ALLOWED | MOVEFILE_WRITE_THROUGH);
    }
}
