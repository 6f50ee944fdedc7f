/*
 * Lists the day files of the log, newest first, and shows the chosen day's entries in a grid. The
 * constructor initialises and cleans the log, then fills the combo box; selecting an item calls
 * ShowDay, which reads the binary day file entry by entry into rows. A reading error stops the day
 * but keeps the rows already shown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using PELRIMEX;
using PELRIMEX.Interface;
using PELRIMEX.IO;
using PELRIMEX.Translate;

namespace ScreenBlur
{
	/// <summary>
	/// Log viewer: one day file (Logs\yymmdd.dat, written by Logger.Add) at a time, newest day first.
	/// </summary>
	internal class FormLog : Form
	{
		private ComboBox cboxDays;
		private DataGridView gridLog;

		public FormLog()
		{
			Forms.Set(this, InitializeComponent, Trans.Get("Logs"), SaveBounds.Size, false);

			Program.Log.Init();
			Program.Log.Clean(Program.LogsPath);

			if (Folders.GetFilesSorted(Program.LogsPath, ".dat", out List<string> days, out int count, false, Err.Show))
			{
				// Walks the sorted list backwards, so the last file in it becomes the first item.
				for (int i = count - 1; i >= 0; i--) cboxDays.Items.Add(Paths.GetNameWithoutExt(days[i]));
			}

			cboxDays.SelectedIndexChanged += (sender, e) => ShowDay((string)cboxDays.SelectedItem);
			// The handler is attached first, so this selection loads that day at once; with no
			// files the grid stays empty.
			if (cboxDays.Items.Count > 0) cboxDays.SelectedIndex = 0;
		}

		/// <summary>
		/// Each entry: Int16 minute of the UTC day (negative when text follows), byte event id,
		/// then for a text its length (byte, or 0 and UInt16) and the encrypted UTF-8 bytes.
		/// </summary>
		private void ShowDay(string day)
		{
			gridLog.Rows.Clear();
			// A name that is not yyMMdd leaves the grid empty; otherwise date is that day's
			// midnight UTC.
			if (!DateTime.TryParseExact(day, "yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime date)) return;

			using (BinaryReader br = Try.BinaryReader(Program.LogsPath + day + ".dat", Err.Show))
			{
				// A truncated entry throws here; it is reported and earlier rows stay.
				try
				{
					while (br.BaseStream.Position < br.BaseStream.Length)
					{
						int minute = br.ReadInt16();
						int id = br.ReadByte();
						string text = Str.Empty;
						// A negative minute flags a text: -90 is 01:30 UTC with text following.
						if (minute < 0)
						{
							minute = -minute;
							int len = br.ReadByte();
							// A length byte of 0 means the real length follows as a UInt16, for
							// texts longer than 255 bytes.
							if (len == 0) len = br.ReadUInt16();
							text = Str.FromBytes(Data.Decrypt(br.ReadBytes(len)));
						}

						DataGridViewRow r = gridLog.Rows[gridLog.Rows.Add()];
						r.SetValues(date.AddMinutes(minute).ToLocalTime().ToString("HH:mm"), Program.Log.Get(id, r), text);
					}
				}
				catch (Exception ex) { UI.Say(ex, Err.Show); }
			}
		}

		private void InitializeComponent()
		{
			cboxDays = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
			gridLog = new DataGridView { Dock = DockStyle.Fill };
			gridLog.Columns.Add("colTime", Trans.Get("Time"));
			gridLog.Columns.Add("colEvent", Trans.Get("Event"));
			gridLog.Columns.Add("colText", Trans.Get("Text"));
			gridLog.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			Grid.Add(gridLog);

			Name = "FormLog";
			ClientSize = new System.Drawing.Size(520, 480);
			Controls.Add(gridLog);
			Controls.Add(cboxDays);
		}
	}
}
