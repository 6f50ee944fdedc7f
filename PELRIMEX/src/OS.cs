/*
 * Maps the running Windows version, read from Environment.OSVersion, to a coarse enum of releases.
 * Each read recomputes the result and keeps no state.
 */
using System;

namespace PELRIMEX
{
    public static class OS
    {
        /// <summary>
        /// Unknown is 0, so a default value means undetected. The other values rise in release
        /// order.
        /// </summary>
        public enum Version
        {
            Unknown = 0, Xp, Vista, Seven, Eight, Ten, Eleven
        }

        // https://docs.microsoft.com/en-us/windows/desktop/SysInfo/operating-system-version
        //Operating system            version number
        //Windows 11                  10.0*      build 22000 and later
        //Windows 10                  10.0*      builds before 22000
        //Windows 8.1                 6.3*       Windows Server 2012 R2
        //Windows 8                   6.2        Windows Server 2012
        //Windows 7                   6.1        Windows Server 2008 R2
        //Windows Server 2008         6.0        Windows Vista
        //Windows Server 2003 R2      5.2        Windows Server 2003
        //Windows Server 2003	      Windows XP Professional x64 Edition
        //Windows XP	              5.1        Windows XP
        //Windows 2000	              5.0	
        //Windows Millennium Edition  4.90	
        //Windows 98	              4.10	
        //Windows 95	              4.0	
        //Windows NT 4.0	          4.0	
        //Windows NT 3.51	          3.51	
        //Windows NT 3.5	          3.5	

        /// <summary>
        /// Get the major version of the OS. Resolution to: 5.1 and 5.2 XP, 6.0 Vista, 6.1 7, 6.2 8, 6.3 8.1,
        /// 10.0 10, 10.0 from build 22000 11. Any other version is Unknown.
        /// </summary>
        public static Version OSVersion
        {
            get
            {
                // Only the major, minor and build numbers decide the result, so server editions
                // sharing those numbers map to the same name.
                int m = Environment.OSVersion.Version.Major;
                if (m == 6)
                {
                    switch (Environment.OSVersion.Version.Minor)
                    {
                        // Both 6.3 and 6.2 give Eight, since the enum has no separate value for
                        // 6.3.
                        case 3: return Version.Eight;
                        case 2: return Version.Eight;
                        case 1: return Version.Seven;
                        case 0: return Version.Vista;
                    }
                }
                if (m == 10)
                    return Environment.OSVersion.Version.Build >= 22000 ? Version.Eleven : Version.Ten;
                if (m == 11)
                    return Version.Eleven;
                // 5.0 and other 5.x minors fall through to Unknown, along with every major not
                // matched above.
                if (m == 5)
                {
                    switch (Environment.OSVersion.Version.Minor)
                    {
                        case 1: return Version.Xp;
                        case 2: return Version.Xp;// Windows XP Professional x64 Edition
                    }
                }
                return Version.Unknown;
            }
        }
    }
}
