using System;
using System.IO;
using System.Reflection;
using PELRIMEX;
using Xunit;

// The program keeps its state in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScreenBlur.Tests
{
    /// <summary>
    /// Points the library's data folders and the program's files at a new temporary folder, as Sett.Run
    /// and Program.Main2 do at start.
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

        private static void SetSett(string property, string value)
        {
            typeof(Sett).GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }
    }
}
