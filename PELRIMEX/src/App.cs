/*
 * Provides static process and assembly helpers for a WinForms app. It reads an assembly's
 * strong-name key and token and checks its signature, detects or counts running copies of this
 * program, and sets a tray icon's tooltip by writing NotifyIcon's private members. The methods
 * share no state. The key and count methods catch their own exceptions, pass them to UI.Say unless
 * silent is set, and report failure through their return value.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELRIMEX.Interface;

namespace PELRIMEX
{
    public static class App
    {
        /// <summary>
        /// Calls the runtime's native strong-name check. Passing fForceVerification as true asks
        /// for the signature to be checked even where verification skipping is configured.
        /// </summary>
        [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
        private static extern bool StrongNameSignatureVerificationEx(string wszFilePath, bool fForceVerification, out bool pfWasVerified);

        /// <param name="filePath">Path to the assembly (.exe, .dll) file.</param>
        /// <param name="key">Public Key of the assembly.</param>
        /// <param name="token">Public Key Token of the assembly.</param>
        /// <param name="keyVerified">The Public Key of the assembly has been extracted and verified.</param>
        /// <param name="keyVerificationEnabled">The Public Key of the assembly can be extracted and verified.</param>
        /// <param name="silent">Do not show a message, if an error occurs.</param>
        public static bool GetPublicKey(string filePath, out string key, out string token, out bool keyVerified, out bool keyVerificationEnabled, bool silent = false)
        {
            // Outputs are cleared first, so a failed read returns false with an empty key and
            // token and both flags false.
            key = token = Str.Empty;
            keyVerificationEnabled = keyVerified = false;
            try
            {
                AssemblyName n = AssemblyName.GetAssemblyName(filePath);
                byte[] pk = n.GetPublicKey();
                byte[] pt = n.GetPublicKeyToken();
                // An unsigned assembly yields empty arrays, so key and token stay empty while the
                // method still goes on to return true.
                if (pk.Length > 0 && pt.Length > 0)
                {
                    key = Str.HexFromBytes(pk, true);
                    token = Str.HexFromBytes(pt, true);
                }
                // keyVerificationEnabled receives the native pfWasVerified output, and keyVerified
                // is the native return value.
                keyVerified = StrongNameSignatureVerificationEx(filePath, true, out keyVerificationEnabled);
                // True means the metadata was read, not that the file is signed; check keyVerified
                // for the signature.
                return true;
            }
            catch (Exception e)
            {
                // Errors such as a missing file or a file that is not a .NET assembly end here,
                // and the method returns false.
                if (!silent)
                    UI.Say(e, Err.Show);
            }
            return false;
        }

        public static bool RunsOnOtherUserAccounts()
        {
            // The current process is kept so the loop can skip it by Id and compare session and
            // name against it.
            Process Me = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcesses();
            foreach (Process P in processes)
            {
                try
                {
                    // Another user's main module cannot be read, so the process name is compared,
                    // and an instance in another session is taken as another user's.
                    if (P.Id != Me.Id && P.SessionId != Me.SessionId && P.ProcessName == Me.ProcessName)
                        return true;
                }
                catch
                {
                    // Some processes would be not accessible
                }
            }
            // Reached when no copy in another session was found, including when every check threw.
            return false;
        }

        /// <param name="processName">Without the extension, if empty uses current process name.</param>
        /// <param name="silent">Do not show a message, if an error occurs.</param>
        public static int CountProcesses(string processName, bool silent = false)
        {
            try
            {
                // Counting by name includes the current process, so with two copies of this
                // program running the result is 2.
                if (Str.IsEmpty(processName))
                    processName = Process.GetCurrentProcess().ProcessName;
                return Process.GetProcessesByName(processName).GetLength(0);
            }
            catch (Exception e)
            {
                if (!silent)
                    UI.Say(e, Err.Dialog);
            }
            return -1;// Error the process would probably not be counted
        }

        /// <summary>
        /// Works only if Tooltip's length is 127 or less characters.
        /// https://stackoverflow.com/questions/579665/how-can-i-show-a-systray-tooltip-longer-than-63-chars
        /// </summary>
        public static void SetNotifyIconText(NotifyIcon n, string text)
        {
            // Text is capped at 127 characters, so a 130-character tooltip keeps only its first
            // 127.
            if (text.Length > 127)
                text = text.Substring(0, 127);
            Type t = typeof(NotifyIcon);
            BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
            // Writes NotifyIcon's private text field directly rather than its Text property. Where
            // that field does not exist, GetField returns null and this line throws.
            t.GetField("text", hidden).SetValue(n, text);
            // Only an icon already added to the tray is refreshed through the private UpdateIcon;
            // otherwise only the field changes.
            if ((bool)t.GetField("added", hidden).GetValue(n))
                t.GetMethod("UpdateIcon", hidden).Invoke(n, new object[] { true });
        }
    }
}
