using System;

namespace PELRIMEX
{
    /// <summary>Contains methods for comparing executable versions.</summary>
    public sealed class ExeVersion
    {
        /// <summary>The 1st part of a 4 part version</summary>
        public uint Major { get; private set; }
        /// <summary>The 2nd part of a 4 part version</summary>
        public uint Minor { get; private set; }
        /// <summary>The 3rd part of a 4 part version</summary>
        public uint Build { get; private set; }
        /// <summary>The 4th part of a 4 part version</summary>
        public uint Revision { get; private set; }
        /// <summary>Create an "Empty" executable version, which is 0.0.0.0, all 4 parts are 0 respectively.</summary>
        public ExeVersion() => Reset();
        /// <summary>Create an executable (file) version.</summary>
        /// <param name="major">4 part version: 1</param>
        /// <param name="minor">4 part version: 2</param>
        /// <param name="build">4 part version: 3</param>
        /// <param name="revision">4 part version: 4</param>
        public ExeVersion(int major, int minor, int build, int revision)
        {
            // Convert.ToUInt16 throws OverflowException for negative values or values above 65535.
            // So this constructor accepts a narrower range than the string constructor, which
            // parses full uint parts.
            Major = Convert.ToUInt16(major);
            Minor = Convert.ToUInt16(minor);
            Build = Convert.ToUInt16(build);
            Revision = Convert.ToUInt16(revision);
        }
        /// <summary>Create an executable (file) version by splitting version string at each '.' dot, which should result to 4 numeric parts, used for comparisions.</summary>
        /// <param name="stringToSplitAndParse">A 4 part executable (file) version string.</param>
        public ExeVersion(string stringToSplitAndParse)
        {
            string[] sp = stringToSplitAndParse.Split(Ch.DOT);

            if (sp.Length == 4)
            {
                // If any part fails to parse, every part is reset, even the parts already set. A
                // partially parsed version never survives.
                if (uint.TryParse(sp[0], out uint a))
                    Major = a;
                else
                {
                    Reset();
                    return;
                }

                if (uint.TryParse(sp[1], out uint b))
                    Minor = b;
                else
                {
                    Reset();
                    return;
                }

                if (uint.TryParse(sp[2], out uint c))
                    Build = c;
                else
                {
                    Reset();
                    return;
                }

                if (uint.TryParse(sp[3], out uint d))
                    Revision = d;
                else
                {
                    Reset();
                    return;
                }
            }
            else
                Reset();
        }
        /// <summary>Determines whether all 4 version parts are equal.</summary>
        /// <param name="a">The execution version 'a'.</param>
        /// <param name="b">The execution version 'b'.</param>
        public static bool operator ==(ExeVersion a, ExeVersion b)
        {
            // The casts to object force reference comparison. Using == on ExeVersion here would
            // call this operator again and recurse forever.
            if ((object)a == (object)b) return true;

            if ((object)a == null || (object)b == null)
                return false;

            // The non-short-circuit & still gives the correct result, because every operand is a
            // plain bool comparison with no side effects.
            return a.Major == b.Major & a.Minor == b.Minor & a.Build == b.Build & a.Revision == b.Revision;
        }
        /// <summary>Determines whether one or more of the 4 version parts are not equal.</summary>
        /// <param name="a">The execution version 'a'.</param>
        /// <param name="b">The execution version 'b'.</param>
        public static bool operator !=(ExeVersion a, ExeVersion b) => !(a == b);
        /// <summary>Determines whether version 'a' parts are larger than version 'b' parts.</summary>
        public static bool operator >(ExeVersion a, ExeVersion b)
        {
            if (a.Major > b.Major) return true;
            if (a.Major == b.Major)
            {
                if (a.Minor > b.Minor) return true;
                if (a.Minor == b.Minor)
                {
                    if (a.Build > b.Build) return true;
                    if (a.Build == b.Build)
                        return a.Revision > b.Revision;
                }
            }
            return false;
        }
        /// <summary>Determines whether version 'a' parts are smaller than version 'b' parts.</summary>
        public static bool operator <(ExeVersion a, ExeVersion b)
        {
            // Unlike ==, this has no null check, so a null operand throws NullReferenceException.
            if (a.Major < b.Major) return true;
            if (a.Major == b.Major)
            {
                if (a.Minor < b.Minor) return true;
                if (a.Minor == b.Minor)
                {
                    if (a.Build < b.Build) return true;
                    if (a.Build == b.Build)
                        return a.Revision < b.Revision;
                }
            }
            return false;
        }
        // define >= and <= too.
        public static bool operator >=(ExeVersion a, ExeVersion b) => a > b || a == b;
        /// <summary>
        /// Because of the null handling in ==, null &lt;= null is true even though &lt; would throw
        /// for a single null operand.
        /// </summary>
        public static bool operator <=(ExeVersion a, ExeVersion b) => a < b || a == b;
        // override object.Equals
        public override bool Equals(object obj) => this == (obj as ExeVersion);
        public override int GetHashCode() => (int)(Major ^ (Minor << 8) ^ (Build << 16) ^ (Revision << 24));


        /// <summary>Reset the 4 parts back to 0, thereby invalidating this as an true end user executable version.</summary>
        public void Reset() => Build = Revision = Minor = Major = 0u;
        /// <summary>Does not have any versioning information.</summary>
        public bool IsEmpty => Major == 0u && Minor == 0u && Build == 0u && Revision == 0u;
        /// <summary>Create an executable (file) version by splitting a version string at each '.' dot, which should result to 4 numeric parts, used for comparisions.</summary>
        /// <param name="stringToSplitAndParse">A 4 part executable (file) version string.</param>
        public static ExeVersion From(string stringToSplitAndParse) => new ExeVersion(stringToSplitAndParse);
        /// <summary>Returns the string representation of the 4 part version.</summary>
        public string ToStr() => ToString();
        /// <summary>Returns the string representation of the 4 part version.</summary>
        public override string ToString() => string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
    }
}
