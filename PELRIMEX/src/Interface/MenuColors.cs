/*
 * Supplies menu and tool-strip colors by overriding ProfessionalColorTable, which a
 * ToolStripProfessionalRenderer queries while painting. The six theme colors are static, so every
 * instance of this table sees the current values. A repaint picks up changes made through Reset or
 * Read without a new table. Read and Write exchange the six colors as 32-bit ARGB integers, 24
 * bytes, in matching order. The overrides map the renderer's many color slots onto these six, some
 * of them through other overrides.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PELRIMEX.Interface
{
	public sealed class MenuColors : ProfessionalColorTable
	{
		public static Color ForeColor = Color.Honeydew;
		public static Color MenuBackColor = Color.FromArgb(32, 32, 32);
		public static Color ImageMarginGradientColor = Color.FromArgb(48, 48, 48);
		public static Color MenuBorderColor = Color.FromArgb(40, 78, 78);
		public static Color SelectedItemBackColor = Color.FromArgb(32, 64, 64);
		public static Color SelectedItemBorderColor = Color.FromArgb(64, 128, 128);

		public static void Reset()
		{
			ForeColor = Color.Honeydew;
			MenuBackColor = Color.FromArgb(32, 32, 32);
			ImageMarginGradientColor = Color.FromArgb(48, 48, 48);
			MenuBorderColor = Color.FromArgb(40, 78, 78);
			SelectedItemBackColor = Color.FromArgb(32, 64, 64);
			SelectedItemBorderColor = Color.FromArgb(64, 128, 128);
		}

		/// <summary>
		/// Reads six Int32 values in Write's order.
		/// </summary>
		public static void Read(BinaryReader br)
		{
			ForeColor = Color.FromArgb(br.ReadInt32());
			MenuBackColor = Color.FromArgb(br.ReadInt32());
			ImageMarginGradientColor = Color.FromArgb(br.ReadInt32());
			MenuBorderColor = Color.FromArgb(br.ReadInt32());
			SelectedItemBackColor = Color.FromArgb(br.ReadInt32());
			SelectedItemBorderColor = Color.FromArgb(br.ReadInt32());
		}

		public static void Write(BinaryWriter bw)
		{
			bw.Write(ForeColor.ToArgb());
			bw.Write(MenuBackColor.ToArgb());
			bw.Write(ImageMarginGradientColor.ToArgb());
			bw.Write(MenuBorderColor.ToArgb());
			bw.Write(SelectedItemBackColor.ToArgb());
			bw.Write(SelectedItemBorderColor.ToArgb());
		}
		
		// ------------------------------------
		// OVERRIDE
		// ------------------------------------

		public override Color ButtonSelectedHighlight { get { return ButtonSelectedGradientMiddle;	} }
		/// <summary>
		/// Border slots chain through other overrides. ButtonSelectedHighlightBorder,
		/// ButtonCheckedHighlightBorder and ButtonPressedBorder all lead via ButtonSelectedBorder
		/// to MenuBorder and end at MenuBorderColor.
		/// </summary>
		public override Color ButtonSelectedHighlightBorder { get { return ButtonSelectedBorder; } }
		/// <summary>
		/// Like ButtonSelectedHighlight above, the pressed and checked highlights return
		/// gradient-middle colors that this class does not override, so they come from the base
		/// table.
		/// </summary>
		public override Color ButtonPressedHighlight { get { return ButtonPressedGradientMiddle; } }
		public override Color ButtonPressedHighlightBorder { get { return ButtonPressedBorder; } }
		public override Color ButtonCheckedHighlight { get { return ButtonCheckedGradientMiddle; } }
		public override Color ButtonCheckedHighlightBorder { get { return ButtonSelectedBorder; } }
		public override Color ButtonPressedBorder { get { return ButtonSelectedBorder; } }
		public override Color ButtonSelectedBorder { get { return MenuBorder; } }
		/// <summary>
		/// Both separator tones are the same color, so separators draw in a single tone.
		/// </summary>
		public override Color SeparatorDark { get { return MenuBorderColor; } }
		public override Color SeparatorLight { get { return MenuBorderColor; } }
		/// <summary>
		/// Begin and end match for a selected button, so its gradient is a solid MenuBackColor
		/// fill. The pressed gradient below runs from MenuBackColor to SelectedItemBackColor.
		/// </summary>
		public override Color ButtonSelectedGradientBegin { get { return MenuBackColor; } }
		public override Color ButtonSelectedGradientEnd { get { return MenuBackColor; } }
		public override Color ButtonPressedGradientBegin { get { return MenuBackColor; } }
		public override Color ButtonPressedGradientEnd { get { return SelectedItemBackColor; } }
		/// <summary>
		/// The image margin stays MenuBackColor through its middle and reaches
		/// ImageMarginGradientColor only at its end.
		/// </summary>
		public override Color ImageMarginGradientBegin { get { return MenuBackColor; } }
		public override Color ImageMarginGradientMiddle { get { return MenuBackColor; } }
		public override Color ImageMarginGradientEnd { get { return ImageMarginGradientColor; } }
		public override Color MenuItemSelected { get { return SelectedItemBackColor; } }
		public override Color MenuItemBorder { get { return SelectedItemBorderColor; } }
		public override Color MenuBorder { get { return MenuBorderColor; } }
		/// <summary>
		/// A pressed menu item runs the reverse way, from SelectedItemBackColor back to
		/// MenuBackColor.
		/// </summary>
		public override Color MenuItemPressedGradientBegin { get { return SelectedItemBackColor; } }
		public override Color MenuItemPressedGradientEnd { get { return MenuBackColor; } }
		public override Color ToolStripBorder { get { return SelectedItemBackColor; } }
		public override Color ToolStripDropDownBackground { get { return MenuBackColor; } }
		/// <summary>
		/// All three check-background states use SelectedItemBorderColor, so a checked item looks
		/// the same whether it is plain, pressed or selected.
		/// </summary>
		public override Color CheckBackground { get { return SelectedItemBorderColor; } }
		public override Color CheckPressedBackground { get { return SelectedItemBorderColor; } }
		public override Color CheckSelectedBackground { get { return SelectedItemBorderColor; } }
	}
}
