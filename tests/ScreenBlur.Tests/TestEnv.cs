using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using PELRIMEX;
using PELRIMEX.Hash;
using Xunit;

// The program keeps its state in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    /// <summary>Marks a method the runtime calls when the assembly loads (the attribute is new in .NET 5).</summary>
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace ScreenBlur.Tests
{
    /// <summary>
    /// Points the library's data folders and the program's files at a new temporary folder, as Sett.Run
    /// and Program.RunFirstInstance do at start.
    /// </summary>
    internal static class TestEnv
    {
        internal static string Init()
        {
            string ds = Str.DS;
            string data = Path.Combine(Path.GetTempPath(), "sbtest-" + Guid.NewGuid().ToString("N")) + ds;
            string sett = data + "Settings" + ds;
            Directory.CreateDirectory(sett);
            foreach (var p in new[] { "AppPath", "DataPath", "DataPathGlobal" }) SetSett(p, data);
            foreach (var p in new[] { "SettPath", "SettPathGlobal" }) SetSett(p, sett);
            SetSett("FormsPath", sett + "Forms" + ds);

            Program.SettingsFile = Sett.File(Sett.AppID + ".dat");
            Program.UsersFile = Sett.File("Users.dat");
            Program.GuestsFile = Sett.File("Guests.dat");
            Program.CloseWindowsFile = Sett.File("CloseWindows.txt");
            Program.DaysToKeepLogsFile = Sett.File("DaysToKeepLogs.txt");
            Program.DisableNewUsersFile = Sett.File("DisableNewUsers.txt");
            Program.DisableNewGuestsFile = Sett.File("DisableNewGuests.txt");
            Program.BackImBlurFile = Sett.File("BackgroundImageBlur.txt");
            Program.LogsPath = Sett.DataDir("Logs");
            Program.FrontImPath = Sett.DataDir("Front Images");
            Program.BgImPath = Sett.DataDir("Background Images");
            Program.SoundsPath = Sett.DataDir("Sounds");
            Program.UsersPath = Sett.Dir("Users");
            Program.GuestsPath = Sett.Dir("Guests");
            Program.LockSoundFile = Program.SoundsPath + "LockSound.wav";
            Program.UnlockSoundFile = Program.SoundsPath + "UnlockSound.wav";
            Program.LockFile = Sett.File("Locked.dat");
            Program.NoAutoLockFile = Sett.File("NoAutoLock.txt");
            Program.UseFile = Sett.File("Use.dat");
            Program.AutoUnlockFile = Sett.File("AutoUnlock.txt");
            Program.DimOnIdleFile = Sett.File("DimOnIdle.txt");
            Program.Set = new Settings();
            return data;
        }

        /// <summary>Stores the admin password as SetAdminPass does, then loads Users.dat as the program does at start.</summary>
        internal static UsersManager SetAdminPass(string pass)
        {
            var users = Program.Set.Users;
            var admin = new User { Hash = PassHasher.GetHash(pass, 3276), PassLen = pass.Length, FirstChar = pass[0].ToString() };
            Assert.True((bool)typeof(UsersManager).GetMethod("Write", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(users, new object[] { admin, users.Users }));
            users.Read();
            return users;
        }

        /// <summary>The Windows stand-ins (stubs/, built next to ScreenBlur.exe) go beside the test's shadow copy of
        /// PELRIMEX.dll, where Mono looks for them; before any test, as Mono keeps a DLL it failed to find.</summary>
        [ModuleInitializer]
        internal static void CopyStandIns()
        {
            string from = AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "ScreenBlur.Tests"), "ScreenBlur");
            string to = Path.GetDirectoryName(typeof(Hotkey).Assembly.Location) + Str.DS;
            if (Directory.Exists(from)) foreach (string so in Directory.GetFiles(from, "lib*.so")) File.Copy(so, to + Path.GetFileName(so), true);
        }

        private static void SetSett(string property, string value)
        {
            typeof(Sett).GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }
    }
}
