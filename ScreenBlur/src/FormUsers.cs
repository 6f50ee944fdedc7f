/*
 * Shows two editable lists, users and guests, in rich text boxes stacked in one panel. Both boxes
 * are loaded from Program.Set.Users at construction, and both are passed to its Update method when
 * Apply is clicked. The Users and Guests buttons choose the front box through SwitchBtn. On Shown,
 * a licensed run opens on the Users list and lets the form be dragged by its table and panel;
 * otherwise the form closes.
 */
using System;
using System.Windows.Forms;
using ScreenBlur.Properties;
using PELRIMEX;
using PELRIMEX.Interface;
using Translate = PELRIMEX.Translate;

namespace ScreenBlur
{
	public class FormUsers : Form
	{
		#region Constructor

		public FormUsers()
		{
			Forms.Set(	this, InitializeComponent, Translate.Trans.Get("User passwords") ,SaveBounds.Size, false);
			Btn.SetMouseDownBackColor(GridColors.BackColor, btnUsers, btnGuests);
			Btn.Add(new[]{ btnApply }, new MethodInvoker[]
			{
				( () =>
				{
					// Apply stays disabled until Update returns, so it cannot be pressed again
					// mid-save.
					Btn.Disable(btnApply);
					// The boxes are read-only while Update reads them, so the text cannot change
					// mid-save.
					rtboxUsers.ReadOnly = rtboxGuests.ReadOnly = true;
					Program.Set.Users.Update(rtboxUsers, rtboxGuests);
					rtboxUsers.ReadOnly = rtboxGuests.ReadOnly = false;
					Btn.Enable(btnApply);
					// Moves focus off the boxes once applied.
					tableUsers.Focus();
				})
			});
			CBtn.Set(btnHelp, false, true);

			RTBox.Set(rtboxUsers, rtboxGuests);

			MenuX.SetCPP(this, rtboxUsers, rtboxGuests);

			Translate.Trans.Set(btnUsers, btnGuests, btnApply);

			rtboxUsers.Text  = Program.Set.Users.GetUsersText();
			rtboxGuests.Text = Program.Set.Users.GetGuestsText();
		}

		#endregion Constructor

		#region Events

		private void FormUsers_Shown(object sender, EventArgs e)
		{
			// Without a licence the form closes at once and the About window opens after 0.1 s.
			if ( Sett.Licensed )
			{
				// PerformClick runs btnUsers_Click, so the form opens with the Users box in front,
				// focused and highlighted.
				btnUsers.PerformClick();
				UI.SetMoveForm(this, new Control[] { tableUsers, panUsers});
			}
			else
			{
				tableUsers.Focus();
				UI.Say(Translate.Trans.Get("Additional users and passwords are only available with a paid license."), false);
				Close();
				UI.ShowAboutDelayed(0.1);
			}
		}

		private void FormUsers_Resize(object sender, EventArgs e)
		{
			Refresh(); //Necessary for visually smooth move/resize
		}

		/// <summary>
		/// Both boxes fill the same panel, so bringing one to the front chooses the visible list;
		/// the chosen button takes the grid colour.
		/// </summary>
		private void SwitchBtn(Button b, RichTextBox rb)
		{
			// Both buttons are reset first so that only the chosen one keeps the grid colour.
			btnUsers.BackColor = btnGuests.BackColor = BackColor;
			b.BackColor = GridColors.BackColor;
			rb.BringToFront();
			rb.Focus();
		}

		private void btnUsers_Click(object sender, EventArgs e) 
		{
			SwitchBtn(btnUsers, rtboxUsers);
		}

		private void btnGuests_Click(object sender, EventArgs e)
		{
			SwitchBtn(btnGuests, rtboxGuests);
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			tableUsers.Focus();
			UI.Say(Translate.Trans.Get(Resources.Users), false, Err.Dialog, true);
		}

		#endregion Events

		#region Methods

		private System.ComponentModel.IContainer components;
		private Button btnApply;
		private TableLayoutPanel tableUsers;
		private Button btnUsers;
		private Button btnGuests;
		private Panel panUsers;
		private Button btnHelp;
		private RichTextBox rtboxGuests;
		private RichTextBox rtboxUsers;


		protected override void Dispose(bool disposing)
		{
			if ( disposing && components != null )
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Row 0 holds the buttons and row 1 holds the panel, which spans all five columns; column
		/// 2 takes all spare width, pushing Apply and Help to the right edge.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnApply = new System.Windows.Forms.Button();
			this.tableUsers = new System.Windows.Forms.TableLayoutPanel();
			this.panUsers = new System.Windows.Forms.Panel();
			this.rtboxUsers = new System.Windows.Forms.RichTextBox();
			this.rtboxGuests = new System.Windows.Forms.RichTextBox();
			this.btnUsers = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnGuests = new System.Windows.Forms.Button();
			this.tableUsers.SuspendLayout();
			this.panUsers.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.AutoSize = true;
			this.btnApply.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnApply.Location = new System.Drawing.Point(694, 10);
			this.btnApply.Margin = new System.Windows.Forms.Padding(10);
			this.btnApply.Name = "btnApply";
			this.btnApply.Padding = new System.Windows.Forms.Padding(30, 5, 30, 5);
			this.btnApply.Size = new System.Drawing.Size(120, 42);
			this.btnApply.TabIndex = 0;
			this.btnApply.Text = "Apply";
			this.btnApply.UseVisualStyleBackColor = true;
			// 
			// tableUsers
			// 
			this.tableUsers.ColumnCount = 5;
			this.tableUsers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableUsers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableUsers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableUsers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableUsers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableUsers.Controls.Add(this.panUsers, 0, 1);
			this.tableUsers.Controls.Add(this.btnUsers, 0, 0);
			this.tableUsers.Controls.Add(this.btnHelp, 4, 0);
			this.tableUsers.Controls.Add(this.btnApply, 3, 0);
			this.tableUsers.Controls.Add(this.btnGuests, 1, 0);
			this.tableUsers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableUsers.Location = new System.Drawing.Point(4, 5);
			this.tableUsers.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tableUsers.Name = "tableUsers";
			this.tableUsers.RowCount = 2;
			this.tableUsers.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableUsers.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableUsers.Size = new System.Drawing.Size(870, 579);
			this.tableUsers.TabIndex = 11;
			// 
			// panUsers
			// 
			this.panUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panUsers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.tableUsers.SetColumnSpan(this.panUsers, 5);
			this.panUsers.Controls.Add(this.rtboxUsers);
			this.panUsers.Controls.Add(this.rtboxGuests);
			this.panUsers.Location = new System.Drawing.Point(3, 62);
			this.panUsers.Margin = new System.Windows.Forms.Padding(3, 0, 3, 2);
			this.panUsers.Name = "panUsers";
			this.panUsers.Padding = new System.Windows.Forms.Padding(4, 8, 4, 5);
			this.panUsers.Size = new System.Drawing.Size(864, 515);
			this.panUsers.TabIndex = 12;
			// 
			// rtboxUsers
			// 
			this.rtboxUsers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.rtboxUsers.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtboxUsers.DetectUrls = false;
			this.rtboxUsers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtboxUsers.ForeColor = System.Drawing.Color.White;
			this.rtboxUsers.Location = new System.Drawing.Point(4, 8);
			this.rtboxUsers.Margin = new System.Windows.Forms.Padding(3, 0, 3, 2);
			this.rtboxUsers.Name = "rtboxUsers";
			this.rtboxUsers.Size = new System.Drawing.Size(856, 502);
			this.rtboxUsers.TabIndex = 0;
			this.rtboxUsers.Text = "";
			this.rtboxUsers.WordWrap = false;
			// 
			// rtboxGuests
			// 
			this.rtboxGuests.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.rtboxGuests.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtboxGuests.DetectUrls = false;
			this.rtboxGuests.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtboxGuests.ForeColor = System.Drawing.Color.White;
			this.rtboxGuests.Location = new System.Drawing.Point(4, 8);
			this.rtboxGuests.Margin = new System.Windows.Forms.Padding(3, 0, 3, 2);
			this.rtboxGuests.Name = "rtboxGuests";
			this.rtboxGuests.Size = new System.Drawing.Size(856, 502);
			this.rtboxGuests.TabIndex = 1;
			this.rtboxGuests.Text = "";
			this.rtboxGuests.WordWrap = false;
			// 
			// btnUsers
			// 
			this.btnUsers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.btnUsers.AutoSize = true;
			this.btnUsers.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnUsers.FlatAppearance.BorderSize = 0;
			this.btnUsers.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnUsers.Location = new System.Drawing.Point(3, 2);
			this.btnUsers.Margin = new System.Windows.Forms.Padding(3, 2, 3, 0);
			this.btnUsers.Name = "btnUsers";
			this.btnUsers.Padding = new System.Windows.Forms.Padding(50, 5, 50, 5);
			this.btnUsers.Size = new System.Drawing.Size(161, 60);
			this.btnUsers.TabIndex = 12;
			this.btnUsers.Text = "Users";
			this.btnUsers.UseVisualStyleBackColor = true;
			this.btnUsers.Click += new System.EventHandler(this.btnUsers_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.AutoSize = true;
			this.btnHelp.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnHelp.Location = new System.Drawing.Point(828, 5);
			this.btnHelp.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.btnHelp.Size = new System.Drawing.Size(38, 32);
			this.btnHelp.TabIndex = 14;
			this.btnHelp.Text = "?";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnGuests
			// 
			this.btnGuests.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.btnGuests.AutoSize = true;
			this.btnGuests.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnGuests.FlatAppearance.BorderSize = 0;
			this.btnGuests.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnGuests.Location = new System.Drawing.Point(170, 2);
			this.btnGuests.Margin = new System.Windows.Forms.Padding(3, 2, 3, 0);
			this.btnGuests.Name = "btnGuests";
			this.btnGuests.Padding = new System.Windows.Forms.Padding(50, 5, 50, 5);
			this.btnGuests.Size = new System.Drawing.Size(171, 60);
			this.btnGuests.TabIndex = 13;
			this.btnGuests.Text = "Guests";
			this.btnGuests.UseVisualStyleBackColor = true;
			this.btnGuests.Click += new System.EventHandler(this.btnGuests_Click);
			// 
			// FormUsers
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
			this.ClientSize = new System.Drawing.Size(878, 594);
			this.Controls.Add(this.tableUsers);
			this.ForeColor = System.Drawing.Color.White;
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(700, 500);
			this.Name = "FormUsers";
			this.Padding = new System.Windows.Forms.Padding(4, 5, 4, 10);
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Shown += new System.EventHandler(this.FormUsers_Shown);
			this.Resize += new System.EventHandler(this.FormUsers_Resize);
			this.tableUsers.ResumeLayout(false);
			this.tableUsers.PerformLayout();
			this.panUsers.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion Methods
	}
}
