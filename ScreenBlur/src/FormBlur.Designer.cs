using System.ComponentModel;
using System.Windows.Forms;


using PELRIMEX;
using PELRIMEX.API;
using PELRIMEX.Interface;
using PELRIMEX.Threads;
using PELRIMEX.Translate;
using System.Drawing;
using System.Security;
using System.Security.Permissions;

namespace ScreenBlur
{
	partial class FormBlur : Form
	{
		IContainer components = null;
		Button btnUser;
		PictureBox pboxIM;
		Button btnBackColor;
		Button btnBackIm;
		Button btnBackImFit;
		TableLayoutPanel tableBlur;
		Button btnFrontColor;
		Button btnFrontImFit;
		Button btnFrontIm;
		TrackBar tbOpacity;
		Label labSwap;
		Panel panBlur;


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			this.btnUser = new Button();
			this.pboxIM = new PictureBox();
			this.btnBackColor = new Button();
			this.btnBackIm = new Button();
			this.btnBackImFit = new Button();
			this.tableBlur = new TableLayoutPanel();
			this.tbOpacity = new TrackBar();
			this.btnFrontImFit = new Button();
			this.btnFrontIm = new Button();
			this.labSwap = new Label();
			this.btnFrontColor = new Button();
			this.panBlur = new Panel();


			((ISupportInitialize)this.pboxIM).BeginInit();
			this.tableBlur.SuspendLayout();
			((ISupportInitialize)this.tbOpacity).BeginInit();
			this.panBlur.SuspendLayout();
			this.SuspendLayout();

			// 
			// btnUser
			// 
			this.btnUser.AutoSize = true;
			this.btnUser.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btnUser.BackColor = Color.Black;
			this.btnUser.FlatAppearance.BorderColor = Color.Gray;
			this.btnUser.FlatAppearance.BorderSize = 2;
			this.btnUser.FlatAppearance.MouseDownBackColor = Color.Black;
			this.btnUser.FlatAppearance.MouseOverBackColor = Color.Black;
			this.btnUser.FlatStyle = FlatStyle.Flat;
			this.btnUser.ForeColor = Color.White;
			this.btnUser.Location = new Point(10, 10);
			this.btnUser.Name = "btnUser";
			this.btnUser.Size = new Size(35, 34);
			this.btnUser.TabIndex = 1;
			this.btnUser.Text = "...";
			this.btnUser.UseVisualStyleBackColor = false;
			this.btnUser.Click += this.btnUser_Click;
			this.btnUser.MouseEnter += this.btnUser_MouseEnter;
			this.btnUser.MouseLeave += this.btnUser_MouseLeave;
			this.btnUser.MouseMove += this.btnUser_MouseMove;

			// 
			// pboxIM
			// 
			this.pboxIM.BackColor = Color.Transparent;
			this.pboxIM.ErrorImage = null;
			this.pboxIM.InitialImage = null;
			this.pboxIM.Location = new Point(0, 0);
			this.pboxIM.Name = "pboxIM";
			this.pboxIM.Size = new Size(100, 50);
			this.pboxIM.TabIndex = 4;
			this.pboxIM.TabStop = false;
			this.pboxIM.MouseMove += this.pboxIM_MouseMove;

			// 
			// btnBackColor
			// 
			this.btnBackColor.AutoSize = true;
			this.btnBackColor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btnBackColor.BackColor = Color.Black;
			this.btnBackColor.FlatAppearance.BorderColor = Color.Gray;
			this.btnBackColor.FlatAppearance.BorderSize = 2;
			this.btnBackColor.FlatAppearance.MouseDownBackColor = Color.Black;
			this.btnBackColor.FlatAppearance.MouseOverBackColor = Color.Black;
			this.btnBackColor.FlatStyle = FlatStyle.Flat;
			this.btnBackColor.ForeColor = Color.Black;
			this.btnBackColor.Location = new Point(100, 8);
			this.btnBackColor.Name = "btnBackColor";
			this.btnBackColor.Padding = new Padding(2);
			this.btnBackColor.Size = new Size(39, 38);
			this.btnBackColor.TabIndex = 4;
			this.btnBackColor.Text = "...";
			this.btnBackColor.UseVisualStyleBackColor = false;
			this.btnBackColor.Click += this.btnBackColor_Click;
			this.btnBackColor.MouseEnter += this.btnBackColor_MouseEnter;
			this.btnBackColor.MouseLeave += this.btnBackColor_MouseLeave;

			// 
			// btnBackIm
			// 
			this.btnBackIm.AutoSize = true;
			this.btnBackIm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btnBackIm.BackColor = Color.Black;
			this.btnBackIm.FlatAppearance.BorderColor = Color.Gray;
			this.btnBackIm.FlatAppearance.BorderSize = 2;
			this.btnBackIm.FlatAppearance.MouseDownBackColor = Color.Black;
			this.btnBackIm.FlatAppearance.MouseOverBackColor = Color.Black;
			this.btnBackIm.FlatStyle = FlatStyle.Flat;
			this.btnBackIm.Location = new Point(263, 8);
			this.btnBackIm.Name = "btnBackIm";
			this.btnBackIm.Padding = new Padding(2);
			this.btnBackIm.Size = new Size(39, 38);
			this.btnBackIm.TabIndex = 8;
			this.btnBackIm.Text = "...";
			this.btnBackIm.UseVisualStyleBackColor = false;
			this.btnBackIm.Click += this.btnBackIm_Click;
			this.btnBackIm.MouseEnter += this.btnBackIm_MouseEnter;
			this.btnBackIm.MouseLeave += this.btnBackIm_MouseLeave;

			// 
			// btnBackImFit
			// 
			this.btnBackImFit.AutoSize = true;
			this.btnBackImFit.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btnBackImFit.BackColor = Color.Black;
			this.btnBackImFit.FlatAppearance.BorderColor = Color.Gray;
			this.btnBackImFit.FlatAppearance.BorderSize = 2;
			this.btnBackImFit.FlatAppearance.MouseDownBackColor = Color.Black;
			this.btnBackImFit.FlatAppearance.MouseOverBackColor = Color.Black;
			this.btnBackImFit.FlatStyle = FlatStyle.Flat;
			this.btnBackImFit.Location = new Point(216, 8);
			this.btnBackImFit.Name = "btnBackImFit";
			this.btnBackImFit.Padding = new Padding(0, 2, 0, 2);
			this.btnBackImFit.Size = new Size(41, 38);
			this.btnBackImFit.TabIndex = 7;
			this.btnBackImFit.Text = "<>";
			this.btnBackImFit.UseVisualStyleBackColor = false;
			this.btnBackImFit.Click += this.btnBackImFit_Click;
			this.btnBackImFit.MouseEnter += this.btnBackImFit_MouseEnter;
			this.btnBackImFit.MouseLeave += this.btnBackImFit_MouseLeave;

			// 
			// tableBlur
			// 
			this.tableBlur.AutoSize = true;
			this.tableBlur.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableBlur.BackColor = Color.Black;
			this.tableBlur.ColumnCount = 7;
			this.tableBlur.ColumnStyles.Add(new ColumnStyle());
			this.tableBlur.ColumnStyles.Add(new ColumnStyle());
			this.tableBlur.ColumnStyles.Add(new ColumnStyle());
			this.tableBlur.ColumnStyles.Add(new ColumnStyle());
			this.tableBlur.ColumnStyles.Add(new ColumnStyle());
			this.tableBlur.ColumnStyles.Add(new ColumnStyle());
			this.tableBlur.ColumnStyles.Add(new ColumnStyle());
			this.tableBlur.Controls.Add(this.tbOpacity, 0, 2);
			this.tableBlur.Controls.Add(this.btnFrontImFit, 1, 0);
			this.tableBlur.Controls.Add(this.btnFrontIm, 0, 0);
			this.tableBlur.Controls.Add(this.btnBackImFit, 5, 0);
			this.tableBlur.Controls.Add(this.btnBackColor, 2, 0);
			this.tableBlur.Controls.Add(this.labSwap, 3, 0);
			this.tableBlur.Controls.Add(this.btnFrontColor, 4, 0);
			this.tableBlur.Controls.Add(this.btnBackIm, 6, 0);

			this.tableBlur.Dock = DockStyle.Fill;
			this.tableBlur.ForeColor = Color.White;
			this.tableBlur.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
			this.tableBlur.Location = new Point(2, 2);
			this.tableBlur.Name = "tableBlur";
			this.tableBlur.Padding = new Padding(5, 5, 5, 0);
			this.tableBlur.RowCount = 3;
			this.tableBlur.RowStyles.Add(new RowStyle());
			this.tableBlur.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableBlur.RowStyles.Add(new RowStyle());
			this.tableBlur.Size = new Size(310, 144);
			this.tableBlur.TabIndex = 1;

			// 
			// tbOpacity
			// 
			this.tableBlur.SetColumnSpan(this.tbOpacity, 7);
			this.tbOpacity.Dock = DockStyle.Fill;
			this.tbOpacity.LargeChange = 4;
			this.tbOpacity.Location = new Point(8, 72);
			this.tbOpacity.Maximum = 100;
			this.tbOpacity.Minimum = 68;
			this.tbOpacity.Name = "tbOpacity";
			this.tbOpacity.Size = new Size(294, 69);
			this.tbOpacity.SmallChange = 2;
			this.tbOpacity.TabIndex = 9;
			this.tbOpacity.TickFrequency = 4;
			this.tbOpacity.TickStyle = TickStyle.Both;
			this.tbOpacity.Value = 84;
			this.tbOpacity.ValueChanged += this.tbOpacity_ValueChanged;

			// 
			// btnFrontImFit
			// 
			this.btnFrontImFit.AutoSize = true;
			this.btnFrontImFit.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btnFrontImFit.BackColor = Color.Black;
			this.btnFrontImFit.FlatAppearance.BorderColor = Color.Gray;
			this.btnFrontImFit.FlatAppearance.BorderSize = 2;
			this.btnFrontImFit.FlatAppearance.MouseDownBackColor = Color.Black;
			this.btnFrontImFit.FlatAppearance.MouseOverBackColor = Color.Black;
			this.btnFrontImFit.FlatStyle = FlatStyle.Flat;
			this.btnFrontImFit.Location = new Point(53, 8);
			this.btnFrontImFit.Name = "btnFrontImFit";
			this.btnFrontImFit.Padding = new Padding(0, 2, 0, 2);
			this.btnFrontImFit.Size = new Size(41, 38);
			this.btnFrontImFit.TabIndex = 3;
			this.btnFrontImFit.Text = "<>";
			this.btnFrontImFit.UseVisualStyleBackColor = false;
			this.btnFrontImFit.Click += this.btnFrontImFit_Click;
			this.btnFrontImFit.MouseEnter += this.btnFrontImFit_MouseEnter;
			this.btnFrontImFit.MouseLeave += this.btnFrontImFit_MouseLeave;

			// 
			// btnFrontIm
			// 
			this.btnFrontIm.AutoSize = true;
			this.btnFrontIm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btnFrontIm.BackColor = Color.Black;
			this.btnFrontIm.FlatAppearance.BorderColor = Color.Gray;
			this.btnFrontIm.FlatAppearance.BorderSize = 2;
			this.btnFrontIm.FlatAppearance.MouseDownBackColor = Color.Black;
			this.btnFrontIm.FlatAppearance.MouseOverBackColor = Color.Black;
			this.btnFrontIm.FlatStyle = FlatStyle.Flat;
			this.btnFrontIm.Location = new Point(8, 8);
			this.btnFrontIm.Name = "btnFrontIm";
			this.btnFrontIm.Padding = new Padding(2);
			this.btnFrontIm.Size = new Size(39, 38);
			this.btnFrontIm.TabIndex = 2;
			this.btnFrontIm.Text = "...";
			this.btnFrontIm.UseVisualStyleBackColor = false;
			this.btnFrontIm.Click += this.btnFrontIm_Click;
			this.btnFrontIm.MouseEnter += this.btnFrontIm_MouseEnter;
			this.btnFrontIm.MouseLeave += this.btnFrontIm_MouseLeave;

			// 
			// labSwap
			// 
			this.labSwap.AutoSize = true;
			this.labSwap.ForeColor = Color.Gray;
			this.labSwap.Location = new Point(145, 5);
			this.labSwap.Name = "labSwap";
			this.labSwap.Padding = new Padding(2, 0, 0, 2);
			this.labSwap.Size = new Size(20, 22);
			this.labSwap.TabIndex = 5;
			this.labSwap.Text = "=";
			this.labSwap.Click += this.labSwap_Click;
			this.labSwap.MouseEnter += this.labSwap_MouseEnter;
			this.labSwap.MouseLeave += this.labSwap_MouseLeave;

			// 
			// btnFrontColor
			// 
			this.btnFrontColor.AutoSize = true;
			this.btnFrontColor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btnFrontColor.BackColor = Color.Black;
			this.btnFrontColor.FlatAppearance.BorderColor = Color.Gray;
			this.btnFrontColor.FlatAppearance.BorderSize = 2;
			this.btnFrontColor.FlatAppearance.MouseDownBackColor = Color.Black;
			this.btnFrontColor.FlatAppearance.MouseOverBackColor = Color.Black;
			this.btnFrontColor.FlatStyle = FlatStyle.Flat;
			this.btnFrontColor.ForeColor = Color.Black;
			this.btnFrontColor.Location = new Point(171, 8);
			this.btnFrontColor.Name = "btnFrontColor";
			this.btnFrontColor.Padding = new Padding(2);
			this.btnFrontColor.Size = new Size(39, 38);
			this.btnFrontColor.TabIndex = 6;
			this.btnFrontColor.Text = "...";
			this.btnFrontColor.UseVisualStyleBackColor = false;
			this.btnFrontColor.Click += this.btnFrontColor_Click;
			this.btnFrontColor.MouseEnter += this.btnFrontColor_MouseEnter;
			this.btnFrontColor.MouseLeave += this.btnFrontColor_MouseLeave;

			// 
			// panBlur
			// 
			this.panBlur.AutoSize = true;
			this.panBlur.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panBlur.BackColor = Color.Gray;
			this.panBlur.Controls.Add(this.tableBlur);
			this.panBlur.Location = new Point(10, 100);
			this.panBlur.Name = "panBlur";
			this.panBlur.Padding = new Padding(2);
			this.panBlur.Size = new Size(314, 148);
			this.panBlur.TabIndex = 5;

			// 
			// FormBlur
			// 
			this.AutoScaleDimensions = new SizeF(9F, 20F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Black;
			this.ClientSize = new Size(300, 300);
			this.ControlBox = false;
			this.Controls.Add(this.panBlur);
			this.Controls.Add(this.btnUser);
			this.Controls.Add(this.pboxIM);
			this.FormBorderStyle = FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "FormBlur";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.TopMost = true;
			this.Deactivate += this.FormBlur_Deactivate;
			this.FormClosing += this.FormBlur_FormClosing;
			this.Shown += this.FormBlur_Shown;
			this.KeyPress += this.FormBlur_KeyPress;
			this.MouseMove += this.FormBlur_MouseMove;

			((ISupportInitialize)this.pboxIM).EndInit();
			((ISupportInitialize)this.tbOpacity).EndInit();
		}
	}
}
