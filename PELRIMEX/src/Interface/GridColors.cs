/*
 * Holds the mutable grid theme: cell, selection, hover, grid-line and header colors, plus red,
 * green, blue and gray fore and back pairs. Reset restores the field initializers. Read and Write
 * exchange all sixteen colors as 32-bit ARGB integers, 64 bytes, with the base group first and the
 * colored pairs after it.
 */
using System.Drawing;
using System.IO;

namespace PELRIMEX.Interface
{
	public static class GridColors
	{
		public static Color ForeColor = Color.White;
		public static Color BackColor = Color.FromArgb(32, 32, 32);
		public static Color SelectionForeColor = Color.White;
		public static Color SelectionBackColor = Color.Black;
		public static Color HoverBackColor = Color.FromArgb(32, 64, 64);
		public static Color GridColor = Color.FromArgb(32, 64, 64);
		public static Color HeaderForeColor = Color.Gainsboro;
		public static Color HeaderBackColor = Color.FromArgb(64, 64, 64);

		/// <summary>
		/// These colored fore and back pairs are kept separate from the base cell colors above, in
		/// the same grouping that Reset, Read and Write follow.
		/// </summary>
		public static Color RedForeColor = Color.FromArgb(255, 70, 70);
		public static Color RedBackColor = Color.Maroon;
		public static Color GreenForeColor = Color.SpringGreen;
		public static Color GreenBackColor = Color.FromArgb(32, 64, 64);
		public static Color BlueForeColor = Color.DeepSkyBlue;
		public static Color BlueBackColor = Color.DodgerBlue;
		public static Color GrayForeColor = Color.DarkGray;
		public static Color GrayBackColor = Color.DarkGray;

		public static void Reset()
		{
			ForeColor = Color.White;
			BackColor = Color.FromArgb(32, 32, 32);
			SelectionForeColor = Color.White;
			SelectionBackColor = Color.Black;
			HoverBackColor = Color.FromArgb(32, 64, 64);
			GridColor = Color.FromArgb(32, 64, 64);
			HeaderForeColor = Color.Gainsboro;
			HeaderBackColor = Color.FromArgb(64, 64, 64);

			RedForeColor = Color.FromArgb(255, 70, 70);
			RedBackColor = Color.Maroon;
			GreenForeColor = Color.SpringGreen;
			GreenBackColor = Color.FromArgb(32, 64, 64);
			BlueForeColor = Color.DeepSkyBlue;
			BlueBackColor = Color.DodgerBlue;
			GrayForeColor = Color.DarkGray;
			GrayBackColor = Color.DarkGray;
		}

		/// <summary>
		/// Reads sixteen Int32 values in Write's order. A new color has to go at the same position
		/// in Reset, Read and Write, and data written with the old count would then no longer line
		/// up.
		/// </summary>
		public static void Read(BinaryReader br)
		{
			ForeColor = Color.FromArgb(br.ReadInt32());
			BackColor = Color.FromArgb(br.ReadInt32());
			SelectionForeColor = Color.FromArgb(br.ReadInt32());
			SelectionBackColor = Color.FromArgb(br.ReadInt32());
			HoverBackColor = Color.FromArgb(br.ReadInt32());
			GridColor = Color.FromArgb(br.ReadInt32());
			HeaderForeColor = Color.FromArgb(br.ReadInt32());
			HeaderBackColor = Color.FromArgb(br.ReadInt32());

			RedForeColor = Color.FromArgb(br.ReadInt32());
			RedBackColor = Color.FromArgb(br.ReadInt32());
			GreenForeColor = Color.FromArgb(br.ReadInt32());
			GreenBackColor = Color.FromArgb(br.ReadInt32());
			BlueForeColor = Color.FromArgb(br.ReadInt32());
			BlueBackColor = Color.FromArgb(br.ReadInt32());
			GrayForeColor = Color.FromArgb(br.ReadInt32());
			GrayBackColor = Color.FromArgb(br.ReadInt32());
		}

		/// <summary>
		/// ToArgb packs alpha into the top byte, so Color.White, alpha 255 and every channel 255,
		/// is written as -1.
		/// </summary>
		public static void Write(BinaryWriter bw)
		{
			bw.Write(ForeColor.ToArgb());
			bw.Write(BackColor.ToArgb());
			bw.Write(SelectionForeColor.ToArgb());
			bw.Write(SelectionBackColor.ToArgb());
			bw.Write(HoverBackColor.ToArgb());
			bw.Write(GridColor.ToArgb());
			bw.Write(HeaderForeColor.ToArgb());
			bw.Write(HeaderBackColor.ToArgb());

			bw.Write(RedForeColor.ToArgb());
			bw.Write(RedBackColor.ToArgb());
			bw.Write(GreenForeColor.ToArgb());
			bw.Write(GreenBackColor.ToArgb());
			bw.Write(BlueForeColor.ToArgb());
			bw.Write(BlueBackColor.ToArgb());
			bw.Write(GrayForeColor.ToArgb());
			bw.Write(GrayBackColor.ToArgb());
		}
	}
}
