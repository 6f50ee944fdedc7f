/*
 * Exercises the lock screen: password matching in the user manager, the locker's guard against a
 * second lock, the lock file that records the unlock time, the auto-unlock minutes file, swipe
 * unlocking, hiding other windows while locked, and the two image filters used for the background.
 * Each test starts from TestEnv.Init, and most then drive a real FormBlur, reaching its private
 * handlers and fields through reflection so that no real input is needed. The lock file is the
 * shared signal: WriteLockFile creates it, and a test reads its absence after the form closes as
 * proof of an unlock.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PELRIMEX.Graph;
using PELRIMEX.Interface;
using PELRIMEX.IO;
using Xunit;

namespace ScreenBlur.Tests
{
    public class LockTests
    {
        /// <summary>
        /// Invokes a private instance method by name. GetMethod returns null when there is no such
        /// method, so a renamed handler fails the test with a NullReferenceException rather than an
        /// assertion.
        /// </summary>
        private static object Call(object o, string method, params object[] args) =>
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

        [Fact]
        public void Unlock_MatchesTheAdminPasswordAtTheEndOfTheTypedKeys()
        {
            TestEnv.Init();
            var users = TestEnv.SetAdminPass("pass123");
            Assert.True(users.GotAdminPass);
            // Nine typed keys that end in the seven-letter password pass. A wrong last key fails.
            // Six keys that are only a tail of the password fail too, so the whole password must
            // be there.
            Assert.True(users.Unlock("qwpass123", 9, LockReason.demand));
            Assert.False(users.Unlock("qwpass12x", 9, LockReason.demand));
            Assert.False(users.Unlock("ass123", 6, LockReason.demand));
        }

        [Fact]
        public void Show_WhileLocked_DoesNothing()
        {
            // With no admin password a lock that got past the check would say so in a message window.
            TestEnv.Init();
            // Counting open forms before and after shows that Show on a locker already marked
            // Locked opens no window and writes no lock file.
            int forms = Application.OpenForms.Count;
            new Locker { Locked = true }.Show(LockReason.demand);
            Assert.Equal(forms, Application.OpenForms.Count);
            Assert.False(File.Exists(Program.LockFile));
        }

        [Fact]
        public void LockFile_HoldsTheUnlockTime_AndUnlockingRemovesIt()
        {
            TestEnv.Init();
            var unlockAt = new DateTime(2030, 1, 2, 3, 4, 5);
            // The file's first Int64 must be the unlock time in DateTime.ToBinary form, since it
            // is read back with FromBinary.
            Assert.True(Program.WriteLockFile(unlockAt));
            using (var br = Try.BR(Program.LockFile, out int err))
            {
                Assert.Equal(0, err);
                Assert.Equal(unlockAt, DateTime.FromBinary(br.ReadInt64()));
            }
            // Closing the blur form through CloseNow counts as an unlock, which the missing file
            // then confirms.
            using (var blur = new FormBlur(LockReason.demand)) blur.CloseNow();
            Assert.False(File.Exists(Program.LockFile));
        }

        /// <summary>
        /// Non-numeric and empty lines are dropped, so the first case gives 15 and 90. Zero and
        /// negatives are dropped and 40000 is capped at 32767, so the second gives 32767. With no
        /// file the result is empty.
        /// </summary>
        [Theory]
        [InlineData("15\nabc\n\n90", "15 90")]
        [InlineData("0\n-5\n40000", "32767")]
        [InlineData(null, "")]
        public void AutoUnlockFile_GivesThePositiveMinutes(string text, string minutes)
        {
            TestEnv.Init();
            // A null text writes no file; this is the case where no spans are expected.
            if (text != null) File.WriteAllText(Program.AutoUnlockFile, text);
            using (var blur = new FormBlur(LockReason.demand))
            {
                // GetAutoUnlockSpans returns a string array, and joining it with spaces gives the
                // expected text.
                Assert.Equal(minutes, string.Join(" ", (string[])Call(blur, "GetAutoUnlockSpans")));
            }
        }

        // Types: anywhere, edgeOnly, justEndOnEdge, justStartOnEdge. Swipe length and edge widths are 100 (the
        // defaults); C is the centre, E a point on the left edge.
        [Theory]
        [InlineData(0, "C", 150, 0, true)]
        [InlineData(0, "C", 60, 0, false)]
        [InlineData(1, "C", 150, 0, false)]
        [InlineData(1, "E", 0, 150, true)]
        [InlineData(2, "C", -1, 0, true)]
        [InlineData(2, "E", 0, 150, false)]
        [InlineData(3, "E", 1, 0, true)]
        [InlineData(3, "E", 0, 150, false)]
        public void Swipe_UnlocksAsItsTypeSays(int type, string from, int dx, int dy, bool unlocks)
        {
            TestEnv.Init();
            Program.Set.UnlockOnSwipeType = (SwipeType)type;
            // Writing the lock file first lets each case read an unlock from the file being
            // removed.
            Program.WriteLockFile(DateTime.MinValue);
            using (var blur = new FormBlur(LockReason.demand))
            {
                var pbox = (Control)typeof(FormBlur).GetField("pboxIM", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(blur);
                int cx = pbox.Width / 2, cy = pbox.Height / 2;
                // Points are laid out on pboxIM's size. The centre is used, or x 50, which lies
                // inside the 100-pixel left edge. For example, with type 2 a swipe from the centre
                // to x 50 ends on the edge and unlocks. One that starts on the edge and moves 150
                // down does not.
                var start = from == "C" ? new Point(cx, cy) : new Point(50, cy);
                // dx -1 ends on the left edge, dx 1 ends at the centre.
                var end = dx == -1 ? new Point(50, cy) : dx == 1 ? new Point(cx, cy) : new Point(start.X + dx, start.Y + dy);
                // The handlers are called directly with the form as sender, so no real pointer
                // moves and only these two events are seen.
                Call(blur, "swipe_MouseDown", blur, new MouseEventArgs(MouseButtons.Left, 1, start.X, start.Y, 0));
                Call(blur, "swipe_MouseUp", blur, new MouseEventArgs(MouseButtons.Left, 1, end.X, end.Y, 0));
            }
            // An unlock is read as the lock file having been removed.
            Assert.Equal(unlocks, !File.Exists(Program.LockFile));
        }

        /// <summary>
        /// Asks xdotool for visible windows of the given class. It exits with 0 only when at least
        /// one matches.
        /// </summary>
        private static bool Shown(string windowClass)
        {
            using (var p = Process.Start("xdotool", "search --onlyvisible --class " + windowClass))
            {
                p.WaitForExit();
                return p.ExitCode == 0;
            }
        }

        [Fact]
        public void HideWindows_HidesTheOtherWindowsWhileLocked_AndShowsThemAfterTheUnlock()
        {
            TestEnv.Init();
            TestEnv.SetAdminPass("pass1");
            Program.MenuQuick = MenuX.GetSlim(null, new string[0]);
            Program.Set.WhileLocked = LockAction.hideWindows;
            using (var clock = Process.Start("xclock"))
            {
                // Waits up to ten seconds, polling every 100 ms, for the clock window to appear
                // before locking.
                for (var sw = Stopwatch.StartNew(); !Shown("xclock") && sw.ElapsedMilliseconds < 10000;) System.Threading.Thread.Sleep(100);
                bool? shownWhileLocked = null;
                // Show does not return until the lock ends. A WinForms timer ticking on the same
                // thread is what finds the open FormBlur, records whether the clock is visible,
                // and closes the form.
                var closer = new Timer { Interval = 50, Enabled = true };
                closer.Tick += (s, e) =>
                {
                    if (!(Forms.Get(typeof(FormBlur)) is FormBlur blur)) return;
                    // Disposing the timer on the first tick that finds the form makes the check
                    // and the close run once.
                    closer.Dispose();
                    shownWhileLocked = Shown("xclock");
                    blur.CloseNow();
                };
                new Locker().Show(LockReason.demand);
                // A null value also fails here, so the timer must have fired during the lock.
                // After Show returns, the clock must be visible again.
                Assert.False(shownWhileLocked);
                Assert.True(Shown("xclock"));
                clock.Kill();
            }
        }

        [Fact]
        public void GaussianBlur_SpreadsAPointEvenly()
        {
            // A single white pixel in the middle of a black 9 by 9 image is blurred with strength
            // 3. Brightness must fall with distance and reach 0 at the border, four pixels away.
            // It must be equal in all four directions. The total must stay within 245 to 265,
            // close to the original 255.
            using (var bmp = new Bitmap(9, 9))
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Black);
                bmp.SetPixel(4, 4, Color.White);
                Im.GaussianBlur(bmp, 3);
                int R(int x, int y) => bmp.GetPixel(x, y).R;
                Assert.True(R(4, 4) < 255 && R(4, 4) > R(5, 4) && R(5, 4) > R(6, 4) && R(6, 4) > 0);
                Assert.Equal(0, R(8, 4));
                Assert.Equal((R(5, 4), R(5, 4), R(5, 4)), (R(3, 4), R(4, 5), R(4, 3)));
                int sum = 0;
                for (int x = 0; x < 9; x++) for (int y = 0; y < 9; y++) sum += R(x, y);
                Assert.InRange(sum, 245, 265);
            }
        }

        [Fact]
        public void Colorize_TintsEachPixelByItsBrightness()
        {
            using (var bmp = new Bitmap(3, 1))
            {
                bmp.SetPixel(0, 0, Color.White);
                bmp.SetPixel(1, 0, Color.FromArgb(128, 128, 128));
                bmp.SetPixel(2, 0, Color.Black);
                // Each channel is scaled by the pixel's brightness. White gets the full tint, and
                // black stays black. Mid-grey 128 gets about half: 200×128/255 ≈ 100, 100×128/255
                // ≈ 50 and 50×128/255 ≈ 25.
                Im.Colorize(bmp, Color.FromArgb(200, 100, 50));
                Assert.Equal(Color.FromArgb(200, 100, 50), bmp.GetPixel(0, 0));
                Assert.Equal(Color.FromArgb(100, 50, 25), bmp.GetPixel(1, 0));
                Assert.Equal(Color.FromArgb(0, 0, 0), bmp.GetPixel(2, 0));
            }
        }
    }
}
