using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScreenBlur
{
	/// <summary>
	/// Desktop blackout: a black window over the whole virtual screen. A click switches it off,
	/// as the quick menu does, which is refused while the screen is locked.
	/// </summary>
	internal class FormBlack : Form
	{
		public FormBlack()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			TopMost = true;
			BackColor = Color.Black;
			Cursor = Cursors.Default;
			Text = Application.ProductName;
			Bounds = SystemInformation.VirtualScreen;
			MouseClick += (sender, e) => Program.SwitchBlackout();
			VisibleChanged += (sender, e) => { if (Visible) Bounds = SystemInformation.VirtualScreen; };
		}
	}
}
