using System;
using static PELRIMEX.Str;

namespace PELRIMEX
{
    /// <summary>Quickly find strings inside arrays of strings, without having to analyse which SeparatorOption to use.</summary>
    public sealed class StrSearch
    {
        // https://stackoverflow.com/questions/473782/inline-functions-in-c-sharp/1249578#1249578

        /// <summary>Required to match the beginning of a word.</summary>
        private readonly bool MatchStart;
        /// <summary>Required to match the ending of a word.</summary>
        private readonly bool MatchEnd;
        /// <summary>Required to match all provided content in the exact same sequence.</summary>
        private readonly bool MatchSequence;
        /// <summary>How the string search shall be comparing the contents.</summary>
        private readonly StringComparison StrCase;
        /// <summary>Number of items to find.</summary>
        private readonly int ToFindLen;
        /// <summary>Items to find, used with every call to Find(). Set by the constructor.</summary>
        private readonly string[] ToFind;
        /// <summary>Separators used for splitting, used with every call to Find(). Set by the constructor.</summary>
        private readonly string[] Sep;
        /// <summary>Initialize a string search for this and later instances.</summary>
        /// <param name="find">Something to find in an object.</param>
        /// <param name="matchStart">Required to match the beginning of a word.</param>
        /// <param name="matchEnd">Required to match the ending of a word.</param>
        /// <param name="matchSequence">Required to match all provided content in the exact same sequence.</param>
        /// <param name="strCase">How the string search shall be comparing the contents.</param>
        /// <param name="sep">Split options used to split the contents and define search borders. If no split option is provided, then default separator options are used.</param>
        public StrSearch(string find, bool matchStart, bool matchEnd, bool matchSequence, StringComparison strCase, params string[] sep)
        {
            // Empty entries are removed, so repeated separators never produce empty search terms.
            // Input made only of separators gives zero terms.
            ToFind = find.Split(Sep = GetSep(sep), RemEmpty);
            ToFindLen = ToFind.Length;
            MatchStart = matchStart;
            MatchEnd = matchEnd;
            MatchSequence = matchSequence;
            StrCase = strCase;
        }
        /// <summary>Initialize a string search for this and later instances.</summary>
        /// <param name="find">Something to find in an object.</param>
        /// <param name="matchStart">Required to match the beginning of a word.</param>
        /// <param name="matchEnd">Required to match the ending of a word.</param>
        /// <param name="matchSequence">Required to match all provided content in the exact same sequence.</param>
        /// <param name="strCase">How the string search shall be comparing the contents.</param>
        /// <param name="gotData">If something's provided to be searched for.</param>
        /// <param name="sep">Split options used to split the contents and define search borders. If no split option is provided, then default separator options are used.</param>
        public StrSearch(string find, bool matchStart, bool matchEnd, bool matchSequence, StringComparison strCase, out bool gotData, params string[] sep)
        {
            ToFind = find.Split(Sep = GetSep(sep), RemEmpty);
            // gotData lets the caller skip Find when there are no terms. With zero terms, Find
            // returns true for any input.
            gotData = (ToFindLen = ToFind.Length) > 0;
            MatchStart = matchStart;
            MatchEnd = matchEnd;
            MatchSequence = matchSequence;
            StrCase = strCase;
        }


        /// <summary>Items have been set to be searched for, therefore it is safe to call Find().</summary>
        public bool GotData => ToFindLen > 0;
        /// <summary>Items have NOT been set to be searched for, therefore NOT safe to call Find().</summary>
        public bool NoData => ToFindLen == 0;
        /// <summary>Search for some string(s), that have previously been defined with the constructor.</summary>
        /// <param name="where">Where to search.</param>
        public bool Find(string[] where)
        {
            int index = 0;
            int len = where.Length;

            // index carries across calls to Found. In sequence mode each term must match after the
            // previous match, so the order of the terms matters.
            bool Found(string t)
            {
                int i = index;

                for (; i < len; i++)
                {
                    // Both flags together mean a whole-word match. Each flag alone is a prefix or
                    // suffix match, and neither flag means a substring match.
                    if (MatchStart && MatchEnd)
                    {
                        if (where[i].Equals(t, StrCase))
                            return SetIndex();
                    }
                    else if (MatchStart)
                    {
                        if (where[i].StartsWith(t, StrCase))
                            return SetIndex();
                    }
                    else if (MatchEnd)
                    {
                        if (where[i].EndsWith(t, StrCase))
                            return SetIndex();
                    }
                    else
                    {
                        if (where[i].IndexOf(t, StrCase) > -1)
                            return SetIndex();
                    }

                    // Once an earlier term has matched in sequence mode, the next term must be at
                    // the very next word. The first term may still match anywhere.
                    if (index > 0 && MatchSequence)
                        break;
                }

                return false;

                // Inline method.
                bool SetIndex()
                {
                    // Outside sequence mode the index stays at the first word, so every term
                    // searches all words, in any order, and the same word can satisfy several terms.
                    index = MatchSequence ? i + 1 : 0;
                    return true;
                }
            }

            // Sequence mode cannot match if there are fewer words than terms, so this early
            // rejection skips the scan.
            if (len < ToFindLen && MatchSequence) return false;
            for (int i = 0; i < ToFindLen; i++) if (!Found(ToFind[i])) return false;
            return true;
        }
        /// <summary>Search for some string(s), that have previously been defined with the constructor.</summary>
        /// <param name="where">Where to search.</param>
        public bool Find(string where) => Find(where.Split(Sep, RemEmpty));
        /// <summary>Returns the user-provided separator options, or the default separator options when none are provided.</summary>
        /// <param name="sep">User-provided separator options, which may be an empty array, in which case the default separator options will be used.</param>
        private static string[] GetSep(string[] sep) => sep.Length == 0 ? SepSP : sep;



        /// <summary>Search for some string(s) in a specified string and then return the result.</summary>
        /// <param name="find">Something to find in the 'text'.</param>
        /// <param name="text">Text where to find something from.</param>
        /// <param name="matchStart">Required to match the beginning of a word.</param>
        /// <param name="matchEnd">Required to match the ending of a word.</param>
        /// <param name="matchSequence">Required to match all provided content in the exact same sequence.</param>
        /// <param name="strCase">How the string search shall be comparing the contents.</param>
        /// <param name="sep">Split options used to split the contents and define search borders. If no split option is provided, then default separator options are used.</param>
        public static bool Find(string find, string text, bool matchStart = true, bool matchEnd = true, bool matchSequence = true, StringComparison strCase = StringComparison.Ordinal, params string[] sep)
        {
            // Terms and text are split on every call. For repeated searches with the same terms,
            // the instance form avoids splitting the terms again.
            string[] toFind = find.Split(GetSep(sep), RemEmpty);
            string[] where = text.Split(GetSep(sep), RemEmpty);

            int index = 0;
            int len = where.Length;
            int findLen = toFind.Length;

            // This is the same matching rule as the instance Find, but with parameters instead of
            // fields. The defaults require whole words, in order and case-sensitive.
            if (len < findLen & matchSequence) return false;
            for (int i = 0; i < findLen; i++) if (!Found(toFind[i])) return false;
            return true;

            bool Found(string t)
            {
                int c = index;

                for (; c < len; c++)
                {
                    if (matchStart & matchEnd)
                    {
                        if (where[c].Equals(t, strCase))
                            return SetIndex();
                    }
                    else if (matchStart)
                    {
                        if (where[c].StartsWith(t, strCase))
                            return SetIndex();
                    }
                    else if (matchEnd)
                    {
                        if (where[c].EndsWith(t, strCase))
                            return SetIndex();
                    }
                    else if (where[c].IndexOf(t, strCase) > -1)
                        return SetIndex();

                    // The index is non-zero only after a match, so the first term may start
                    // anywhere in the text.
                    if (index > 0 & matchSequence)
                        break;
                }

                return false;

                // https://stackoverflow.com/questions/473782/inline-functions-in-c-sharp/1249578#1249578
                bool SetIndex()
                {
                    index = matchSequence ? c + 1 : 0;
                    return true;
                }
            }
        }
    }
}
