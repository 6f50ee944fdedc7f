/*
 * Holds the mutable form-level theme: text, background, panel and two icon colors. Reset restores
 * the initial values, and Read and Write exchange the five colors as 32-bit ARGB integers, 20
 * bytes, in matching order.
 */
using System.Drawing;
using System.IO;

namespace PELRIMEX.Interface
{
	public static class FormColors
	{
		public static Color ForeColor = Color.White;
		public static Color BackColor = Color.FromArgb(48, 48, 48);
		public static Color PanelBackColor = Color.FromArgb(40, 40, 40);
		public static Color PrimaryIconColor = Color.FromArgb(32, 64, 64);
		public static Color SecondaryIconColor = Color.FromArgb(40, 78, 78);

		public static void Reset()
		{
			ForeColor = Color.White;
			BackColor = Color.FromArgb(48, 48, 48);
			PanelBackColor = Color.FromArgb(40, 40, 40);
			PrimaryIconColor = Color.FromArgb(32, 64, 64);
			SecondaryIconColor = Color.FromArgb(40, 78, 78);
		}

		/// <summary>
		/// The field order here must match Write exactly.
		/// </summary>
		public static void Read(BinaryReader br)
		{
			ForeColor = Color.FromArgb(br.ReadInt32());
			BackColor = Color.FromArgb(br.ReadInt32());
			PanelBackColor = Color.FromArgb(br.ReadInt32());
			PrimaryIconColor = Color.FromArgb(br.ReadInt32());
			SecondaryIconColor = Color.FromArgb(br.ReadInt32());
		}

		public static void Write(BinaryWriter bw)
		{
			bw.Write(ForeColor.ToArgb());
			bw.Write(BackColor.ToArgb());
			bw.Write(PanelBackColor.ToArgb());
			bw.Write(PrimaryIconColor.ToArgb());
			bw.Write(SecondaryIconColor.ToArgb());
		}
	}
}
