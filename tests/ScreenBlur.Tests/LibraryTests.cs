using System;
using System.IO;
using System.Text;
using PELRIMEX;
using PELRIMEX.Hash;
using PELRIMEX.IO;
using Xunit;

namespace ScreenBlur.Tests
{
    public class LibraryTests
    {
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
            Assert.Equal(0xE3069283u, Crc32C.Get(Encoding.ASCII.GetBytes("123456789")));
        }

        [Fact]
        public void PassHasher_AcceptsItsPasswordOnly()
        {
            byte[] hash = PassHasher.GetHash("secret", 3);
            Assert.Equal(36, hash.Length);
            Assert.True(PassHasher.IsPass("secret", hash, 3));
            Assert.False(PassHasher.IsPass("Secret", hash, 3));
            Assert.False(PassHasher.IsPass("secret", hash, 4));
        }

        // Library finds of issues 19 and 21 (files, paths, IPC, Ev, timers, threads, BytesToObject).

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
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => Data.BytesToObject(Data.ObjectToBytes(new Version(1, 2))));
        }

        [Fact]
        public void FilesWrite_EmptyDataEmptiesTheFile_AndAMissingFileIsNotLocked()
        {
            string file = TempFile("old.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "old");
            Assert.True(Files.Write(file, new byte[0], Err.Silent));
            Assert.Equal(0, new FileInfo(file).Length);
            File.WriteAllText(file, "old");
            Assert.True(Files.Write(file, new MemoryStream(), Err.Silent));
            Assert.Equal(0, new FileInfo(file).Length);

            Assert.False(Files.IsFileLocked(file + ".missing", Err.Silent));
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) Assert.True(Files.IsFileLocked(file, Err.Silent));
        }

        [Fact]
        public void SysPath_ANetworkPathSkipsItsTwoSeparators()
        {
            Assert.True(SysPath.PathStartsWithDot(Str.DSS + ".hidden"));
            Assert.Equal(SysPathType.KnownSystem, SysPath.GetPathType(Str.DSS + "Windows"));
        }

        [Fact]
        public void IPC_ASignalFromAPoolThreadIsAcceptedAgainAfterTheWindow()
        {
            Assert.True(IPC.Init());
            try
            {
                var e = new FileSystemEventArgs(WatcherChangeTypes.Created, Path.GetTempPath(), "IPC" + Str.DS + "Ping.dat");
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
                Timers.RunOnce(form, 0.05, () => runs++);
                Pump(() => false, 300);
                Assert.Equal(0, runs);
                form.Show();
                Pump(() => runs > 0, 3000);
                Pump(() => false, 300);
                Assert.Equal(1, runs);
            }
        }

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
            Assert.True(twoEnded);
            Assert.True(cancelled);

            duo.CancelOne = false;
            cancelled = null;
            duo.DoWork(true);
            Pump(() => cancelled != null, 5000);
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
