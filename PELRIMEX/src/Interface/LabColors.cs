/*
 * Holds the mutable label theme, a normal fore and back pair and an error pair. Reset restores the
 * initial values, and Read and Write exchange the four colors as 32-bit ARGB integers in matching
 * order.
 */
using System.Drawing;
using System.IO;

namespace PELRIMEX.Interface
{
	public static class LabColors
	{
		public static Color ForeColor = Color.White;
		public static Color BackColor = Color.FromArgb(32, 64, 64);

		public static Color ErrorForeColor = Color.White;
		public static Color ErrorBackColor = Color.Maroon;

		public static void Reset()
		{
			ForeColor = Color.White;
			BackColor = Color.FromArgb(32, 64, 64);

			ErrorForeColor = Color.White;
			ErrorBackColor = Color.Maroon;
		}

		/// <summary>
		/// Reads 16 bytes, the normal pair first and then the error pair, as Write stores them.
		/// </summary>
		public static void Read(BinaryReader br)
		{
			ForeColor = Color.FromArgb(br.ReadInt32());
			BackColor = Color.FromArgb(br.ReadInt32());

			ErrorForeColor = Color.FromArgb(br.ReadInt32());
			ErrorBackColor = Color.FromArgb(br.ReadInt32());
		}

		public static void Write(BinaryWriter bw)
		{
			bw.Write(ForeColor.ToArgb());
			bw.Write(BackColor.ToArgb());

			bw.Write(ErrorForeColor.ToArgb());
			bw.Write(ErrorBackColor.ToArgb());
		}
	}
}
