/*
 * Holds the program's user settings in memory and moves them to and from several files. Write
 * serializes the main values into a binary file in a fixed order, and Read restores them in that
 * same order, also accepting an older layout that it may rewrite after migrating hotkeys. Small
 * text files supply the dim-on-idle timing and the background blur strength, each clamped to a
 * range. A separate text file holds the window list, which is merged from disk through
 * AddWindowToClose before being written back, with Program.WindowsToCloseChanged marking unsaved
 * edits.
 */
using PELRIMEX;
using PELRIMEX.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Interface = PELRIMEX.Interface;

namespace ScreenBlur
{
    /// <summary>
    /// The field initializers below are the values in effect until Read or the text-file readers
    /// replace them.
    /// </summary>
    internal sealed class Settings : IDisposable
    {
        public byte LockOnIdleAfter = 5;
        /// <summary>
        /// Seven one-byte slots; any non-zero byte turns LockOnUse on, and the bytes are saved only
        /// while LockOnUse is true.
        /// </summary>
        public byte[] OnUse = new byte[7];
        /// <summary>
        /// Dim level in percent; ReadDimOnIdle keeps file values within 20 to 100.
        /// </summary>
        public int DimOnIdlePercent = 30;
        /// <summary>
        /// Swipe distances for unlocking; neither these nor UnlockOnSwipeType are part of the
        /// binary layout Write produces.
        /// </summary>
        public int UnlockOnSwipeLength = 100;
        public int UnlockOnSwipeTopEdge = 100;
        public int UnlockOnSwipeBottomEdge = 100;
        public int UnlockOnSwipeLeftEdge = 100;
        public int UnlockOnSwipeRightEdge = 100;
        public QuickAction IconLeftClick = QuickAction.openQuickMenu;
        public byte Opacity = 84;
        public string SelectedFrontIm = "Bee Nice.png";
        public string SelectedBackIm = "_Honeycomb 5.png";
        public Color BackColor = Color.DarkOrange;
        public Color FrontColor = Color.Black;
        /// <summary>
        /// Blur strength; ReadBackImBlur keeps file values between 1 and 50.
        /// </summary>
        public int BackImBlur = 10;
        /// <summary>
        /// Each inner list starts with a process name, followed by zero or more window titles for
        /// that process.
        /// </summary>
        public List<List<string>> WindowsToClose = new List<List<string>>();
        public UsersManager Users = new UsersManager();

        /// <summary>
        /// Most of these booleans are packed into the two flag bytes of the settings file; their
        /// bit positions are fixed by the argument order in Write and the indices in Read.
        /// </summary>
        public bool ProtectSet, AskPassToQuit, UnlockOnSwipe, TemporaryPasswords, LockOnLogin, LockOnIdle, LockOnMovie, LockOnResume, UnlockOnResume;
        public byte SleepOnResume;
        /// <summary>
        /// Seconds before dimming; ReadDimOnIdle sets it to 30 for an empty file or to a file value
        /// clamped to 10 through 600.
        /// </summary>
        public int DimOnIdleAfter;
        public SwipeType UnlockOnSwipeType;
        public LockAction WhileLocked;
        public byte FrontLayout, BackLayout;
        public bool HideIcon, DisableLockOnUse, MuteSound, TurnMonitorOff, SleepOnIdle;

        public bool Write(bool checkWindowsToClose = false)
        {
            // Merges entries on disk into WindowsToClose before saving, so entries present only in
            // the file survive; a failed read skips the window-list save.
            if (checkWindowsToClose && WindowsToClose != null && ReadWindowsToClose(true)) WriteWindowsToClose();
            using (var bw = Data.BW())
                return Try.Write(bw, () =>
                {
                    // Field order here must match Read exactly: two layout bytes, two strings, two
                    // ARGB ints, then single bytes.
                    bw.Write(FrontLayout);
                    bw.Write(BackLayout);
                    bw.Write(SelectedFrontIm);
                    bw.Write(SelectedBackIm);
                    bw.Write(FrontColor.ToArgb());
                    bw.Write(BackColor.ToArgb());
                    bw.Write(Opacity);
                    // Enums go out as one byte each, and Read casts them straight back.
                    bw.Write(Convert.ToByte(IconLeftClick));
                    bw.Write(LockOnIdleAfter);
                    bw.Write(Convert.ToByte(WhileLocked));
                    // Sixteen flags packed into two bytes; bit n in Read is the n-th argument
                    // here, so inserting a flag shifts every later one. Program.Log.Enabled rides
                    // along at bit 10 and LockOnUse at bit 11.
                    bw.Write(Data.ToBytes(2, LockOnLogin, LockOnResume, LockOnIdle, LockOnMovie, TurnMonitorOff, SleepOnIdle, MuteSound, HideIcon,
                                          ProtectSet, AskPassToQuit, Program.Log.Enabled, LockOnUse, UnlockOnResume, DisableLockOnUse, UnlockOnSwipe, TemporaryPasswords));
                    // The seven OnUse bytes follow the flags only when bit 11 is set; Read checks
                    // that same bit before reading them, so the two must agree.
                    if (LockOnUse) for (int i = 0; i < OnUse.Length; i++) bw.Write(OnUse[i]);
                    // Fields from here on sit at the end; Read consumes them only when the stream
                    // has more data, so files without them still load.
                    bw.Write(SleepOnResume);
                    // A trailing flag byte with all bits clear.
                    bw.Write(Data.ToBytes(1, false, false, false, false, false, false, false, false));
                }, Program.SettingsFile, 1);
        }

        /// <summary>
        /// Returns Try.FileHasData(r); fields absent from the file keep their current values.
        /// </summary>
        internal bool Read()
        {
            int r;
            // Read branches on r: 1 is the layout Write produces, 0 an older one; any other value
            // assigns nothing.
            using (var br = Try.BR(Program.SettingsFile, out r, 1))
            {
                if (r == 1)
                {
                    FrontLayout = br.ReadByte();
                    BackLayout = br.ReadByte();
                    SelectedFrontIm = br.ReadString();
                    SelectedBackIm = br.ReadString();
                    FrontColor = Color.FromArgb(br.ReadInt32());
                    BackColor = Color.FromArgb(br.ReadInt32());
                    Opacity = br.ReadByte();
                    IconLeftClick = (QuickAction)br.ReadByte();
                    LockOnIdleAfter = br.ReadByte();
                    WhileLocked = (LockAction)br.ReadByte();

                    var bits = new BitArray(br.ReadBytes(2));
                    LockOnLogin = bits[0];
                    LockOnResume = bits[1];
                    LockOnIdle = bits[2];
                    LockOnMovie = bits[3];
                    TurnMonitorOff = bits[4];
                    SleepOnIdle = bits[5];
                    MuteSound = bits[6];
                    HideIcon = bits[7];
                    ProtectSet = bits[8];
                    AskPassToQuit = bits[9];
                    Program.Log.Enabled = bits[10];

                    // OnUse bytes sit between the flag bytes and SleepOnResume, so this read has
                    // to happen here, before the trailing fields.
                    if (bits[11]) for (int i = 0; i < OnUse.Length; i++) OnUse[i] = br.ReadByte();

                    UnlockOnResume = bits[12];
                    DisableLockOnUse = bits[13];
                    UnlockOnSwipe = bits[14];
                    TemporaryPasswords = bits[15];

                    // Files written before SleepOnResume existed end here.
                    if (Data.NotEOS(br))
                    {
                        SleepOnResume = br.ReadByte();
                        bits = new BitArray(br.ReadBytes(1));
                    }
                }
                else if (r == 0)
                {
                    FrontLayout = br.ReadByte();
                    BackLayout = br.ReadByte();
                    SelectedFrontIm = br.ReadString();
                    SelectedBackIm = br.ReadString();
                    FrontColor = Color.FromArgb(br.ReadInt32());
                    BackColor = Color.FromArgb(br.ReadInt32());
                    Opacity = br.ReadByte();
                    IconLeftClick = (QuickAction)br.ReadByte();
                    // The older layout carries two ints and two ushorts here, which are read only
                    // to advance the stream.
                    br.ReadInt32();
                    br.ReadInt32();
                    br.ReadUInt16();
                    br.ReadUInt16();
                    LockOnIdleAfter = br.ReadByte();
                    WhileLocked = (LockAction)br.ReadByte();

                    var bits = new BitArray(br.ReadBytes(2));
                    LockOnLogin = bits[0];
                    LockOnResume = bits[1];
                    LockOnIdle = bits[2];
                    LockOnMovie = bits[3];
                    TurnMonitorOff = bits[4];
                    SleepOnIdle = bits[5];
                    MuteSound = bits[6];
                    HideIcon = bits[7];
                    ProtectSet = bits[8];
                    AskPassToQuit = bits[9];
                    Program.Log.Enabled = bits[10];

                    if (bits[11]) for (int i = 0; i < OnUse.Length; i++) OnUse[i] = br.ReadByte();

                    UnlockOnResume = bits[12];

                    // An older file may end after the flags; otherwise a hotkey table follows.
                    if (Data.NotEOS(br))
                    {
                        Program.HK = new HotkeyManager(Err.Show, "Quick", "Lock", "Black", "Monitor", "Sleep", "Wait", "Set", "Exp");

                        // A length byte gives the table size in bytes. Each hotkey has a presence
                        // bit; a present one is followed by four bits for Ctrl, Shift, Alt and Win
                        // plus a key byte from the stream. With the first hotkey present, bits 0
                        // to 4 describe it and the next presence bit is 5; an absent hotkey uses
                        // one bit.
                        var table = new BitArray(br.ReadBytes(br.ReadByte()));
                        for (int i = 0, c = 0; i < Program.HK.Count; i++, c++) if (table[c])
                            {
                                Program.HK.Hotkeys[i].Ctrl = table[++c];
                                Program.HK.Hotkeys[i].Shift = table[++c];
                                Program.HK.Hotkeys[i].Alt = table[++c];
                                Program.HK.Hotkeys[i].Win = table[++c];
                                Program.HK.Hotkeys[i].KeyCode = (Keys)br.ReadByte();
                            }
                        // Once the hotkeys are saved, Write rewrites the settings in the current
                        // layout, which has no hotkey table.
                        if (Program.HK.Write(Err.Show)) Write();
                    }
                }
                return Try.FileHasData(r);
            }
        }

        internal void ReadDimOnIdle()
        {
            // When the file is missing, nothing changes.
            using (var sr = Try.StreamReader(Program.DimOnIdleFile, out bool fileExists))
            {
                if (fileExists)
                {
                    // An empty file selects the 30-second default and leaves the percent
                    // untouched.
                    if (Data.IsEmpty(sr))
                    {
                        DimOnIdleAfter = 30;
                        return;
                    }
                    if (int.TryParse(sr.ReadLine(), out int seconds))
                    {
                        // Clamped to 10 through 600 seconds, so 5 becomes 10 and 900 becomes 600;
                        // an unparsable line leaves the value unchanged.
                        if (seconds < 10) DimOnIdleAfter = 10;
                        else if (seconds > 600) DimOnIdleAfter = 600;
                        else DimOnIdleAfter = seconds;
                    }
                    // The optional second line is the dim percent, clamped to 20 through 100, so
                    // 10 becomes 20.
                    if (!sr.EndOfStream)
                    {
                        if (int.TryParse(sr.ReadLine(), out int opacity))
                        {
                            if (opacity < 20) DimOnIdlePercent = 20;
                            else if (opacity > 100) DimOnIdlePercent = 100;
                            else DimOnIdlePercent = opacity;
                        }
                    }
                }
            }
        }

        internal void ReadBackImBlur()
        {
            using (var sr = Try.StreamReader(Program.BackImBlurFile, default(Err)))
            {
                // Only the first line is used, trimmed; for example " 75 " becomes 50 and "0"
                // becomes 1.
                if (Data.HasData(sr) && int.TryParse(sr.ReadLine().Trim(), out int strength))
                {
                    if (strength > 50) strength = 50;
                    else if (strength < 1) strength = 1;

                    // The result is stored on Program.Set, not on this instance's own field.
                    Program.Set.BackImBlur = strength;
                }
            }
        }

        internal bool LockOnUse
        {
            get
            {
                // With DisableLockOnUse set and no license, the feature reads as off whatever
                // OnUse holds, which also keeps Write from saving the OnUse bytes.
                if (DisableLockOnUse && !Sett.Licensed) return false;
                for (int i = 0; i < 7; i++) if (OnUse[i] > 0) return true;
                return false;
            }
        }

        internal void AddWindowToClose(string processName, string windowTitle, bool registerChange)
        {
            // A negative index means there is no entry for this process yet.
            var index = Program.GetWindowListProcessIndex(processName);

            if (index > -1)
            {
                // A title is appended only if the entry already lists titles and lacks this one;
                // an entry holding just the process name stays that way.
                if (WindowsToClose[index].Count > 1 && !Program.ListContains(WindowsToClose[index], windowTitle, 1))
                {
                    WindowsToClose[index].Add(windowTitle);
                    if (registerChange) Program.WindowsToCloseChanged = true;
                }
            }
            else
            {
                var list = new List<string> { processName };
                // An empty title creates a process-only entry.
                if (windowTitle != Str.Empty) list.Add(windowTitle);
                WindowsToClose.Add(list);
                if (registerChange) Program.WindowsToCloseChanged = true;
            }
        }

        internal bool ReadWindowsToClose(bool registerChanges)
        {
            try
            {
                // A missing or empty file counts as success with nothing to merge.
                if (!File.Exists(Program.CloseWindowsFile) || new FileInfo(Program.CloseWindowsFile).Length == 0) return true;

                using (var sr = Try.StreamReader(Program.CloseWindowsFile))
                {
                    if (Data.HasData(sr))
                    {
                        var list = new List<string>();

                        // Flushes one block: the first line is the process name and each later
                        // line a title; a lone line adds the process with no title.
                        void Register()
                        {
                            var count = list.Count;

                            if (count > 1)
                            {
                                for (int p = 1; p < count; p++) AddWindowToClose(list[0], list[p], registerChanges);
                            }
                            else if (count == 1)
                            {
                                AddWindowToClose(list[0], Str.Empty, registerChanges);
                            }

                            // A fresh list rather than a cleared one, so each block starts empty.
                            list = new List<string>();
                        }

                        // Blank lines separate blocks; "notepad", "Untitled", "", "calc" yields
                        // notepad with the title Untitled and calc alone.
                        while (!sr.EndOfStream)
                        {
                            var line = sr.ReadLine().Trim();
                            if (line == Str.Empty) Register();
                            else list.Add(line);
                        }

                        // The last block is flushed here when no blank line follows it.
                        if (list.Count > 0) Register();

                        return true;
                    }
                }
            }
            catch (Exception e) { Interface.UI.Say(e); }

            // Reached when the reader reports no data, or after an exception has been shown to the
            // user.
            return false;
        }

        public void WriteWindowsToClose()
        {
            // Nothing is written for an empty list or when no change was registered, so the file
            // keeps its content then.
            if (WindowsToClose.Count > 0 && Program.WindowsToCloseChanged)
            {
                using (var sw = Data.SW())
                {
                    var i = 0;
                    var length = WindowsToClose.Count;

                    while (i < length)
                    {
                        foreach (var s in WindowsToClose[i]) sw.WriteLine(s);
                        // Blank lines go only between blocks, producing the layout
                        // ReadWindowsToClose splits on.
                        if (++i < length) sw.WriteLine();
                    }

                    // The changed flag is cleared only after a successful write; otherwise it
                    // stays set.
                    if (Try.WriteSW(sw, Program.CloseWindowsFile)) Program.WindowsToCloseChanged = false;
                }
            }
        }

        public void Dispose()
        {
            // Releases the hotkeys registered through Program.HK.
            Program.HK.UnregisterHotkeys();
        }
    }
}
