/*
 * Holds the mutable color theme for the buttons that Btn styles. Btn reads these fields each time
 * it styles a button, so buttons already on screen change only when Btn.UpdateColors runs. Reset
 * restores the initial values, and Read and Write store the eight colors as 32-bit ARGB integers
 * in one fixed order.
 */
using System.Drawing;
using System.IO;

namespace PELRIMEX.Interface
{
	public static class BtnColors
	{
		public static Color ForeColorEnabled = Color.White;
		public static Color ForeColorDisabled = Color.Gray;
		/// <summary>
		/// FromArgb with three components gives full alpha, 255.
		/// </summary>
		public static Color BackColor = Color.FromArgb(32, 64, 64);
		public static Color MouseDownBackColor = Color.FromArgb(32, 64, 64);
		public static Color MouseOverBackColorEnabled = Color.FromArgb(40, 78, 78);
		public static Color MouseOverBackColorDisabled = Color.FromArgb(32, 64, 64);
		public static Color BorderColorEnabled = Color.FromArgb(64, 128, 128);
		public static Color BorderColorDisabled = Color.FromArgb(40, 78, 78);

		public static void Reset()
		{
			ForeColorEnabled = Color.White;
			ForeColorDisabled = Color.Gray;
			BackColor = Color.FromArgb(32, 64, 64);
			MouseDownBackColor = Color.FromArgb(32, 64, 64);
			MouseOverBackColorEnabled = Color.FromArgb(40, 78, 78);
			MouseOverBackColorDisabled = Color.FromArgb(32, 64, 64);
			BorderColorEnabled = Color.FromArgb(64, 128, 128);
			BorderColorDisabled = Color.FromArgb(40, 78, 78);
		}

		/// <summary>
		/// Reads eight Int32 values, 32 bytes, in the same order Write emits them. Reordering
		/// either method makes saved data land in the wrong fields.
		/// </summary>
		public static void Read(BinaryReader br)
		{
			ForeColorEnabled = Color.FromArgb(br.ReadInt32());
			ForeColorDisabled = Color.FromArgb(br.ReadInt32());
			BackColor = Color.FromArgb(br.ReadInt32());
			MouseDownBackColor = Color.FromArgb(br.ReadInt32());
			MouseOverBackColorEnabled = Color.FromArgb(br.ReadInt32());
			MouseOverBackColorDisabled = Color.FromArgb(br.ReadInt32());
			BorderColorEnabled = Color.FromArgb(br.ReadInt32());
			BorderColorDisabled = Color.FromArgb(br.ReadInt32());
		}

		public static void Write(BinaryWriter bw)
		{
			bw.Write(ForeColorEnabled.ToArgb());
			bw.Write(ForeColorDisabled.ToArgb());
			bw.Write(BackColor.ToArgb());
			bw.Write(MouseDownBackColor.ToArgb());
			bw.Write(MouseOverBackColorEnabled.ToArgb());
			bw.Write(MouseOverBackColorDisabled.ToArgb());
			bw.Write(BorderColorEnabled.ToArgb());
			bw.Write(BorderColorDisabled.ToArgb());
		}
	}
}
