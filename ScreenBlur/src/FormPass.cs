/*
 * Asks for a password in a modal dialog that shows the given reason above a text box. The text box
 * has three display modes: masked with the system character, hidden with spaces, or shown plainly.
 * Enter and OK both go through Done, which rejects empty text or text longer than
 * Program.MaxPassLen with a message. Otherwise Done sets DialogResult to OK and closes the dialog.
 * The Cancel button closes it through its DialogResult. tboxPass is public, so its text can still
 * be read after the dialog closes.
 */
using PELRIMEX;
using PELRIMEX.Translate;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Interface = PELRIMEX.Interface;

namespace ScreenBlur
{
	public class FormPass : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label labPass;
		public System.Windows.Forms.TextBox tboxPass;
		private System.Windows.Forms.TableLayoutPanel tablePass;
		private System.Windows.Forms.Button btnMask;
		private System.Windows.Forms.Button btnShow;
		public System.Windows.Forms.Button btnHide;
		private System.Windows.Forms.Label labReason;

		/// <summary>
		/// HideCaret is the Win32 call that hides the caret of the given window handle.
		/// </summary>
		[DllImport("user32", EntryPoint = "HideCaret")]
		private static extern bool HideCaret(IntPtr hWnd);

		public FormPass(string reason)
		{
			// InitializeComponent is passed in as a delegate rather than called here, so the
			// controls exist only after this line. Every statement below depends on that order.
			Interface.Forms.Set(this, InitializeComponent, null, Interface.SaveBounds.Size, false);
			// Mono scales the auto-sized table a second time when saved bounds are restored; on
			// Windows it already has its preferred size.
			tablePass.Size = tablePass.PreferredSize;
			// When another form of the application is active, the dialog centres on it and stays
			// off the taskbar.
			if (ActiveForm != null)
			{
				StartPosition = FormStartPosition.CenterParent;
				// The chained assignment turns off both ShowInTaskbar and MinimizeBox.
				ShowInTaskbar = (MinimizeBox = false);
			}
			labReason.Text = reason;
			Trans.Set(new Control[] { labPass, btnMask, btnHide, btnShow, btnCancel, btnOK });
			labReason.BackColor = Interface.LabColors.BackColor;
			tboxPass.ForeColor = Interface.GridColors.ForeColor;
			tboxPass.BackColor = Interface.GridColors.BackColor;
			Interface.Btn.Enable(new Button[] { btnCancel, btnOK });
			// Mask starts out selected, matching UseSystemPasswordChar being true in the designer.
			Interface.CBtn.Set(btnMask, true, true);
			Interface.CBtn.Set(btnHide, false, true);
			Interface.CBtn.Set(btnShow, false, true);
		}

		private void FormPass_Shown(object sender, EventArgs e)
		{
			// Bringing the dialog to the front and activating it lets typing go straight into the
			// text box.
			BringToFront();
			Activate();
			tboxPass.Focus();
			Interface.UI.SetMoveFormRecursive(this, new Control[0]);
		}

		/// <summary>
		/// Exactly one of the three mode buttons is set as selected.
		/// </summary>
		private void btnMask_Click(object sender, EventArgs e)
		{
			// When UseSystemPasswordChar is true it wins over PasswordChar, so clearing
			// PasswordChar keeps the hidden-mode check in the key handler false.
			tboxPass.UseSystemPasswordChar = true;
			tboxPass.PasswordChar = '\0';
			tboxPass.Focus();
			Interface.CBtn.Set(btnMask, true, true);
			Interface.CBtn.Set(btnHide, false, true);
			Interface.CBtn.Set(btnShow, false, true);
		}

		private void btnHide_Click(object sender, EventArgs e)
		{
			tboxPass.UseSystemPasswordChar = false;
			// With the system character off, every typed character is drawn as a space, so the
			// text stays hidden.
			tboxPass.PasswordChar = ' ';
			tboxPass.Focus();
			Interface.CBtn.Set(btnMask, false, true);
			Interface.CBtn.Set(btnHide, true, true);
			Interface.CBtn.Set(btnShow, false, true);
		}

		private void btnShow_Click(object sender, EventArgs e)
		{
			// With both masking properties off, the text is drawn as typed.
			tboxPass.UseSystemPasswordChar = false;
			tboxPass.PasswordChar = '\0';
			tboxPass.Focus();
			Interface.CBtn.Set(btnMask, false, true);
			Interface.CBtn.Set(btnHide, false, true);
			Interface.CBtn.Set(btnShow, true, true);
		}

		private void tboxPass_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				// Marked handled so the text box does not process Enter itself.
				e.Handled = true;
				Done();
			}
			else if (tboxPass.PasswordChar == ' ')
			{
				// In hidden mode the caret is hidden again on each keystroke, so its movement does
				// not show how many characters were typed.
				HideCaret(tboxPass.Handle);
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			Done();
		}

		/// <summary>
		/// Shared by Enter and OK. Cancel never reaches here; its button's DialogResult closes the
		/// dialog without checks.
		/// </summary>
		private void Done()
		{
			// The length includes spaces, because the text is not trimmed.
			int length = tboxPass.Text.Length;
			if (length > 0)
			{
				// A length equal to Program.MaxPassLen is accepted.
				if (length > Program.MaxPassLen)
				{
					Interface.UI.Say(Trans.Get("The password is too long." + Str.NL + "Maximum number of characters is:") + Str.SP + Program.MaxPassLen, false, Err.Dialog, true);
					tboxPass.Focus();
				}
				else
				{
					// Setting DialogResult before Close makes ShowDialog return OK.
					DialogResult = DialogResult.OK;
					Close();
				}
			}
			else
			{
				Interface.UI.Say(Trans.Get("Type the password"), false, Err.Dialog, true);
				tboxPass.Focus();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Four rows of 25% each. The reason label spans all five columns, labPass spans two, and
		/// the mode buttons sit in columns 2 to 4. Cancel is in column 0 and OK spans the other
		/// four.
		/// </summary>
		private void InitializeComponent()
		{
			this.labReason = new System.Windows.Forms.Label();
			this.tboxPass = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.labPass = new System.Windows.Forms.Label();
			this.tablePass = new System.Windows.Forms.TableLayoutPanel();
			this.btnMask = new System.Windows.Forms.Button();
			this.btnHide = new System.Windows.Forms.Button();
			this.btnShow = new System.Windows.Forms.Button();
			this.tablePass.SuspendLayout();
			base.SuspendLayout();
			this.labReason.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.labReason.AutoSize = true;
			this.labReason.BackColor = System.Drawing.Color.FromArgb(32, 64, 64);
			this.tablePass.SetColumnSpan(this.labReason, 5);
			this.labReason.Location = new System.Drawing.Point(0, 0);
			this.labReason.Margin = new System.Windows.Forms.Padding(0);
			this.labReason.Name = "labReason";
			this.labReason.Padding = new System.Windows.Forms.Padding(18, 16, 18, 16);
			this.labReason.Size = new System.Drawing.Size(523, 52);
			this.labReason.TabIndex = 0;
			this.labReason.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tboxPass.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tboxPass.BackColor = System.Drawing.Color.FromArgb(128, 192, 192);
			this.tboxPass.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tablePass.SetColumnSpan(this.tboxPass, 5);
			this.tboxPass.Location = new System.Drawing.Point(18, 111);
			this.tboxPass.Margin = new System.Windows.Forms.Padding(18, 0, 18, 16);
			this.tboxPass.Name = "tboxPass";
			this.tboxPass.PasswordChar = ' ';
			this.tboxPass.Size = new System.Drawing.Size(487, 22);
			this.tboxPass.TabIndex = 4;
			this.tboxPass.UseSystemPasswordChar = true;
			this.tboxPass.KeyPress += new System.Windows.Forms.KeyPressEventHandler(tboxPass_KeyPress);
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btnCancel.AutoSize = true;
			this.btnCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnCancel.BackColor = System.Drawing.Color.FromArgb(32, 64, 64);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(64, 128, 128);
			this.btnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(32, 64, 64);
			this.btnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(40, 78, 78);
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.Location = new System.Drawing.Point(18, 156);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(18, 0, 18, 16);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Padding = new System.Windows.Forms.Padding(9, 4, 9, 4);
			this.btnCancel.Size = new System.Drawing.Size(79, 36);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = false;
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.AutoSize = true;
			this.btnOK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnOK.BackColor = System.Drawing.Color.FromArgb(32, 64, 64);
			this.tablePass.SetColumnSpan(this.btnOK, 4);
			this.btnOK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(64, 128, 128);
			this.btnOK.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(32, 64, 64);
			this.btnOK.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(40, 78, 78);
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOK.Location = new System.Drawing.Point(143, 156);
			this.btnOK.Margin = new System.Windows.Forms.Padding(18, 0, 18, 16);
			this.btnOK.Name = "btnOK";
			this.btnOK.Padding = new System.Windows.Forms.Padding(44, 4, 44, 4);
			this.btnOK.Size = new System.Drawing.Size(362, 36);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = false;
			this.btnOK.Click += new System.EventHandler(btnOK_Click);
			this.labPass.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labPass.AutoSize = true;
			this.tablePass.SetColumnSpan(this.labPass, 2);
			this.labPass.Location = new System.Drawing.Point(0, 54);
			this.labPass.Margin = new System.Windows.Forms.Padding(0);
			this.labPass.Name = "labPass";
			this.labPass.Padding = new System.Windows.Forms.Padding(18, 16, 18, 16);
			this.labPass.Size = new System.Drawing.Size(136, 48);
			this.labPass.TabIndex = 5;
			this.labPass.Text = "Enter password";
			this.tablePass.AutoSize = true;
			this.tablePass.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tablePass.ColumnCount = 5;
			this.tablePass.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.tablePass.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.tablePass.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tablePass.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tablePass.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tablePass.Controls.Add(this.btnMask, 2, 1);
			this.tablePass.Controls.Add(this.btnOK, 1, 3);
			this.tablePass.Controls.Add(this.labPass, 0, 1);
			this.tablePass.Controls.Add(this.labReason, 0, 0);
			this.tablePass.Controls.Add(this.btnCancel, 0, 3);
			this.tablePass.Controls.Add(this.tboxPass, 0, 2);
			this.tablePass.Controls.Add(this.btnHide, 3, 1);
			this.tablePass.Controls.Add(this.btnShow, 4, 1);
			this.tablePass.Location = new System.Drawing.Point(0, 0);
			this.tablePass.Margin = new System.Windows.Forms.Padding(0);
			this.tablePass.Name = "tablePass";
			this.tablePass.RowCount = 4;
			this.tablePass.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25f));
			this.tablePass.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25f));
			this.tablePass.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25f));
			this.tablePass.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25f));
			this.tablePass.Size = new System.Drawing.Size(523, 208);
			this.tablePass.TabIndex = 7;
			this.btnMask.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnMask.AutoSize = true;
			this.btnMask.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnMask.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnMask.Location = new System.Drawing.Point(339, 64);
			this.btnMask.Margin = new System.Windows.Forms.Padding(89, 2, 4, 2);
			this.btnMask.Name = "btnMask";
			this.btnMask.Size = new System.Drawing.Size(52, 28);
			this.btnMask.TabIndex = 8;
			this.btnMask.Text = "Mask";
			this.btnMask.UseVisualStyleBackColor = false;
			this.btnMask.Click += new System.EventHandler(btnMask_Click);
			this.btnHide.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnHide.AutoSize = true;
			this.btnHide.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnHide.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnHide.Location = new System.Drawing.Point(398, 64);
			this.btnHide.Margin = new System.Windows.Forms.Padding(3, 2, 4, 2);
			this.btnHide.Name = "btnHide";
			this.btnHide.Size = new System.Drawing.Size(48, 28);
			this.btnHide.TabIndex = 8;
			this.btnHide.Text = "Hide";
			this.btnHide.UseVisualStyleBackColor = false;
			this.btnHide.Click += new System.EventHandler(btnHide_Click);
			this.btnShow.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnShow.AutoSize = true;
			this.btnShow.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnShow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnShow.Location = new System.Drawing.Point(453, 64);
			this.btnShow.Margin = new System.Windows.Forms.Padding(3, 2, 18, 2);
			this.btnShow.Name = "btnShow";
			this.btnShow.Size = new System.Drawing.Size(52, 28);
			this.btnShow.TabIndex = 8;
			this.btnShow.Text = "Show";
			this.btnShow.UseVisualStyleBackColor = false;
			this.btnShow.Click += new System.EventHandler(btnShow_Click);
			base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.AutoSize = true;
			base.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.Color.FromArgb(48, 48, 48);
			base.ClientSize = new System.Drawing.Size(532, 211);
			base.Controls.Add(this.tablePass);
			this.DoubleBuffered = true;
			this.ForeColor = System.Drawing.Color.White;
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			base.Margin = new System.Windows.Forms.Padding(4);
			base.MaximizeBox = false;
			base.Name = "FormPass";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			base.Shown += new System.EventHandler(FormPass_Shown);
			this.tablePass.ResumeLayout(false);
			this.tablePass.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
