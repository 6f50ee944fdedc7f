using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;

using PELRIMEX.Interface;
using PELRIMEX.Translate;

namespace PELRIMEX.API
{
    /// <summary>Environment, session, power and start-on-login helpers.</summary>
    public static class Env
    {
    #region Native

        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
        [DllImport("user32")]
        private static extern bool LockWorkStation();
        [DllImport("user32")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32")]
        private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string className, string windowName);
        [DllImport("user32")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);
        [DllImport("kernel32")]
        private static extern uint SetThreadExecutionState(uint esFlags);
        [DllImport("powrprof")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool SetSuspendState([MarshalAs(UnmanagedType.I1)] bool hibernate, [MarshalAs(UnmanagedType.I1)] bool forceCritical, [MarshalAs(UnmanagedType.I1)] bool disableWakeEvent);

        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MONITORPOWER = 0xF170;
        private const int WM_USER = 0x0400;
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;
        private const uint ES_DISPLAY_REQUIRED = 0x00000002;
        private static readonly IntPtr HWND_BROADCAST = (IntPtr)0xFFFF;
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

    #endregion

    #region User and machine

        public static string User => Environment.UserName;
        public static string Machine => Environment.MachineName;

        private static string _MachineID = null;
        /// <summary>The Windows installation's MachineGuid, or the machine name when it can't be read.</summary>
        public static string MachineID
        {
            get
            {
                if (_MachineID == null)
                {
                    try
                    {
                        // The 64-bit view, since a 32-bit process would otherwise read WOW6432Node,
                        // which has no MachineGuid.
                        using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                        using (var key = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                        {
                            _MachineID = key?.GetValue("MachineGuid") as string;
                        }
                    }
                    catch { }

                    if (Str.IsEmpty(_MachineID)) _MachineID = Machine;
                }
                return _MachineID;
            }
        }

        /// <summary>The process runs with administrator rights. retry is true only when the check failed.</summary>
        public static bool UserIsAdmin(out bool retry, Err showErr)
        {
            retry = false;
            try
            {
                using (var id = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(id).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch (Exception ex)
            {
                retry = true;
                UI.Say(ex, showErr);
                return false;
            }
        }

    #endregion

    #region Time

        /// <summary>Milliseconds since the last user input.</summary>
        public static int IdleTime
        {
            get
            {
                GetIdleTime(out int idleTime);
                return idleTime;
            }
        }

        /// <summary>Milliseconds since the last user input; false when it can't be read.</summary>
        public static bool GetIdleTime(out int idleTime)
        {
            var lii = new LASTINPUTINFO { cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO)) };
            if (GetLastInputInfo(ref lii))
            {
                idleTime = unchecked(Environment.TickCount - (int)lii.dwTime);
                return true;
            }
            idleTime = 0;
            return false;
        }

        /// <summary>Milliseconds since the system started (wraps after about 24.8 days).</summary>
        public static int SystemOnTime => Environment.TickCount & int.MaxValue;

    #endregion

    #region Power and session

        /// <summary>Armed by Sleep; Sett disables it on resume, so when it fires the system did not sleep.</summary>
        public static Timer TimerSleep;

        /// <summary>Suspends the system. With shutDownOnFailure, the system shuts down if it doesn't sleep.</summary>
        public static void Sleep(bool shutDownOnFailure)
        {
            if (shutDownOnFailure)
            {
                if (TimerSleep == null) TimerSleep = Timers.JustNew(60, () => Run.ShutDown(false, Err.Show), true);
                TimerSleep.Enabled = true;
            }

            if (!SetSuspendState(false, false, false) && shutDownOnFailure)
            {
                TimerSleep.Enabled = false;
                Run.ShutDown(false, Err.Show);
            }
        }

        /// <summary>Keeps the system awake while the calling thread runs.</summary>
        public static void PreventSleep(bool keepDisplayOn, Err showErr)
        {
            if (SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | (keepDisplayOn ? ES_DISPLAY_REQUIRED : 0)) == 0)
            {
                UI.Say(Trans.Get("Failed to prevent sleep."), false, showErr);
            }
        }

        public static void LockStation() => LockWorkStation();

        public static void TurnMonitorOff() => TurnMonitorOff(HWND_BROADCAST);

        public static void TurnMonitorOff(IntPtr hWnd) => SendMessage(hWnd, WM_SYSCOMMAND, (IntPtr)SC_MONITORPOWER, (IntPtr)2);

        /// <summary>Ends the explorer.exe shell, as its "Exit Explorer" command does (no automatic restart).</summary>
        public static void CloseWindowsFileExplorer()
        {
            IntPtr tray = FindWindow("Shell_TrayWnd", null);
            if (tray != IntPtr.Zero) PostMessage(tray, WM_USER + 436, IntPtr.Zero, IntPtr.Zero);
        }

        public static int GetProcessIdFromWindowHandle(IntPtr hWnd)
        {
            GetWindowThreadProcessId(hWnd, out uint id);
            return (int)id;
        }

    #endregion

    #region Start on login

        // The Run value of an exe is its quoted path plus the "startup" argument, e.g.
        // "C:\Apps\ScreenBlur.exe" startup; the value name is the product name.

        private static RegistryKey RootKey(bool currentUser) => currentUser ? Registry.CurrentUser : Registry.LocalMachine;

        private static bool IsRunValueOf(object value, string exePath) => value is string s && Str.StartsWith(s, Str.QU + exePath + Str.QU);

        /// <summary>The current exe starts on login.</summary>
        public static bool IsStartupEnabled() => IsStartupEnabled(out bool ok);

        /// <summary>The current exe starts on login; ok = the state could be read.</summary>
        public static bool IsStartupEnabled(out bool ok) => IsStartupEnabled(Application.ExecutablePath, out ok, true, false);

        /// <summary>The exe starts on login; ok = the state could be read.</summary>
        /// <param name="currentUser">HKCU (true) or HKLM (false) Run key.</param>
        /// <param name="showErr">Show a read error.</param>
        public static bool IsStartupEnabled(string exePath, out bool ok, bool currentUser, bool showErr)
        {
            ok = false;
            try
            {
                using (var key = RootKey(currentUser).OpenSubKey(RunKey))
                {
                    ok = true;
                    if (key == null) return false;

                    foreach (string name in key.GetValueNames())
                    {
                        if (IsRunValueOf(key.GetValue(name), exePath)) return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ok = false;
                UI.Say(ex, showErr ? Err.Show : Err.Silent);
            }
            return false;
        }

        /// <summary>Adds the Run value of the exe, named name (or the product name).</summary>
        /// <param name="args">More arguments after "startup", or null.</param>
        public static bool EnableStartup(string exePath, string name, string args, bool currentUser, bool showErr)
        {
            try
            {
                using (var key = RootKey(currentUser).CreateSubKey(RunKey))
                {
                    string value = Str.QU + exePath + Str.QU + " startup";
                    if (Str.NotEmpty(args)) value += Str.SP + args;

                    key.SetValue(Str.NotEmpty(name) ? name : Sett.Product, value);
                    return true;
                }
            }
            catch (Exception ex)
            {
                UI.Say(ex, showErr ? Err.Show : Err.Silent);
            }
            return false;
        }

        /// <summary>Removes every Run value that starts the exe.</summary>
        public static bool DisableStartup(string exePath, bool currentUser, bool showErr)
        {
            try
            {
                using (var key = RootKey(currentUser).OpenSubKey(RunKey, true))
                {
                    if (key != null)
                    {
                        foreach (string name in key.GetValueNames())
                        {
                            if (IsRunValueOf(key.GetValue(name), exePath)) key.DeleteValue(name);
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                UI.Say(ex, showErr ? Err.Show : Err.Silent);
            }
            return false;
        }

        /// <summary>Turns start on login of the current exe on or off.</summary>
        public static bool SetStartup(bool enable)
        {
            string exe = Application.ExecutablePath;
            return enable ? EnableStartup(exe, Sett.Product, null, true, true) : DisableStartup(exe, true, true);
        }

    #endregion
    }
}
