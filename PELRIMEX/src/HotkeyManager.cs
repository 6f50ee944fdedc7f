using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PELRIMEX.API;
using PELRIMEX.IO;

namespace PELRIMEX
{
    /// <summary>Manages a set of RegisterHotKey calls with their names</summary>
    public sealed class HotkeyManager
    {
        /// <summary>Number of hotkeys that are registered</summary>
        public int Count = 0;
        /// <summary>The registered hotkeys</summary>
        public List<Hotkey> Hotkeys = new List<Hotkey>();
        /// <summary>Manages a set of RegisterHotKey calls with their names.</summary>
        /// <param name="names">An string array of Hotkey names, as strings. Hotkey name is used as a key to identify a hotkey later without having to know its real index.</param>
        /// <param name="showErr">For handling I/O errors.</param>
        public HotkeyManager(Err showErr, params string[] names)
        {
            // Count is fixed at construction. All loops rely on it matching Hotkeys.Count, so
            // adding to the public list directly would go out of sync.
            Count = names.Length;

            if (Count > 0)
            {
                for (int i = 0; i < Count; i++)
                    Hotkeys.Add(new Hotkey(names[i], 100));

                // Saved key combinations are loaded and registered as soon as the named slots
                // exist. Read matches saved entries by name, so the slots must be created first.
                Read(showErr);
            }
        }
        /// <summary>Manages a set of RegisterHotKey calls with their names.</summary>
        /// <param name="names">An string array of Hotkey names, as strings. Hotkey name is used as a key to identify a hotkey later without having to know its real index.</param>
        public HotkeyManager(params string[] names)
        {
            Count = names.Length;

            if (Count > 0)
            {
                for (int i = 0; i < Count; i++)
                    Hotkeys.Add(new Hotkey(names[i], 100));

                Read(Err.Show);
            }
        }
        /// <summary>Find a hotkey by its name and get the result.</summary>
        /// <param name="name">The name of the hotkey (as a string).</param>
        /// <param name="hk">The hotkey that has been found.</param>
        public bool Get(string name, out Hotkey hk)
        {
            for (int i = 0; i < Count; i++)
            {
                // The name lookup is a linear scan using Str.Case comparison. If two names are
                // duplicates, the first one always wins.
                if (Hotkeys[i].Name.Equals(name, Str.Case))
                {
                    hk = Hotkeys[i];
                    return true;
                }
            }
            hk = null;
            return false;
        }
        /// <summary>Find a hotkey by its name and get its index.</summary>
        /// <param name="name">The name of the hotkey (as a string).</param>
        /// <param name="index">The index of the hotkey that has been found, or -1.</param>
        public bool Get(string name, out int index)
        {
            for (int i = 0; i < Count; i++)
            {
                if (Hotkeys[i].Name.Equals(name, Str.Case))
                {
                    index = i;
                    return true;
                }
            }
            index = -1;
            return false;
        }
        /// <summary>Sets the time interval before a hotkey can retrigger it's assigned delegated method again, only if the hotkey is pressed over and over without releasing.</summary>
        /// <param name="name">The name of the hotkey (as a string).</param>
        /// <param name="ms">Milliseconds before a hotkey can re-trigger itself.</param>
        public void CanRetriggerAfter(string name, int ms)
        {
            if (Get(name, out Hotkey hk))
                hk.CanRetriggerAfter(ms);
        }
        /// <summary>Sets the time interval before a hotkey can retrigger it's assigned delegated method again, only if the hotkey is pressed over and over without releasing.</summary>
        /// <param name="index">The index of the hotkey.</param>
        /// <param name="ms">Milliseconds before a hotkey can re-trigger itself.</param>
        public void CanRetriggerAfter(int index, int ms) => Hotkeys[index].CanRetriggerAfter(ms);
        /// <summary>Adds a method implementation for the hotkeys</summary>
        public void AddEvents(params EventHandler[] events)
        {
            // Handlers are paired with hotkeys by position. If the array length does not equal
            // Count, nothing is attached at all.
            if (Count == events.Length)
                for (int i = 0; i < Count; i++)
                    Hotkeys[i].HotkeyPressed += new EventHandler(events[i].Invoke);
        }
        /// <summary>Adds a method implementation for the hotkeys</summary>
        public void AddEvents(params MethodInvoker[] methods)
        {
            if (Count == methods.Length)
                for (int i = 0; i < Count; i++)
                {
                    // The delegate is copied into a local declared inside the loop, so each lambda
                    // captures its own method and not the last one.
                    MethodInvoker method = methods[i];
                    Hotkeys[i].HotkeyPressed += (sender, e) => method();
                }
        }


        // Hotkey Registration and Settings


        /// <summary>Find a hotkey to set</summary>
        /// <param name="index">The index of the hotkey to set</param>
        public bool SettingUp(out int index) => Get(Hotkey.SettingUp, out index);
        /// <summary>Find a hotkey to set</summary>
        /// <param name="name">The name of the hotkey to set</param>
        public bool SettingUp(out string name) => Str.NotEmpty(name = Hotkey.SettingUp);
        /// <summary>Start waiting to record a hotkey by the index.</summary>
        /// <param name="index">The index of the hotkey to start setting.</param>
        public string StartSetup(int index)
        {
            Hotkey.SettingUp = Hotkeys[index].Name;
            return Status(index);
        }
        /// <summary>Start waiting to record a hotkey by the name.</summary>
        /// <param name="hotkeyName">The name of the hotkey to start setting.</param>
        public string StartSetup(string hotkeyName)
        {
            Hotkey.SettingUp = hotkeyName;
            return Status(hotkeyName);
        }
        /// <summary>Stop waiting to record a hotkey by the index.</summary>
        /// <param name="index">The index of the hotkey to stop setting.</param>
        public string EndSetup(int index)
        {
            Hotkey.SettingUp = Str.Empty;
            return Status(index);
        }
        /// <summary>Stop waiting to record a hotkey by the name.</summary>
        /// <param name="name">The name of the hotkey to stop setting.</param>
        public string EndSetup(string name)
        {
            Hotkey.SettingUp = Str.Empty;
            return Status(name);
        }


        /// <summary>Count how many hotkeys have been set.</summary>
        public int CountHotkeysSet()
        {
            int count = 0;

            for (int i = 0; i < Count; i++)
                if (Hotkeys[i].GotKeys)
                    count++;

            return count;
        }

        /// <summary>Sets the keys required to trigger a hotkey.</summary>
        /// <param name="name">The name of the hotkey to register.</param>
        /// <param name="ctrl">The CTRL key must be pressed to trigger this hotkey.</param>
        /// <param name="shift">The SHIFT key must be pressed to trigger this hotkey.</param>
        /// <param name="alt">The ALT key must be pressed to trigger this hotkey.</param>
        /// <param name="win">The WIN key must be pressed to trigger this hotkey.</param>
        /// <param name="keyCode">The key that must be pressed to trigger this hotkey.</param>
        public bool Register(string name, bool ctrl, bool shift, bool alt, bool win, Keys keyCode)
        {
            if (!Get(name, out Hotkey hk))
                return false;

            hk.Ctrl = ctrl;
            hk.Shift = shift;
            hk.Alt = alt;
            hk.Win = win;
            hk.KeyCode = keyCode;

            // The settings file is rewritten only when registration succeeds. A combination the OS
            // rejects is kept in memory but not saved.
            if (hk.Register())
                Write(Err.Dialog);

            return hk.Registered;
        }
        /// <summary>Sets the keys required to trigger a hotkey.</summary>
        /// <param name="index">The index of the hotkey to register.</param>
        /// <param name="ctrl">The CTRL key must be pressed to trigger this hotkey.</param>
        /// <param name="shift">The SHIFT key must be pressed to trigger this hotkey.</param>
        /// <param name="alt">The ALT key must be pressed to trigger this hotkey.</param>
        /// <param name="win">The WIN key must be pressed to trigger this hotkey.</param>
        /// <param name="keyCode">The key that must be pressed to trigger this hotkey.</param>
        public bool Register(int index, bool ctrl, bool shift, bool alt, bool win, Keys keyCode)
        {
            Hotkeys[index].Ctrl = ctrl;
            Hotkeys[index].Shift = shift;
            Hotkeys[index].Alt = alt;
            Hotkeys[index].Win = win;
            Hotkeys[index].KeyCode = keyCode;

            if (Hotkeys[index].Register())
                Write(Err.Dialog);

            return Hotkeys[index].Registered;
        }


        /// <summary>If a specific hotkey has been registered.</summary>
        /// <param name="name">The name of the hotkey to check.</param>
        public bool Registered(string name) => Get(name, out Hotkey hk) && hk.Registered;
        /// <summary>If a specific hotkey has been registered.</summary>
        /// <param name="index">The index of the hotkey to check.</param>
        public bool Registered(int index) => Hotkeys[index].Registered;


        /// <summary>Resets the keys required to trigger a hotkey.</summary>
        /// <param name="name">The name of the hotkey to reset.</param>
        public bool Reset(string name)
        {
            // The stored keys are cleared, and the file is rewritten, only when unregistering
            // succeeds. On failure the hotkey keeps its keys.
            if (Get(name, out Hotkey hk) && hk.Unregister())
            {
                hk.Ctrl = hk.Shift = hk.Alt = hk.Win = false;
                hk.KeyCode = Keys.None;
                Write(Err.Dialog);
                return true;
            }
            return false;
        }
        /// <summary>Resets the keys required to trigger a hotkey.</summary>
        /// <param name="index">The index of the hotkey to reset.</param>
        public bool Reset(int index)
        {
            if (Hotkeys[index].Unregister())
            {
                Hotkeys[index].Ctrl = Hotkeys[index].Shift = Hotkeys[index].Alt = Hotkeys[index].Win = false;
                Hotkeys[index].KeyCode = Keys.None;
                Write(Err.Dialog);
                return true;
            }
            return false;
        }
        /// <summary>Unregisters all hotkeys, stopping at the first failure.</summary>
        public bool UnregisterHotkeys()
        {
            for (int i = 0; i < Count; i++)
                if (!Hotkeys[i].Unregister())
                    return false;

            return true;
        }
        /// <summary>Resets all hotkeys, stopping at the first failure.</summary>
        public bool ResetHotkeys()
        {
            for (int i = 0; i < Count; i++)
                if (!Hotkeys[i].Reset())
                    return false;

            return true;
        }


        /// <summary>Saves the set hotkeys to the settings file.</summary>
        public bool Write(Err showErr = Err.Dialog)
        {
            using (BinaryWriter bw = Data.BW())
            {
                return Try.Write(bw, () =>
                {
                    int setHotkeys = CountHotkeysSet();
                    // The count is written as a single byte, so more than 255 set hotkeys would
                    // throw OverflowException.
                    bw.Write(Convert.ToByte(setHotkeys));
                    if (setHotkeys > 0)
                    {
                        // File layout: a count byte, then 4 modifier bits per set hotkey in Ctrl,
                        // Shift, Alt, Win order, then a name string and a key byte for each set
                        // hotkey. Unset hotkeys are left out entirely.
                        BitArray bits = new BitArray(setHotkeys * 4);

                        for (int i = 0, j = 0; i < Count; i++)
                        {
                            if (!Hotkeys[i].GotKeys)
                                continue;

                            bits[j++] = Hotkeys[i].Ctrl;
                            bits[j++] = Hotkeys[i].Shift;
                            bits[j++] = Hotkeys[i].Alt;
                            bits[j++] = Hotkeys[i].Win;
                        }

                        // The bits are packed into ceil(n*4/8) bytes. For example, 3 set hotkeys
                        // give 12 bits, which take 2 bytes. Read recomputes this same length.
                        bw.Write(Data.ToBytes(bits));

                        for (int i = 0; i < Count; i++)
                        {
                            if (!Hotkeys[i].GotKeys)
                                continue;

                            bw.Write(Hotkeys[i].Name);
                            // The key code must fit in a byte. Keys values with modifier flags
                            // set, or values above 255, throw OverflowException here.
                            bw.Write(Convert.ToByte(Hotkeys[i].KeyCode));
                        }
                    }
                },
                Sett.File("Hotkeys.dat"), showErr: showErr);
            }
        }
        /// <summary>Loads the hotkeys from the settings file and registers them.</summary>
        public bool Read(Err showErr = Err.Dialog)
        {
            // Existing registrations are cleared first, so hotkeys missing from the file end up
            // unset rather than keeping stale keys.
            ResetHotkeys();

            using (BinaryReader br = Try.BR(Sett.File("Hotkeys.dat"), out int failed, showErr: showErr))
            {
                if (failed == 0)
                {
                    int setHotkeys = br.ReadByte();
                    // (n*4 + 7) / 8 rounds up to whole bytes. For example, n = 3 gives (12 + 7) /
                    // 8 = 2.
                    int bytesLen = ((setHotkeys * 4) + 7) / 8;
                    BitArray bits = new BitArray(br.ReadBytes(bytesLen));

                    for (int i = 0, j = 0; i < setHotkeys; i++)
                    {
                        if (Get(br.ReadString(), out Hotkey hk))
                        {
                            hk.Ctrl = bits[j++];
                            hk.Shift = bits[j++];
                            hk.Alt = bits[j++];
                            hk.Win = bits[j++];
                            hk.KeyCode = (Keys)br.ReadByte();
                            hk.Register();
                        }
                        else
                        {
                            // If a saved name matches no hotkey, its 4 bits and its key byte are
                            // still consumed, so later entries stay aligned. The name itself was
                            // already read by the condition.
                            j += 4; br.ReadByte();
                        }
                    }
                }
                // With a missing or empty file the reader is not used, and the result comes only
                // from the error code.
                return Try.FileHasData(failed);
            }
        }


        /// <summary>Display some information about a specified hotkey.</summary>
        /// <param name="name">The name of the hotkey to display the information of.</param>
        /// <param name="showNotAvailable">To display text if the OS does not have the hotkey combination available.</param>
        public string Status(string name, bool showNotAvailable = true)
        {
            if (!Get(name, out Hotkey hk))
                return Str.Empty;

            return hk.Status(showNotAvailable);
        }
        /// <summary>Display some information about a specified hotkey.</summary>
        /// <param name="index">The index of the hotkey to display the information of.</param>
        /// <param name="showNotAvailable">To display text if the OS does not have the hotkey combination available.</param>
        public string Status(int index, bool showNotAvailable = true)
        {
            return Hotkeys[index].Status(showNotAvailable);
        }


        /// <summary>If a specific hotkey has been pressed.</summary>
        /// <param name="name">The name of the hotkey to check.</param>
        public bool IsPressed(string name) => Get(name, out Hotkey hk) && hk.IsPressed;
        /// <summary>If a specific hotkey has been pressed.</summary>
        /// <param name="index">The index of the hotkey to check.</param>
        public bool IsPressed(int index) => Hotkeys[index].IsPressed;
    }
}
