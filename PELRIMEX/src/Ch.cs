/*
 * Thin static wrappers around System.Char case and category tests, plus shared character fields.
 * The separator fields are read from System.IO.Path when the class initializes, so their values
 * depend on the platform the program runs on; the other fields are fixed literals.
 */
using System.IO;

namespace PELRIMEX
{
    /// <summary>Methods for Chars</summary>
    public static class Ch
    {
        // https://stackoverflow.com/questions/1374720/how-to-revert-a-char-uppercase-to-lowercase-or-the-opposite-in-c/1374752#1374752
        #region Upper & Lower

        public static char ToUpper(char c) => char.ToUpper(c);
        /// <summary>
        /// Both ToUpper and ToLower use the current culture, so results can differ by locale; under
        /// a Turkish culture, 'I' lowers to a dotless i instead of 'i'.
        /// </summary>
        public static char ToLower(char c) => char.ToLower(c);

        /// <summary>
        /// Overwrites the caller's variable instead of returning a value, e.g. char x = 'a';
        /// Ch.ToUpper(ref x) leaves x as 'A'.
        /// </summary>
        public static void ToUpper(ref char c) => c = char.ToUpper(c);
        public static void ToLower(ref char c) => c = char.ToLower(c);

        /// <summary>
        /// Non-letters give false from both IsUpper and IsLower, so !IsUpper(c) does not imply
        /// IsLower(c); '5' fails both.
        /// </summary>
        public static bool IsUpper(char c) => char.IsUpper(c);
        public static bool IsLower(char c) => char.IsLower(c);
        #endregion


        public static bool IsLetter(char c) => char.IsLetter(c);
        /// <summary>
        /// True for digits, spaces, punctuation and control characters such as NULL alike.
        /// </summary>
        public static bool NotLetter(char c) => !char.IsLetter(c);
        public static bool IsDigit(char c) => char.IsDigit(c);
        /// <summary>
        /// Accepts any Unicode decimal digit, not only ASCII '0' to '9'.
        /// </summary>
        public static bool NotDigit(char c) => !char.IsDigit(c);
        public static bool IsLetterOrDigit(char c) => char.IsLetterOrDigit(c);
        /// <summary>
        /// A letter or digit from any script passes, so US and DASH both make NotLetterOrDigit
        /// true.
        /// </summary>
        public static bool NotLetterOrDigit(char c) => !char.IsLetterOrDigit(c);


        #region Common char fields

        // https://docs.microsoft.com/en-us/dotnet/csharp/programming-guide/concepts/ascii-characters
        /// <summary>The directory separator character.</summary>
        public static readonly char DS = Path.DirectorySeparatorChar;
        /// <summary>The alternative directory separator character.</summary>
        public static readonly char ADS = Path.AltDirectorySeparatorChar;
        /// <summary>The volume separator character.</summary>
        public static readonly char VS = Path.VolumeSeparatorChar;


        /// <summary>The dot character.</summary>
        public static readonly char DOT = '.';
        /// <summary>The space character.</summary>
        public static readonly char SP = ' ';
        /// <summary>The underscore character.</summary>
        public static readonly char US = '_';
        /// <summary>The dash character.</summary>
        public static readonly char DASH = '-';
        /// <summary>The hash character.</summary>
        public static readonly char HASH = '#';
        /// <summary>The null character.</summary>
        public static readonly char NULL = '\0';

        /// <summary>The tab character.</summary>
        public static readonly char TAB = '\t';
        /// <summary>The carriage return character.</summary>
        public static readonly char CR = '\r';
        /// <summary>The new line character.</summary>
        public static readonly char NL = '\n';
        #endregion
    }
}
