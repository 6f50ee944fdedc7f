/*
 * Keeps a list of ready drives that is rebuilt on a background thread, either when a caller asks
 * or when Windows reports a volume arriving or being removed. A request made while a load is
 * running only sets Reload. The timer, enabled when loading starts, then starts one more load
 * after the current one ends, and switches itself off when nothing is pending. OnDrivesLoaded runs
 * only after a load that no pending reload has superseded. Dispose unhooks the device-change
 * handler from the shared native window.
 */
using PELRIMEX.IO;
using PELRIMEX.Interface;
using PELRIMEX.Threads;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WK.Libraries.BetterFolderBrowserNS;

namespace PELRIMEX.API
{
    public class DriveDetect
    {
        private System.Threading.Thread ThreadDrives;
        public bool Loading, Reload, SetGotSubfolders, ShowHidden;
        public Err ShowErr;
        public List<Drive> Drives;
        public bool HideSystem = true;
        private readonly MethodInvoker OnDrivesLoaded;
        private readonly Timer TimerUp;
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_VOLUME = 0x02;
        public DriveDetect(MethodInvoker onDrivesLoaded, bool setGotSubfolders = false)
        {
            OnDrivesLoaded = onDrivesLoaded;
            SetGotSubfolders = setGotSubfolders;
            // Ticks during a load do nothing; afterwards a pending Reload starts exactly one new
            // load, otherwise the timer stops.
            TimerUp = Timers.JustNew(() =>
            {
                if (!Loading)
                {
                    if (Reload)
                    {
                        Reload = false;
                        Loading = true;
                        Load();
                    }
                    else TimerUp.Enabled = false;
                }
            }, false);

            EventDispatchingNativeWindow.Instance.EventHandler += NW_EventHandler;
        }
        private void LoadDrives()
        {
            if (Loading)
            {
                Reload = true;
                return;
            }

            // Loading is set before the thread starts, so another request arriving meanwhile only
            // queues a reload.
            TimerUp.Enabled = Loading = true;
            Load();
        }
        private void Load()
        {
            ThreadDrives = Th.StartNew(() =>
            {
                try
                {
                    // Each load builds a new list; drives that are not ready, or that throw while
                    // being read, are skipped.
                    Drives = new List<Drive>();

                    foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
                    {
                        try
                        {
                            if (driveInfo.IsReady)
                            {
                                // Substring(0, 3) keeps the root, such as "C:\", and the subfolder
                                // check runs only when SetGotSubfolders is on.
                                bool gotSubfolders = SetGotSubfolders && SysPath.CanShowSubfolders(driveInfo.Name.Substring(0, 3), HideSystem, ShowHidden, Err.Silent);
                                Drives.Add(new Drive(driveInfo.Name, driveInfo.VolumeLabel, gotSubfolders));
                            }
                        }
                        catch { }
                    }
                }
                catch (Exception ex)
                {
                    UI.Say(ex, ShowErr, null);
                }

                // With a reload pending the callback is skipped, because the timer's next load
                // will produce a newer list.
                if (!Reload) OnDrivesLoaded?.Invoke();
                Loading = false;
            });
        }

        public void LoadDrives(bool hideSystem, bool showHidden, Err showErr = Err.Dialog)
        {
            HideSystem = hideSystem;
            ShowHidden = showHidden;
            ShowErr = showErr;
            LoadDrives();
        }

        private void NW_EventHandler(ref Message m, ref bool handled)
        {
            if (m.Msg == WM_DEVICECHANGE)
            {
                int n = m.WParam.ToInt32();
                if (n == DBT_DEVICEARRIVAL)
                {
                    // The LParam header holds the device type at offset 4, so only volume changes
                    // trigger a reload.
                    if (Marshal.ReadInt32(m.LParam, 4) == DBT_DEVTYP_VOLUME)
                    {
                        LoadDrives();
                    }
                }
                else if (n == DBT_DEVICEREMOVECOMPLETE)
                {
                    if (Marshal.ReadInt32(m.LParam, 4) == DBT_DEVTYP_VOLUME)
                    {
                        LoadDrives();
                    }
                }
            }
        }
        public void Dispose()
        {
            EventDispatchingNativeWindow.Instance.EventHandler -= NW_EventHandler;
        }
        /// <summary>
        /// Returns the letter for the highest set bit: mask 4 halves to 2, then 1, then 0, giving
        /// cnt 2 and "C"; masks 0 and 1 give "A", and an index of 26 or more gives "?".
        /// </summary>
        internal static string DriveLetterFromMask(int mask)
        {
            const string driveletter = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            int cnt = 0;
            int bits = mask / 2;
            while (bits != 0)
            {
                bits = bits / 2;
                cnt++;
            }

            if (cnt < driveletter.Length) return driveletter[cnt].ToString();
            else return "?";
        }
    }
}
