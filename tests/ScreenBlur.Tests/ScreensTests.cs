/*
 * Checks the Settings window and the helpers around it. It confirms that a menu choice survives
 * closing, that a cancelled grid edit keeps its value, and that unlicensed logging stays off. It
 * also covers the startup Run registry value, a log entry timed just after UTC midnight, the Forms
 * helper's showing and bounds saving, and the pointer-over test. Tests share program-wide state
 * through Program and TestEnv.Init. Being in the WinForms collection keeps them from running in
 * parallel with other tests in that collection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using PELRIMEX;
using PELRIMEX.API;
using PELRIMEX.Interface;
using Xunit;

namespace ScreenBlur.Tests
{
    [Collection("WinForms")]
    public class ScreensTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>A Settings window as the program builds it, with its handle, so Close saves.</summary>
        private static FormSet NewFormSet()
        {
            TestEnv.Init();
            // Program.HK is given a hotkey manager with these names and Err.Silent before the
            // Settings form is built.
            Program.HK = new HotkeyManager(Err.Silent, "Quick", "Set", "Lock", "Black", "Monitor", "Sleep", "Wait", "Exp");
            var f = new FormSet();
            // Reading Handle creates the native window without showing the form.
            _ = f.Handle;
            return f;
        }

        /// <summary>
        /// Reads a private instance field of FormSet by name and casts it. A wrong name throws a
        /// NullReferenceException.
        /// </summary>
        private static T Field<T>(FormSet f, string name) => (T)typeof(FormSet).GetField(name, Private).GetValue(f);

        [Fact]
        public void OnResumeMenuChoice_IsSavedWhenSettingsCloses()
        {
            using (var f = NewFormSet())
            {
                // The unlicensed menu has three items; choosing one must not reach for the sleep items.
                var menu = Field<ContextMenuStrip>(f, "MenuOnResume");
                // OnItemClicked is the protected ToolStrip method that raises ItemClicked, so
                // invoking it runs the form's handler as a click on the first item would.
                typeof(ToolStrip).GetMethod("OnItemClicked", Private).Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items[0]) });
                f.Close();
            }

            // A fresh Settings read from disk proves the choice was written when the form closed.
            // The first item turns lock on resume on and leaves unlock on resume off.
            Program.Set = new Settings();
            Assert.True(Program.Set.Read());
            Assert.Equal((true, false), (Program.Set.LockOnResume, Program.Set.UnlockOnResume));
        }

        [Fact]
        public void OnUseEditEndedWithoutCellEndEdit_KeepsTheDaysMinutes()
        {
            using (var f = NewFormSet())
            {
                // Mono's Esc cancels an edit without CellEndEdit; the cell emptied at edit start must get its minutes back.
                var grid = Field<DataGridView>(f, "gridUse");
                grid.Rows[2].Cells[1].Value = 30;
                // Making the cell current must start editing by itself, as the next assertion
                // checks. CancelEdit then ends the edit without CellEndEdit, and the 30 must be
                // back. BeginEdit succeeding afterwards shows the grid is still editable.
                grid.CurrentCell = grid.Rows[2].Cells[1];
                Assert.True(grid.IsCurrentCellInEditMode);
                grid.CancelEdit();
                Assert.Equal(30, grid.Rows[2].Cells[1].Value);
                Assert.True(grid.BeginEdit(false));
            }
        }

        [Fact]
        public void SetStartup_AddsAndRemovesTheRunValue()
        {
            // The value is named after the product, so an installed copy's value is put back.
            const string run = @"Software\Microsoft\Windows\CurrentVersion\Run";
            // Keeps any existing Run value under the product name before the test overwrites or
            // deletes it. It is null when the key or the value is missing.
            object kept = Registry.CurrentUser.OpenSubKey(run)?.GetValue(Sett.Product);
            try
            {
                Assert.True(Env.SetStartup(true));
                Assert.True(Env.IsStartupEnabled());
                Assert.True(Env.SetStartup(false));
                Assert.False(Env.IsStartupEnabled());
            }
            finally
            {
                // Runs even when an assertion fails, so the test's own value is always removed
                // before the kept one is written back.
                Env.SetStartup(false);
                if (kept != null) using (var key = Registry.CurrentUser.CreateSubKey(run)) key.SetValue(Sett.Product, kept);
            }
        }

        [Fact]
        public void Unlicensed_EnableLoggingLeavesLoggingOff()
        {
            using (var f = NewFormSet())
            {
                // Clicking the item without a licence must leave logging off. After Close, a lock
                // event must still write no log file.
                Field<ToolStripMenuItem>(f, "btnEnableLogs").PerformClick();
                Assert.False(Program.Log.Enabled);
                f.Close();
            }

            Program.Log.ScreenLocked(LockReason.demand);
            Assert.False(Directory.Exists(Program.LogsPath) && Directory.GetFiles(Program.LogsPath).Length > 0);
        }

        [Fact]
        public void LogEntryWithText_JustAfterUtcMidnight_KeepsItsTextMarker()
        {
            // Time.UtcNow is StartTime plus the stopwatch: this makes it 10 s after today's UTC midnight.
            TestEnv.Init();
            DateTime kept = Time.StartTime;
            try
            {
                // The UTC target is set as a local time through ToLocalTime. The finally block
                // puts the real start time back so later tests see the normal clock.
                Time.StartTime = (DateTime.UtcNow.Date.AddSeconds(10) - Time.Elapsed).ToLocalTime();
                // Logger.Add is private; here it writes entry 11 with the text "pass".
                typeof(Logger).GetMethod("Add", Private).Invoke(Program.Log, new object[] { 11, "pass" });
            }
            finally { Time.StartTime = kept; }
            using (var br = new BinaryReader(File.OpenRead(Directory.GetFiles(Program.LogsPath)[0])))
            {
                // The entry starts with a negative Int16. Then come byte 11 and a byte 4, equal to
                // the length of "pass", with exactly four bytes left for the text itself.
                Assert.True(br.ReadInt16() < 0);
                Assert.Equal((11, 4, 4), (br.ReadByte(), br.ReadByte(), (int)(br.BaseStream.Length - br.BaseStream.Position)));
            }
        }

        private class PlainForm : Form { }

        /// <summary>A form with bounds saving whose own closing handler cancels while KeepOpen is set.</summary>
        private class CancellingForm : Form
        {
            internal bool KeepOpen = true;
            internal CancellingForm() { Forms.Set(this, () => FormClosing += (s, e) => e.Cancel = KeepOpen, "Cancelling", SaveBounds.Size); }
        }

        [Fact]
        public void Forms_ShowWithoutDialog_LeavesTheFormOpen()
        {
            // Show with these flags returns false, yet the form must stay open and be found by
            // IsOpen. The test then disposes it itself.
            Assert.False(Forms.Show(typeof(PlainForm), true, false));
            Assert.True(Forms.IsOpen(typeof(PlainForm), out Form f));
            f.Dispose();
        }

        [Fact]
        public void Forms_ACloseCancelledByTheFormsOwnHandler_KeepsItOpenAndSavesNoBounds()
        {
            TestEnv.Init();
            using (var f = new CancellingForm())
            {
                f.Show();
                // The first Close is cancelled by the form's own handler, so it stays visible and
                // no bounds file is written. Once KeepOpen is false, the second Close goes through
                // and the bounds file appears.
                f.Close();
                Assert.True(f.Visible);
                Assert.False(File.Exists(Sett.FormsFile(f)));
                f.KeepOpen = false;
                f.Close();
                Assert.True(File.Exists(Sett.FormsFile(f)));
            }
        }

        [Fact]
        public void IsMouseOver_ComparesThePointerWithTheControlOnScreen()
        {
            using (var f = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(300, 200), Size = new Size(300, 200) })
            {
                var b = new Button { Location = new Point(10, 10), Size = new Size(50, 20) };
                f.Controls.Add(b);
                f.Show();
                // A point inside the button, converted to screen coordinates, must count as over
                // it.
                Cursor.Position = b.PointToScreen(new Point(25, 10));
                Assert.True(UI.IsMouseOver(b));
                // The button's place within its form, taken as a screen point.
                Cursor.Position = new Point(35, 20);
                // The form sits at 300,200, so screen point 35,20 lies outside the button. The
                // check must use screen coordinates, not the position within the form.
                Assert.False(UI.IsMouseOver(b));
            }
        }
    }
}
