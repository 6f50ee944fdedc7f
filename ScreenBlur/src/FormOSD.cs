/*
 * Shows a borderless, topmost black band across the middle of the primary screen that changes the
 * program's lock-when-idle setting each time it is shown or switched. The constructor makes the
 * first change. Each later SwitchLockOnIdle call moves one more step and restarts TimerOSD. The
 * Shown handler starts the fade-in and TimerOSD together. When TimerOSD fires, a disabled setting
 * gets a re-enable time stored in Program, and TimerFadeOut then dims and closes the band. After
 * that, SwitchLockOnIdle ignores further calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELRIMEX;
using PELRIMEX.Interface;
using ScreenBlur.Properties;
using Interface = PELRIMEX.Interface;
using Translate = PELRIMEX.Translate;

namespace ScreenBlur
{
	/// <summary>
	/// Banner that steps lock-when-idle one state per showing, then fades out when its countdown
	/// ends.
	/// </summary>
	public class FormOSD : Form
	{
		#region Constructor

		public FormOSD(double seconds)
		{
			InitializeComponent();
			Font = Sett.Font;
			// The banner text is the settings font enlarged by 10 points and made bold.
			tableOSD.Font = Interface.UI.TryGetFont(Font.FontFamily.Name, Font.SizeInPoints + 10, FontStyle.Bold);
			// If the feature is still off when the countdown ends, re-enabling is scheduled
			// EnableAfter minutes ahead, e.g. 20 gives now + 20 min.
			TimerOSD = Timers.New(this, seconds, () =>
																					{
																						// The flag is read when the countdown ends, not when
																						// the banner is built, so the last state the user
																						// stepped to is the one that is kept.
																						if ( !Program.LockOnIdleEnabled )
																						{
																							Program.LockOnIdleEnableWhen = Time.Now.AddMinutes(EnableAfter);
																							Program.Log.LockOnIdle(false);
																						}

																						// Fade-out starts in both cases, and its Enabled
																						// state is what SwitchLockOnIdle checks to ignore
																						// late calls.
																						Timers.Enable(TimerFadeOut);
																					});
			// From the designer's 0.3, four ticks of 0.15 reach about 0.9 in roughly 0.3 s.
			TimerFadeIn = Timers.New(this, 0.075, () =>
																						{
																							if ( (Opacity += 0.15) >= 0.9 )
																								Timers.Disable(TimerFadeIn);
																						}, false);
			// From 0.9, four ticks of 0.25 take it to 0.1 or below, then the form closes.
			TimerFadeOut = Timers.New(this, 0.075, () =>
																						 {
																							 if ( (Opacity -= 0.25) <= 0.1 )
																							 {
																								 Timers.Disable(TimerFadeOut);
																								 Close();
																							 }
																						 }, false);

			// Full-width band 100 px tall, centred vertically on the primary screen; on a 1080 px
			// screen its top is at 490.
			this.Bounds = new Rectangle(Screen.PrimaryScreen.Bounds.X
																 ,Screen.PrimaryScreen.Bounds.Y + (Screen.PrimaryScreen.Bounds.Height / 2) - 50
																 ,Screen.PrimaryScreen.Bounds.Width
																 ,100);

			// Already enabled: this showing switches it off for 10 minutes; otherwise it switches
			// it on.
			if ( Program.LockOnIdleEnabled )
				SwitchLockOnIdle();
			else
			{
				// The assignment inside the call sets the flag to true and also logs true.
				// EnableAfter stays 0, so none of the minute labels turns red.
				Program.Log.LockOnIdle(Program.LockOnIdleEnabled = true);
				SetColors();
			}

			labOSD.ForeColor = Color.WhiteSmoke;
			Translate.Trans.Set(labOSD, labEnabled, labDisabled);
		}

		#endregion Constructor

		#region SetTextColors

		private void SetColors()
		{
			var red = Color.OrangeRed;
			var white = Color.WhiteSmoke;

			// At most one minute label is red. While the setting is enabled EnableAfter is 0, so
			// Enabled is lime and all the minute labels stay white.
			labEnabled.ForeColor = Program.LockOnIdleEnabled ? Color.Lime : white;
			labDisabled.ForeColor = Program.LockOnIdleEnabled ? white : red;
			lab10.ForeColor = EnableAfter == 10 ? red : white;
			lab20.ForeColor = EnableAfter == 20 ? red : white;
			lab30.ForeColor = EnableAfter == 30 ? red : white;
		}

		#endregion SetTextColors

		#region SwitchLockOnIdle

		/// <summary>
		/// Cycles Enabled -&gt; 10 -&gt; 20 -&gt; 30 -&gt; Enabled and restarts the countdown;
		/// ignored once fading out has begun.
		/// </summary>
		public void SwitchLockOnIdle()
		{
			if ( TimerFadeOut.Enabled )
				return;

			Timers.Reset(TimerOSD);

			// The decision uses EnableAfter alone. Traced from 0: 0 gives off and 10, 10 gives off
			// and 20, 20 gives off and 30, and 30 gives on and 0.
			if ( EnableAfter >= 30)
				Program.LockOnIdleEnabled = true;
			else
				Program.LockOnIdleEnabled = false;

			if ( Program.LockOnIdleEnabled )
				EnableAfter = 0;
			else
				EnableAfter += 10;

			SetColors();
		}

		#endregion SwitchLockOnIdle

		#region Overrides

		/// <summary>
		/// So the form will not get focused
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get{ return true; }
		}

		protected override CreateParams CreateParams
		{
			[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
			get
			{
				var cp = base.CreateParams;
				// The no-activate style keeps clicks on the band from taking focus, alongside
				// ShowWithoutActivation. The composited style paints the window and its children
				// double-buffered.
				cp.ExStyle |= 0x08000000 | 0x02000000; // WS_EX_NOACTIVATE | WS_EX_COMPOSITED
				return cp;
			}
		}

		#endregion Overrides

		#region Fields

		/// <summary>
		/// Minutes until re-enabling: 0 while enabled, otherwise 10, 20 or 30.
		/// </summary>
		private int EnableAfter;
		private readonly Timer TimerOSD;
		private readonly Timer TimerFadeIn;
		private readonly Timer TimerFadeOut;
		private System.ComponentModel.IContainer components;
		private TableLayoutPanel tableOSD;
		private Label lab10;
		private Label lab20;
		private Label labEnabled;
		private Label lab30;
		private Label labDisabled;
		private Label labOSD;

		#endregion Fields

		#region Methods

		private void FormOSD_Shown(object sender, EventArgs e)
		{
			// Both timers start together, so the countdown already runs during the fade-in.
			Timers.Enable(TimerFadeIn, TimerOSD);
		}

		protected override void Dispose(bool disposing)
		{
			if ( disposing && components != null )
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// The outer columns and rows share the free space at 50% each, which centres the label
		/// row. The starting opacity of 0.3 is where TimerFadeIn begins.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableOSD = new System.Windows.Forms.TableLayoutPanel();
			this.lab10 = new System.Windows.Forms.Label();
			this.lab20 = new System.Windows.Forms.Label();
			this.labEnabled = new System.Windows.Forms.Label();
			this.lab30 = new System.Windows.Forms.Label();
			this.labDisabled = new System.Windows.Forms.Label();
			this.labOSD = new System.Windows.Forms.Label();
			this.tableOSD.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableOSD
			// 
			this.tableOSD.ColumnCount = 7;
			this.tableOSD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableOSD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableOSD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableOSD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableOSD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableOSD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableOSD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableOSD.Controls.Add(this.lab10, 2, 1);
			this.tableOSD.Controls.Add(this.lab20, 3, 1);
			this.tableOSD.Controls.Add(this.labEnabled, 1, 1);
			this.tableOSD.Controls.Add(this.lab30, 4, 1);
			this.tableOSD.Controls.Add(this.labDisabled, 5, 1);
			this.tableOSD.Controls.Add(this.labOSD, 0, 1);
			this.tableOSD.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableOSD.ForeColor = System.Drawing.Color.White;
			this.tableOSD.Location = new System.Drawing.Point(0, 0);
			this.tableOSD.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.tableOSD.Name = "tableOSD";
			this.tableOSD.RowCount = 3;
			this.tableOSD.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 49.99999F));
			this.tableOSD.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableOSD.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50.00001F));
			this.tableOSD.Size = new System.Drawing.Size(700, 300);
			this.tableOSD.TabIndex = 0;
			// 
			// lab10
			// 
			this.lab10.AutoSize = true;
			this.lab10.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lab10.Location = new System.Drawing.Point(278, 139);
			this.lab10.Margin = new System.Windows.Forms.Padding(15);
			this.lab10.Name = "lab10";
			this.lab10.Size = new System.Drawing.Size(27, 20);
			this.lab10.TabIndex = 0;
			this.lab10.Text = "10";
			// 
			// lab20
			// 
			this.lab20.AutoSize = true;
			this.lab20.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lab20.Location = new System.Drawing.Point(335, 139);
			this.lab20.Margin = new System.Windows.Forms.Padding(15);
			this.lab20.Name = "lab20";
			this.lab20.Size = new System.Drawing.Size(27, 20);
			this.lab20.TabIndex = 2;
			this.lab20.Text = "20";
			// 
			// labEnabled
			// 
			this.labEnabled.AutoSize = true;
			this.labEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labEnabled.Location = new System.Drawing.Point(180, 139);
			this.labEnabled.Margin = new System.Windows.Forms.Padding(15);
			this.labEnabled.Name = "labEnabled";
			this.labEnabled.Size = new System.Drawing.Size(68, 20);
			this.labEnabled.TabIndex = 3;
			this.labEnabled.Text = "Enabled";
			// 
			// lab30
			// 
			this.lab30.AutoSize = true;
			this.lab30.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lab30.Location = new System.Drawing.Point(392, 139);
			this.lab30.Margin = new System.Windows.Forms.Padding(15);
			this.lab30.Name = "lab30";
			this.lab30.Size = new System.Drawing.Size(27, 20);
			this.lab30.TabIndex = 4;
			this.lab30.Text = "30";
			// 
			// labDisabled
			// 
			this.labDisabled.AutoSize = true;
			this.labDisabled.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labDisabled.Location = new System.Drawing.Point(449, 139);
			this.labDisabled.Margin = new System.Windows.Forms.Padding(15);
			this.labDisabled.Name = "labDisabled";
			this.labDisabled.Size = new System.Drawing.Size(71, 20);
			this.labDisabled.TabIndex = 5;
			this.labDisabled.Text = "Disabled";
			// 
			// labOSD
			// 
			this.labOSD.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labOSD.AutoSize = true;
			this.labOSD.Location = new System.Drawing.Point(3, 139);
			this.labOSD.Name = "labOSD";
			this.labOSD.Size = new System.Drawing.Size(113, 20);
			this.labOSD.TabIndex = 6;
			this.labOSD.Text = "Lock when idle";
			// 
			// FormOSD
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(700, 300);
			this.Controls.Add(this.tableOSD);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "FormOSD";
			this.Opacity = 0.3D;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.Shown += new System.EventHandler(this.FormOSD_Shown);
			this.tableOSD.ResumeLayout(false);
			this.tableOSD.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion Methods
	}
}
