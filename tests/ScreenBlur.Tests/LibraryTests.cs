/*
 * Tests the PELRIMEX library helpers: versioned and optionally encrypted file round trips and
 * their damage check, hash and CRC values, password hashes, button, menu and text helpers,
 * parsing, random shuffles, tables, search, serialization, file locks, IPC signals, named events,
 * form timers and a two-job worker thread. TempFile gives every test its own GUID-named folder, so
 * files never clash between runs. Tests that need WinForms messages call Pump, which runs the
 * message loop until a condition holds or a timeout passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PELRIMEX;
using PELRIMEX.Hash;
using PELRIMEX.Interface;
using PELRIMEX.IO;
using Xunit;

namespace ScreenBlur.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Returns only a path. The caller must create the folder before writing.
        /// </summary>
        private static string TempFile(string name) => Path.Combine(Path.GetTempPath(), "sbtest-" + Guid.NewGuid().ToString("N"), name);

        [Theory]
        [InlineData(EncryptionType.None)]
        [InlineData(EncryptionType.Unsafe)]
        [InlineData(EncryptionType.SafeText)]
        public void TryWrite_ThenBR_GivesTheDataBack(EncryptionType encr)
        {
            string file = TempFile("round.dat");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var bw = Data.BW())
            {
                // The data is written under version 1 with the encryption type under test, and BR
                // must give back the same version and values in the same order.
                Assert.True(Try.Write(bw, () => { bw.Write("text"); bw.Write(42L); }, file, 1, Err.Silent, 8, null, encr));
            }

            using (var br = Try.BR(file, out int version, 1, Err.Silent))
            {
                Assert.Equal(1, version);
                Assert.Equal("text", br.ReadString());
                Assert.Equal(42L, br.ReadInt64());
            }
        }

        [Fact]
        public void TryBR_RefusesADamagedFile()
        {
            string file = TempFile("damaged.dat");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var bw = Data.BW())
            {
                Assert.True(Try.Write(bw, () => bw.Write("payload"), file, 0, Err.Silent));
            }
            byte[] bytes = File.ReadAllBytes(file);
            // XOR with 0x55 changes bits in the last byte, so the stored data no longer matches.
            // BR still opens the file, but the version it returns must count as corrupted.
            bytes[bytes.Length - 1] ^= 0x55;
            File.WriteAllBytes(file, bytes);

            using (Try.BR(file, out int version, 0, Err.Silent))
            {
                Assert.True(Try.FileIsCorrupted(version));
            }
        }

        [Fact]
        public void B2_MatchesTheBlake2bTestVectors()
        {
            // RFC 7693 appendix A: BLAKE2b-512("abc").
            Assert.Equal("BA80A53F981C4D0D6A2797B69F12F6E94C212F14685AC4B74B12BB6FDBFFA2D17D87C5392AAB792DC252D5DE4533CC9518D38AA8DBF1925AB92386EDD4009923",
                BitConverter.ToString(B2.Get(Encoding.ASCII.GetBytes("abc"), 64)).Replace("-", ""));
            // BLAKE2b-256 of the empty string; parts are hashed joined.
            Assert.Equal("0E5751C026E543B2E8AB2EB06099DAA1D1E5DF47778F7787FAAB45CDF12FE3A8",
                BitConverter.ToString(B2.Get(32, new byte[0], new byte[0])).Replace("-", ""));
        }

        [Fact]
        public void Crc32C_MatchesTheCheckValue()
        {
            // 0xE3069283 is the standard CRC-32C check value for the ASCII text "123456789".
            Assert.Equal(0xE3069283u, Crc32C.Get(Encoding.ASCII.GetBytes("123456789")));
        }

        [Fact]
        public void PassHasher_AcceptsItsPasswordOnly()
        {
            // The hash is 36 bytes long. IsPass must reject a password that differs only in case,
            // and must also reject a different value for the third argument.
            byte[] hash = PassHasher.GetHash("secret", 3);
            Assert.Equal(36, hash.Length);
            Assert.True(PassHasher.IsPass("secret", hash, 3));
            Assert.False(PassHasher.IsPass("Secret", hash, 3));
            Assert.False(PassHasher.IsPass("secret", hash, 4));
        }

        [Fact]
        public void CBtn_AButtonDroppedByCleanup_IgnoresLaterClicks()
        {
            int clicks = 0;
            var b = new System.Windows.Forms.Button();
            CBtn.Add(new[] { b }, () => clicks++);
            // After Cleanup drops the button's registration, a click raised by calling the
            // protected OnClick through reflection must not run the action.
            CBtn.Cleanup();
            using (var panel = new System.Windows.Forms.Panel())
            {
                panel.Controls.Add(b);
                typeof(System.Windows.Forms.Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(b, new object[] { EventArgs.Empty });
            }
            Assert.Equal(0, clicks);
        }

        [Fact]
        public void MenuX_UpdateTexts_KeepsItemsAddedAfterTheTexts()
        {
            var menu = MenuX.Get(null, "One");
            // An item added later and left untranslated must survive UpdateTexts next to the
            // translated one.
            menu.AddItem("Two", translate: false);
            MenuX.UpdateTexts();
            Assert.Equal(new[] { "One", "Two" }, new[] { menu.Items[0].Text, menu.Items[1].Text });
        }

        [Fact]
        public void ReadAppSett_ReadsTheBitsInTheOrderWriteAppSettWritesThem()
        {
            // The layout WriteAppSett writes (it writes only when licensed): the remote path, then
            // per user settings, sync and app data settings as bits 0, 1 and 2.
            TestEnv.Init();
            using (var bw = Data.BW())
            {
                Assert.True(Try.Write(bw, () => { bw.Write(""); bw.Write(Data.ToBytes(2, true, false, true)); }, Sett.AppPath + "AppSett.dat", 0, Err.Silent));
            }

            // The flags are packed as true, false, true, so a correct read order returns exactly
            // that tuple.
            Assert.True(Sett.ReadAppSett(out _, out bool perUser, out bool sync, out bool appData, Err.Silent));
            Assert.Equal((true, false, true), (perUser, sync, appData));
        }

        [Fact]
        public void NParse_RefusesADecimalFraction()
        {
            // Fractions are refused whatever the sign. Leading zeros and a minus sign are still
            // accepted, so "-007" parses as -7.
            Assert.False(N.Parse("0.5", out _));
            Assert.False(N.Parse("-0.5", out _));
            Assert.False(N.ParsePositive("0.5", out _));
            Assert.True(N.Parse("-007", out int n) && n == -7);
        }

        [Fact]
        public void Rand_ShuffleCanEndWithAnyElement_AndAFirstDefaultSeedIsNotFixed()
        {
            // Seeded shuffles are fixed: over these seeds each of the three elements ends last.
            var last = new HashSet<int>();
            for (int seed = 1; seed <= 20; seed++)
            {
                List<int> order = Rand.ShuffledIndex(3, seed);
                // Each seeded result must be a permutation of 0, 1 and 2.
                Assert.Equal(new[] { 0, 1, 2 }, order.OrderBy(i => i));
                last.Add(order[2]);
            }
            Assert.Equal(3, last.Count);
            // The first call with the default seed must not give the numbers of seed -1, the same on every run.
            typeof(Rand).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var fixedRun = new Random(-1);
            // The first two draws must not match the first two draws of Random(-1).
            Assert.NotEqual(new[] { fixedRun.Next(0, int.MaxValue), fixedRun.Next(0, int.MaxValue) }, new[] { Rand.Int32(0, int.MaxValue), Rand.Int32(0, int.MaxValue) });
        }

        [Fact]
        public void StrTable_TakesFewerItemsThanRows_AndWritesAnEmptyRow()
        {
            var table = new StrTable();
            table.AddRow("a");
            table.AddRow("b");
            table.AddRow("c");
            // x and y go into the first two rows as a second column, and row c keeps one cell.
            // AddRow(0) adds a row with nothing in it, which ToTSV writes as an empty last line.
            table.AddToRows("x", "y");
            table.AddRow(0);
            Assert.Equal(string.Join(Environment.NewLine, "a\tx", "b\ty", "c", ""), table.ToTSV());
        }

        [Fact]
        public void StrSearch_FindsTermsInAnyOrderOutsideSequenceMode()
        {
            Assert.True(StrSearch.Find("wick john", "john wick", matchSequence: false));
            // Sequence mode is switched off in this constructor too. The plain Find call below
            // uses sequence mode, so the reversed terms must fail there.
            Assert.True(new StrSearch("wick john", true, true, false, StringComparison.Ordinal).Find("john wick"));
            Assert.False(StrSearch.Find("wick john", "john wick"));
        }

        [Fact]
        public void StrSetTextWidth_GivesDotsWhenNoCharacterFits()
        {
            using (var bmp = new Bitmap(10, 10))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, 12))
            {
                var e = new PaintEventArgs(g, Rectangle.Empty);
                // At a width of 1 no character fits, so long and short text alike become "...".
                Assert.Equal("...", Str.SetTextWidth("John Wick", font, 1, e));
                Assert.Equal("...", Str.SetTextWidth("Jo", font, 1, e));
            }
        }

        /// <summary>
        /// This never fails on timeout. Callers assert after it returns, and Pump(() =&gt; false,
        /// ms) just runs messages for ms milliseconds.
        /// </summary>
        private static void Pump(Func<bool> until, int ms)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < ms) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        [Fact]
        public void BytesToObject_RebuildsPlainValuesOnly()
        {
            Assert.Equal(42, Data.BytesToObject(Data.ObjectToBytes(42)));
            Assert.Equal("text", Data.BytesToObject(Data.ObjectToBytes("text")));
            Assert.Equal(new[] { 1L, 2L }, Data.BytesToObject(Data.ObjectToBytes(new[] { 1L, 2L })));
            // Plain values and arrays rebuild, but a Version object must be refused with a
            // SerializationException.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => Data.BytesToObject(Data.ObjectToBytes(new Version(1, 2))));
        }

        [Fact]
        public void FilesWrite_EmptyDataEmptiesTheFile_AndAMissingFileIsNotLocked()
        {
            string file = TempFile("old.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "old");
            // Writing empty data, as a byte array or as an empty stream, must truncate an existing
            // file to zero bytes.
            Assert.True(Files.Write(file, new byte[0], Err.Silent));
            Assert.Equal(0, new FileInfo(file).Length);
            File.WriteAllText(file, "old");
            Assert.True(Files.Write(file, new MemoryStream(), Err.Silent));
            Assert.Equal(0, new FileInfo(file).Length);

            Assert.False(Files.IsFileLocked(file + ".missing", Err.Silent));
            // A missing file does not count as locked. A FileStream held with FileShare.None must
            // make the same file count as locked.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) Assert.True(Files.IsFileLocked(file, Err.Silent));
        }

        [Fact]
        public void SysPath_ANetworkPathSkipsItsTwoSeparators()
        {
            // Str.DSS marks a network path. Once its two separators are skipped, ".hidden" starts
            // with a dot and "Windows" is a known system path.
            Assert.True(SysPath.PathStartsWithDot(Str.DSS + ".hidden"));
            Assert.Equal(SysPathType.KnownSystem, SysPath.GetPathType(Str.DSS + "Windows"));
        }

        [Fact]
        public void IPC_ResumeWithoutInitStaysOff_AndAPoolThreadSignalIsAcceptedAgainAfterTheWindow()
        {
            // Not set up (data not on NTFS): a pause and resume around a write leaves later writes working.
            typeof(IPC).GetField("TimerIPC", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            IPC.Enabled = false;
            IPC.Pause();
            IPC.Resume();
            IPC.SkipFile(Sett.SettPathGlobal + "Users.dat");

            Assert.True(IPC.Init());
            try
            {
                var e = new FileSystemEventArgs(WatcherChangeTypes.Created, Path.GetTempPath(), "IPC" + Str.DS + "Ping.dat");
                // Each call runs on a pool thread. The first Ping is accepted, a repeat straight
                // away is refused, and after a second of waiting it is accepted again.
                Assert.True(System.Threading.Tasks.Task.Run(() => IPC.Is(e, "Ping", true)).Result);
                Assert.False(System.Threading.Tasks.Task.Run(() => IPC.Is(e, "Ping", true)).Result);
                System.Threading.Thread.Sleep(1000);
                Assert.True(System.Threading.Tasks.Task.Run(() => IPC.Is(e, "Ping", true)).Result);
            }
            finally { IPC.Pause(); }
        }

        [Fact]
        public void Ev_AWaitForANameSeesItsRelease()
        {
            const string name = "sbtest-ev";
            foreach (bool get in new[] { true, false })
            {
                Assert.False(PELRIMEX.Interface.Ev.Get(name));
                // The other thread releases the name after 100 ms, so both Get and Is must return
                // false within the 1000 ms wait. The release after Join leaves the name free for
                // the next pass.
                var t = new System.Threading.Thread(() => { System.Threading.Thread.Sleep(100); PELRIMEX.Interface.Ev.Release(name); });
                t.Start();
                Assert.False(get ? PELRIMEX.Interface.Ev.Get(name, 1000) : PELRIMEX.Interface.Ev.Is(name, 1000));
                t.Join();
                PELRIMEX.Interface.Ev.Release(name);
            }
        }

        [Fact]
        public void Timers_RunOnceForAHiddenForm_RunsOnceWhenItIsShown()
        {
            using (var form = new System.Windows.Forms.Form())
            {
                int runs = 0;
                // While the form stays hidden the action must not run. Once the form is shown it
                // must run exactly once, which the extra 300 ms of pumping checks.
                Timers.RunOnce(form, 0.05, () => runs++);
                Pump(() => false, 300);
                Assert.Equal(0, runs);
                form.Show();
                Pump(() => runs > 0, 3000);
                Pump(() => false, 300);
                Assert.Equal(1, runs);
            }
        }

        /// <summary>
        /// JobOne cancels the work at once when CancelOne is set. JobTwo sleeps 300 ms and then
        /// sets TwoEnded, which is volatile because the done handler reads it from another thread.
        /// </summary>
        private class Duo : PELRIMEX.Threads.DuoThread
        {
            internal bool CancelOne;
            internal volatile bool TwoEnded;
            protected override void JobOne(object sender) { if (CancelOne) Work.Cancelled = true; }
            protected override void JobTwo(object sender) { System.Threading.Thread.Sleep(300); TwoEnded = true; }
        }

        [Fact]
        public void DuoThread_IsDoneWhenBothJobsEnd_AndANewRunIsNotCancelled()
        {
            var duo = new Duo { TimerInterval = 20, CancelOne = true };
            bool? cancelled = null;
            bool twoEnded = false;
            duo.ThreadWorkDone += (s, e) => { cancelled = e.Cancelled; twoEnded = duo.TwoEnded; };
            duo.DoWork(true);
            Pump(() => cancelled != null, 5000);
            // The done event must wait for JobTwo to end, even though JobOne cancelled early.
            Assert.True(twoEnded);
            Assert.True(cancelled);

            duo.CancelOne = false;
            cancelled = null;
            duo.DoWork(true);
            Pump(() => cancelled != null, 5000);
            // A cancel from the earlier run must not carry over into a new run.
            Assert.False(cancelled);
        }

        [Fact]
        public void TryWriteLocked_AShorterRewriteReadsBack()
        {
            string file = TempFile("locked.dat");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            foreach (string text in new[] { "a longer text", "short" })
                using (var bw = Data.BW()) Assert.True(Try.WriteLocked(bw, () => bw.Write(text), file, 0, Err.Silent));
            Files.Unlock(file);
            using (var br = Try.BR(file, out int version, 0, Err.Silent))
            {
                Assert.Equal(0, version);
                Assert.Equal("short", br.ReadString());
            }
        }
    }
}
