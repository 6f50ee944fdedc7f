/*
 * Drives the program's use limit, hotkeys and idle-lock switch by reaching private members through
 * reflection, and pumps the WinForms message loop so the real handlers and forms run. Field,
 * SetField and Call read, set or invoke non-public static or instance members. UseTick runs the
 * use-timer handler directly. FiveMinutesPass sets Time.Cue to five minutes before Time.Elapsed,
 * so the next tick sees five more minutes of use. The program state is static and shared, so every
 * test calls TestEnv.Init before it changes anything.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PELRIMEX;
using PELRIMEX.Interface;
using PELRIMEX.IO;
using Xunit;

namespace ScreenBlur.Tests
{
    public class AutoTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        private static readonly string[] Names = { "Quick", "Set", "Lock", "Black", "Monitor", "Sleep", "Wait", "Exp" };

        private static object Field(Type t, string name, object o = null) => t.GetField(name, Private).GetValue(o);
        private static void SetField(Type t, string name, object value) => t.GetField(name, Private).SetValue(null, value);
        private static object Call(Type t, string name, object o, params object[] args) => t.GetMethod(name, Private).Invoke(o, args);

        /// <summary>
        /// Passes a null sender and empty args, the same way a timer event would reach the private
        /// handler.
        /// </summary>
        private static void UseTick() => Call(typeof(Program), "TimerLockOnUse_Tick", null, null, EventArgs.Empty);
        private static void FiveMinutesPass() => SetField(typeof(Time), "Cue", Time.Elapsed - TimeSpan.FromMinutes(5));

        [Fact]
        public void LockOnUse_TheDaysLimitLocksWithReasonUse_AndANewDayResetsTheCount()
        {
            TestEnv.Init();
            TestEnv.SetAdminPass("pass1");
            Program.MenuQuick = MenuX.GetSlim(null, new string[0]);
            Program.Set.OnUse[Time.DayOfWeek] = 2; // 10 minutes
            Time.Init();
            // Starts the count from zero, whatever an earlier test left behind.
            SetField(typeof(Program), "UseTime", 0);

            UseTick();
            FiveMinutesPass();
            UseTick();
            // One interval has been counted, so the use file already holds the count on disk.
            Assert.NotEqual(0L, new FileInfo(Program.UseFile).Length); // on disk, as a power cut leaves it
            // Releasing the lock and zeroing the count in memory acts like a restart, so ReadUse
            // must bring the count of 1 back from the file.
            Files.Unlock(Program.UseFile); // as at a restart
            SetField(typeof(Program), "UseTime", 0);
            Assert.True((bool)Call(typeof(Program), "ReadUse", null));
            Assert.Equal(1, Field(typeof(Program), "UseTime"));

            // The second interval reaches the limit of 2, so the tick must lock and delete the use
            // file.
            FiveMinutesPass();
            UseTick();
            Assert.False(File.Exists(Program.UseFile));
            LockReason? reason = null;
            DateTime until = default;
            // The blur form opens from the message loop, so this timer checks for it every 50 ms.
            // It saves the form's reason and the lock end time, then closes the form so the
            // waiting loop below can finish.
            var closer = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
            closer.Tick += (s, e) =>
            {
                if (!(Forms.Get(typeof(FormBlur)) is FormBlur blur)) return;
                closer.Dispose();
                reason = blur.Reason;
                // The lock file starts with the end time stored as a DateTime.ToBinary Int64.
                using (var br = Try.BR(Program.LockFile, out int err)) until = DateTime.FromBinary(br.ReadInt64());
                blur.CloseNow();
            };
            for (var sw = Stopwatch.StartNew(); reason == null && sw.ElapsedMilliseconds < 20000; Thread.Sleep(10)) Application.DoEvents();
            Assert.Equal(LockReason.use, reason);
            // The lock lasts until the next midnight, with 5 seconds allowed either way.
            Assert.InRange((until - DateTime.Today.AddDays(1)).TotalSeconds, -5, 5);

            SetField(typeof(Program), "UseTime", 1);
            // Moving Time.Day back one day makes the next tick see a new day, so it must reset a
            // count of 1 to 0.
            SetField(typeof(Time), "Day", Time.DayOfYear - 1);
            UseTick();
            Assert.Equal(0, Field(typeof(Program), "UseTime"));
        }

        [Fact]
        public void Hotkeys_WriteThenRead_GiveBackTheKeysOfEachHotkey()
        {
            TestEnv.Init();
            var hk = new HotkeyManager(Err.Silent, Names);
            // Only hotkeys 0, 2, 3 and 7 get keys. A fresh manager that reads the written file
            // must return the same modifiers and key for all eight, and must have registered
            // exactly those hotkeys that had keys.
            hk.Hotkeys[0].Ctrl = hk.Hotkeys[0].Alt = true; hk.Hotkeys[0].KeyCode = Keys.Q;
            hk.Hotkeys[2].Shift = true; hk.Hotkeys[2].KeyCode = Keys.F5;
            hk.Hotkeys[3].Alt = hk.Hotkeys[3].Win = true; hk.Hotkeys[3].KeyCode = Keys.B;
            hk.Hotkeys[7].Ctrl = hk.Hotkeys[7].Shift = hk.Hotkeys[7].Alt = true; hk.Hotkeys[7].KeyCode = Keys.PageDown;
            Assert.True(hk.Write(Err.Silent));
            hk.UnregisterHotkeys();

            var read = new HotkeyManager(Err.Silent, Names);
            for (int i = 0; i < Names.Length; i++)
            {
                Hotkey a = hk.Hotkeys[i], b = read.Hotkeys[i];
                Assert.Equal((a.Ctrl, a.Shift, a.Alt, a.Win, a.KeyCode), (b.Ctrl, b.Shift, b.Alt, b.Win, b.KeyCode));
                Assert.Equal(a.GotKeys, b.Registered);
            }
            read.UnregisterHotkeys();
        }

        [Fact]
        public void HotkeyPresses_ReachTheHandlerOfTheirHotkey_NotSoonerThanItsRetrigger()
        {
            TestEnv.Init();
            var hk = new HotkeyManager(Err.Silent, Names);
            string pressed = "";
            // Each handler adds its hotkey's name, so the string records which handlers ran and in
            // what order.
            hk.AddEvents(Array.ConvertAll(Names, n => (EventHandler)((s, e) => pressed += n + " ")));
            hk.CanRetriggerAfter(7, 2000);
            // Hotkeys 2, 6 and 7 (Lock, Wait, Exp) become Ctrl+Alt with D3, D7 and D8, since
            // Keys.D1 + i gives those keys. The presses 8, 3, 8, 7 give Exp and Lock. The second 8
            // comes within Exp's 2000 ms retrigger window, so it is dropped. Then Wait runs, which
            // gives "Exp Lock Wait ".
            foreach (int i in new[] { 2, 6, 7 }) Assert.True(hk.Register(i, true, false, true, false, Keys.D1 + i));

            Process.Start("xdotool", "key ctrl+alt+8 ctrl+alt+3 ctrl+alt+8 ctrl+alt+7").WaitForExit();
            for (var sw = Stopwatch.StartNew(); !pressed.EndsWith("Wait ") && sw.ElapsedMilliseconds < 5000; Thread.Sleep(10)) Application.DoEvents();
            hk.UnregisterHotkeys();
            Assert.Equal("Exp Lock Wait ", pressed);
        }

        [Fact]
        public void PauseLockWhenIdle_EachPressCycles10_20_30_ThenEnabled()
        {
            TestEnv.Init();
            Program.Set.LockOnIdle = true;
            Program.LockOnIdleEnabled = true;
            string seen = "";
            for (int press = 0; press < 4; press++)
            {
                // Each press either pauses lock-on-idle for longer, as the OSD form's EnableAfter
                // field shows, or turns it back on. Four presses must give 10, 20, 30 and then
                // enabled.
                Program.SwitchLockOnIdle(1.3);
                var osd = Forms.Get(typeof(FormOSD));
                seen += Program.LockOnIdleEnabled ? "on " : Field(typeof(FormOSD), "EnableAfter", osd) + " ";
            }
            Forms.Get(typeof(FormOSD)).Close();
            Assert.Equal("10 20 30 on ", seen);
        }
    }
}
