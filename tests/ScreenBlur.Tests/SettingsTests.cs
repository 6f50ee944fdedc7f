/*
 * Checks that Settings survives a round trip through its file. It also checks that the small text
 * files beside it are parsed and clamped: dim on idle, background blur, windows to close and user
 * disable times. Each test starts with TestEnv.Init and works on Program.Set. Reading into a new
 * Settings instance after Write is what proves a value reached disk.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PELRIMEX;
using Xunit;

namespace ScreenBlur.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void Write_ThenRead_KeepsEveryField()
        {
            TestEnv.Init();
            var s = Program.Set;
            s.FrontLayout = 2; s.BackLayout = 3;
            s.SelectedFrontIm = "Access Denied.png"; s.SelectedBackIm = "_Rugged 1.png";
            s.FrontColor = Color.FromArgb(1, 2, 3); s.BackColor = Color.FromArgb(4, 5, 6);
            s.Opacity = 90; s.IconLeftClick = QuickAction.lockScreen; s.LockOnIdleAfter = 7;
            s.WhileLocked = LockAction.hideWindows;
            s.LockOnLogin = s.LockOnIdle = s.MuteSound = s.AskPassToQuit = s.UnlockOnSwipe = true;
            s.OnUse = new byte[] { 0, 1, 2, 3, 4, 5, 255 };
            s.SleepOnResume = 15;
            Assert.True(s.Write());

            // A new Settings assigned to Program.Set and then Read shows that each field came from
            // the file rather than from the old object.
            var r = Program.Set = new Settings();
            Assert.True(r.Read());
            Assert.Equal((2, 3, "Access Denied.png", "_Rugged 1.png"), (r.FrontLayout, r.BackLayout, r.SelectedFrontIm, r.SelectedBackIm));
            // Colours are compared as ARGB values, since Color equality also weighs how a colour
            // was made, not only its channels.
            Assert.Equal((Color.FromArgb(1, 2, 3).ToArgb(), Color.FromArgb(4, 5, 6).ToArgb()), (r.FrontColor.ToArgb(), r.BackColor.ToArgb()));
            Assert.Equal((90, QuickAction.lockScreen, 7, LockAction.hideWindows), ((int)r.Opacity, r.IconLeftClick, (int)r.LockOnIdleAfter, r.WhileLocked));
            Assert.Equal((true, true, true, true, true), (r.LockOnLogin, r.LockOnIdle, r.MuteSound, r.AskPassToQuit, r.UnlockOnSwipe));
            // Fields that were never set must come back false.
            Assert.Equal((false, false, false), (r.LockOnResume, r.ProtectSet, r.TemporaryPasswords));
            Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5, 255 }, r.OnUse);
            Assert.Equal(15, r.SleepOnResume);
        }

        /// <summary>
        /// Seconds 45 and percent 70 pass unchanged. 5 and 10 rise to 10 and 20, while 9999 and 500
        /// fall to 600 and 100. An empty file gives 30 and 30, and unreadable lines give 0 seconds
        /// and 30 percent.
        /// </summary>
        [Theory]
        [InlineData("45\n70", 45, 70)]
        [InlineData("5\n10", 10, 20)]
        [InlineData("9999\n500", 600, 100)]
        [InlineData("", 30, 30)]
        [InlineData("x\ny", 0, 30)]
        public void DimOnIdle_IsReadAndClamped(string text, int seconds, int percent)
        {
            TestEnv.Init();
            File.WriteAllText(Program.DimOnIdleFile, text);
            Program.Set.ReadDimOnIdle();
            Assert.Equal((seconds, percent), (Program.Set.DimOnIdleAfter, Program.Set.DimOnIdlePercent));
        }

        /// <summary>
        /// The strength is kept to 1 to 50: 0 becomes 1 and 80 becomes 50. Non-numeric text gives
        /// 10.
        /// </summary>
        [Theory]
        [InlineData("25", 25)]
        [InlineData("0", 1)]
        [InlineData("80", 50)]
        [InlineData("blur", 10)]
        public void BackgroundImageBlur_IsReadAndClamped(string text, int strength)
        {
            TestEnv.Init();
            File.WriteAllText(Program.BackImBlurFile, text);
            Program.Set.ReadBackImBlur();
            Assert.Equal(strength, Program.Set.BackImBlur);
        }

        [Fact]
        public void CloseWindows_BlocksGiveProcessesAndTitles()
        {
            TestEnv.Init();
            // Blank lines separate blocks. The first line of a block is a process name and the
            // rest are titles, with the repeated A in the last block kept once.
            File.WriteAllText(Program.CloseWindowsFile, "taskmgr.exe\nCreate New Task\n\nregedit.exe\n\nnotepad.exe\nA\nB\nA");
            Assert.True(Program.Set.ReadWindowsToClose(false));
            Assert.Equal(3, Program.Set.WindowsToClose.Count);
            Assert.Equal(new[] { "taskmgr.exe", "Create New Task" }, Program.Set.WindowsToClose[0]);
            Assert.Equal(new[] { "regedit.exe" }, Program.Set.WindowsToClose[1]);
            Assert.Equal(new[] { "notepad.exe", "A", "B" }, Program.Set.WindowsToClose[2]);
        }

        [Fact]
        public void RenamingAUser_KeepsItsDisableTimeFile()
        {
            TestEnv.Init();
            var users = TestEnv.SetAdminPass("pass1");
            users.Users.Add(new User { Name = "bob", Hash = new byte[36], PassLen = 4, FirstChar = "p" });
            Program.Set.TemporaryPasswords = true;
            Directory.CreateDirectory(Program.UsersPath);
            File.WriteAllText(Program.UsersPath + "bob.txt", "Year=2030\nMonth=1\nDay=2\nHour=3\nMin=4");
            // The update ends with a message window saying what changed; this closes it.
            var closer = new Timer { Interval = 50, Enabled = true };
            // Update cannot return while its modal message window is open, so each tick closes the
            // first modal form it finds.
            closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms) if (f.Modal) { f.Close(); break; } };
            using (var rtUsers = new RichTextBox { Text = "#ID-001 alice" })
            using (var rtGuests = new RichTextBox())
            {
                Assert.True(users.Update(rtUsers, rtGuests));
            }
            closer.Dispose();
            // After the update renames the user, the disable-time file written for bob must appear
            // under alice with its text unchanged.
            Assert.Equal("Year=2030\nMonth=1\nDay=2\nHour=3\nMin=4", File.ReadAllText(Program.UsersPath + "alice.txt"));
        }

        [Fact]
        public void DisableTimeFileOfAUserWithNoExpiry_ReadsBackAsNoExpiry()
        {
            // The file as WriteUsersDisableAt writes it for a user with no expiry.
            TestEnv.Init();
            var users = Program.Set.Users;
            Directory.CreateDirectory(Program.UsersPath);
            // GetTimeStr is private; given DateTime.MaxValue it yields the text stored for a user
            // with no expiry.
            File.WriteAllText(Program.UsersPath + "bob.txt", (string)typeof(UsersManager).GetMethod("GetTimeStr", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(users, new object[] { DateTime.MaxValue }));
            // Read back, the value is DateTime.MaxValue cut to whole minutes, since the file holds
            // no seconds.
            Assert.Equal(new DateTime(9999, 12, 31, 23, 59, 0), users.ReadDisableAt(Program.UsersPath + "bob.txt"));
        }
    }
}
