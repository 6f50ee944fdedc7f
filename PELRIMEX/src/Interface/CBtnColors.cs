/*
 * Holds a second mutable button theme that adds checked-state border colors, in enabled and
 * disabled form, to the usual fore, back, hover and border colors. Reset restores the field
 * initializers. Read and Write exchange all ten colors as 32-bit ARGB integers in one fixed order,
 * 40 bytes in all.
 */
using System.Drawing;
using System.IO;

namespace PELRIMEX.Interface
{
	public static class CBtnColors
	{
		public static Color ForeColorEnabled = Color.Honeydew;
		public static Color ForeColorDisabled = Color.Gray;
		public static Color BackColor = Color.FromArgb(32, 32, 32);
		public static Color MouseDownBackColor = Color.FromArgb(32, 32, 32);
		public static Color MouseOverBackColorEnabled = Color.FromArgb(32, 64, 64);
		public static Color MouseOverBackColorDisabled = Color.FromArgb(32, 32, 32);
		public static Color BorderColorEnabled = Color.Black;
		public static Color BorderColorDisabled = Color.FromArgb(32, 32, 32);
		/// <summary>
		/// The two checked-state borders come last in the stream, after the eight colors that share
		/// BtnColors' names and order.
		/// </summary>
		public static Color BorderColorCheckedEnabled = Color.FromArgb(64, 128, 128);
		public static Color BorderColorCheckedDisabled = Color.Gray;

		public static void Reset()
		{
			ForeColorEnabled = Color.Honeydew;
			ForeColorDisabled = Color.Gray;
			BackColor = Color.FromArgb(32, 32, 32);
			MouseDownBackColor = Color.FromArgb(32, 32, 32);
			MouseOverBackColorEnabled = Color.FromArgb(32, 64, 64);
			MouseOverBackColorDisabled = Color.FromArgb(32, 32, 32);
			BorderColorEnabled = Color.Black;
			BorderColorDisabled = Color.FromArgb(32, 32, 32);
			BorderColorCheckedEnabled = Color.FromArgb(64, 128, 128);
			BorderColorCheckedDisabled = Color.Gray;
		}

		/// <summary>
		/// Must read exactly what Write produced, in the same order. Ten values are expected, so
		/// data holding BtnColors' eight would not line up.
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
			BorderColorCheckedEnabled = Color.FromArgb(br.ReadInt32());
			BorderColorCheckedDisabled = Color.FromArgb(br.ReadInt32());
		}

		/// <summary>
		/// Named colors such as Honeydew are written as plain ARGB values, so after Read they come
		/// back as equal-valued unnamed colors.
		/// </summary>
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
			bw.Write(BorderColorCheckedEnabled.ToArgb());
			bw.Write(BorderColorCheckedDisabled.ToArgb());
		}
	}
}
