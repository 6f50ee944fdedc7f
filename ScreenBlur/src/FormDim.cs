using System;
using System.Drawing;
using System.Windows.Forms;
using PELRIMEX;
using PELRIMEX.API;

namespace ScreenBlur
{
	/// <summary>
	/// Dims the whole virtual screen when idle, at Set.DimOnIdlePercent; any input closes it.
	/// </summary>
	internal class FormDim : Form
	{
		public FormDim()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			TopMost = true;
			BackColor = Color.Black;
			Text = Application.ProductName;
			Opacity = Program.Set.DimOnIdlePercent / 100.0;
			Bounds = SystemInformation.VirtualScreen;

			// Input anywhere resets the idle time.
			Timers.Enable(Timers.New(this, 0.2, () => { if (Env.IdleTime < 1000) Close(); }));
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}
	}
}
