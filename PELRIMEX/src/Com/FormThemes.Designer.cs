namespace PELRIMEX.Com {
	using System.ComponentModel;
	using System.Windows.Forms;

	partial class FormThemes {
		private IContainer components = null;

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.tableTheme = new System.Windows.Forms.TableLayoutPanel();
			this.btnTheme = new System.Windows.Forms.Button();
			this.tableMid = new System.Windows.Forms.TableLayoutPanel();
			this.gridForm = new System.Windows.Forms.DataGridView();
			this.Col01 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Col02 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.gridLab = new System.Windows.Forms.DataGridView();
			this.Col05 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Col06 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.gridMenu = new System.Windows.Forms.DataGridView();
			this.Col07 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Col08 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.gridGrid = new System.Windows.Forms.DataGridView();
			this.Col09 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Col10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.gridBtn = new System.Windows.Forms.DataGridView();
			this.Col11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Col12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.gridCBtn = new System.Windows.Forms.DataGridView();
			this.Col13 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Col14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tboxTheme = new System.Windows.Forms.TextBox();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnOpenFolder = new System.Windows.Forms.Button();
			this.tableTheme.SuspendLayout();
			this.tableMid.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridForm)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridLab)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridMenu)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBtn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridCBtn)).BeginInit();
			this.SuspendLayout();
			// tableTheme
			this.tableTheme.AutoSize = true;
			this.tableTheme.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableTheme.ColumnCount = 4;
			this.tableTheme.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
			this.tableTheme.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableTheme.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableTheme.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
			this.tableTheme.Controls.Add(this.btnTheme, 0, 0);
			this.tableTheme.Controls.Add(this.tableMid, 1, 1);
			this.tableTheme.Controls.Add(this.gridGrid, 3, 1);
			this.tableTheme.Controls.Add(this.gridBtn, 0, 1);
			this.tableTheme.Controls.Add(this.gridCBtn, 0, 2);
			this.tableTheme.Controls.Add(this.tboxTheme, 1, 0);
			this.tableTheme.Controls.Add(this.btnSave, 2, 0);
			this.tableTheme.Controls.Add(this.btnOpenFolder, 3, 0);
			this.tableTheme.Location = new System.Drawing.Point(0, 0);
			this.tableTheme.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tableTheme.Name = "tableTheme";
			this.tableTheme.Padding = new System.Windows.Forms.Padding(10, 10, 10, 5);
			this.tableTheme.RowCount = 3;
			this.tableTheme.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableTheme.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableTheme.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableTheme.Size = new System.Drawing.Size(1236, 543);
			this.tableTheme.TabIndex = 11;
			// btnTheme
			this.btnTheme.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.btnTheme.AutoSize = true;
			this.btnTheme.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnTheme.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnTheme.Location = new System.Drawing.Point(14, 15);
			this.btnTheme.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnTheme.Name = "btnTheme";
			this.btnTheme.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
			this.btnTheme.Size = new System.Drawing.Size(368, 12);
			this.btnTheme.TabIndex = 12;
			// tableMid
			this.tableMid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tableMid.AutoSize = true;
			this.tableMid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableMid.ColumnCount = 1;
			this.tableTheme.SetColumnSpan(this.tableMid, 2);
			this.tableMid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableMid.Controls.Add(this.gridForm, 1, 0);
			this.tableMid.Controls.Add(this.gridLab, 1, 1);
			this.tableMid.Controls.Add(this.gridMenu, 1, 2);
			this.tableMid.Location = new System.Drawing.Point(389, 66);
			this.tableMid.Margin = new System.Windows.Forms.Padding(3, 10, 3, 2);
			this.tableMid.Name = "tableMid";
			this.tableMid.RowCount = 3;
			this.tableTheme.SetRowSpan(this.tableMid, 2);
			this.tableMid.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableMid.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableMid.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableMid.Size = new System.Drawing.Size(456, 470);
			this.tableMid.TabIndex = 12;
			// gridForm
			this.gridForm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gridForm.ColumnHeadersHeight = 34;
			this.gridForm.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Col01,
			this.Col02});
			this.gridForm.Location = new System.Drawing.Point(3, 0);
			this.gridForm.Margin = new System.Windows.Forms.Padding(3, 0, 3, 4);
			this.gridForm.Name = "gridForm";
			this.gridForm.RowHeadersWidth = 62;
			this.gridForm.RowTemplate.Height = 28;
			this.gridForm.Size = new System.Drawing.Size(450, 150);
			this.gridForm.TabIndex = 15;
			this.gridForm.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridForm_CellClick);
			this.gridForm.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridForm_CellMouseEnter);
			this.gridForm.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridForm_CellMouseLeave);
			// Col01
			this.Col01.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Col01.HeaderText = "";
			this.Col01.MinimumWidth = 8;
			this.Col01.Name = "Col01";
			this.Col01.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col01.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// Col02
			this.Col02.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Col02.HeaderText = "";
			this.Col02.MinimumWidth = 8;
			this.Col02.Name = "Col02";
			this.Col02.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col02.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Col02.Width = 80;
			// gridLab
			this.gridLab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gridLab.ColumnHeadersHeight = 34;
			this.gridLab.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Col05,
			this.Col06});
			this.gridLab.Location = new System.Drawing.Point(3, 158);
			this.gridLab.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.gridLab.Name = "gridLab";
			this.gridLab.RowHeadersWidth = 62;
			this.gridLab.RowTemplate.Height = 28;
			this.gridLab.Size = new System.Drawing.Size(450, 150);
			this.gridLab.TabIndex = 15;
			this.gridLab.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridLab_CellClick);
			this.gridLab.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridLab_CellMouseEnter);
			this.gridLab.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridLab_CellMouseLeave);
			// Col05
			this.Col05.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Col05.HeaderText = "";
			this.Col05.MinimumWidth = 8;
			this.Col05.Name = "Col05";
			this.Col05.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col05.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// Col06
			this.Col06.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Col06.HeaderText = "";
			this.Col06.MinimumWidth = 8;
			this.Col06.Name = "Col06";
			this.Col06.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col06.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Col06.Width = 80;
			// gridMenu
			this.gridMenu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gridMenu.ColumnHeadersHeight = 34;
			this.gridMenu.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Col07,
			this.Col08});
			this.gridMenu.Location = new System.Drawing.Point(3, 316);
			this.gridMenu.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.gridMenu.Name = "gridMenu";
			this.gridMenu.RowHeadersWidth = 62;
			this.gridMenu.RowTemplate.Height = 28;
			this.gridMenu.Size = new System.Drawing.Size(450, 150);
			this.gridMenu.TabIndex = 15;
			this.gridMenu.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMenu_CellClick);
			this.gridMenu.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMenu_CellMouseEnter);
			this.gridMenu.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMenu_CellMouseLeave);
			// Col07
			this.Col07.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Col07.HeaderText = "";
			this.Col07.MinimumWidth = 8;
			this.Col07.Name = "Col07";
			this.Col07.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col07.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// Col08
			this.Col08.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Col08.HeaderText = "";
			this.Col08.MinimumWidth = 8;
			this.Col08.Name = "Col08";
			this.Col08.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col08.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Col08.Width = 80;
			// gridGrid
			this.gridGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gridGrid.ColumnHeadersHeight = 34;
			this.gridGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Col09,
			this.Col10});
			this.gridGrid.Location = new System.Drawing.Point(851, 66);
			this.gridGrid.Margin = new System.Windows.Forms.Padding(3, 10, 3, 4);
			this.gridGrid.Name = "gridGrid";
			this.gridGrid.RowHeadersWidth = 62;
			this.tableTheme.SetRowSpan(this.gridGrid, 2);
			this.gridGrid.RowTemplate.Height = 28;
			this.gridGrid.Size = new System.Drawing.Size(372, 150);
			this.gridGrid.TabIndex = 15;
			this.gridGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridGrid_CellClick);
			this.gridGrid.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridGrid_CellMouseEnter);
			this.gridGrid.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridGrid_CellMouseLeave);
			// Col09
			this.Col09.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Col09.HeaderText = "";
			this.Col09.MinimumWidth = 8;
			this.Col09.Name = "Col09";
			this.Col09.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col09.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// Col10
			this.Col10.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Col10.HeaderText = "";
			this.Col10.MinimumWidth = 8;
			this.Col10.Name = "Col10";
			this.Col10.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col10.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Col10.Width = 80;
			// gridBtn
			this.gridBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gridBtn.ColumnHeadersHeight = 34;
			this.gridBtn.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Col11,
			this.Col12});
			this.gridBtn.Location = new System.Drawing.Point(13, 66);
			this.gridBtn.Margin = new System.Windows.Forms.Padding(3, 10, 3, 4);
			this.gridBtn.Name = "gridBtn";
			this.gridBtn.RowHeadersWidth = 62;
			this.gridBtn.RowTemplate.Height = 28;
			this.gridBtn.Size = new System.Drawing.Size(370, 150);
			this.gridBtn.TabIndex = 15;
			this.gridBtn.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridBtn_CellClick);
			this.gridBtn.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridBtn_CellMouseEnter);
			this.gridBtn.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridBtn_CellMouseLeave);
			// Col11
			this.Col11.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Col11.HeaderText = "";
			this.Col11.MinimumWidth = 8;
			this.Col11.Name = "Col11";
			this.Col11.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col11.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// Col12
			this.Col12.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Col12.HeaderText = "";
			this.Col12.MinimumWidth = 8;
			this.Col12.Name = "Col12";
			this.Col12.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col12.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Col12.Width = 80;
			// gridCBtn
			this.gridCBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gridCBtn.ColumnHeadersHeight = 34;
			this.gridCBtn.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Col13,
			this.Col14});
			this.gridCBtn.Location = new System.Drawing.Point(13, 224);
			this.gridCBtn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.gridCBtn.Name = "gridCBtn";
			this.gridCBtn.RowHeadersWidth = 62;
			this.gridCBtn.RowTemplate.Height = 28;
			this.gridCBtn.Size = new System.Drawing.Size(370, 150);
			this.gridCBtn.TabIndex = 15;
			this.gridCBtn.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridCBtn_CellClick);
			this.gridCBtn.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridCBtn_CellMouseEnter);
			this.gridCBtn.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridCBtn_CellMouseLeave);
			// Col13
			this.Col13.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Col13.HeaderText = "";
			this.Col13.MinimumWidth = 8;
			this.Col13.Name = "Col13";
			this.Col13.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col13.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// Col14
			this.Col14.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Col14.HeaderText = "";
			this.Col14.MinimumWidth = 8;
			this.Col14.Name = "Col14";
			this.Col14.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Col14.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Col14.Width = 80;
			// tboxTheme
			this.tboxTheme.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tboxTheme.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tboxTheme.Location = new System.Drawing.Point(390, 20);
			this.tboxTheme.Margin = new System.Windows.Forms.Padding(4, 5, 4, 10);
			this.tboxTheme.Name = "tboxTheme";
			this.tboxTheme.Size = new System.Drawing.Size(369, 26);
			this.tboxTheme.TabIndex = 14;
			// btnSave
			this.btnSave.AutoSize = true;
			this.btnSave.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSave.Location = new System.Drawing.Point(767, 15);
			this.btnSave.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnSave.Name = "btnSave";
			this.btnSave.Padding = new System.Windows.Forms.Padding(10, 2, 10, 2);
			this.btnSave.Size = new System.Drawing.Size(77, 36);
			this.btnSave.TabIndex = 13;
			this.btnSave.Text = "Save";
			// btnOpenFolder
			this.btnOpenFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOpenFolder.AutoSize = true;
			this.btnOpenFolder.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnOpenFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOpenFolder.Location = new System.Drawing.Point(852, 15);
			this.btnOpenFolder.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnOpenFolder.Name = "btnOpenFolder";
			this.btnOpenFolder.Padding = new System.Windows.Forms.Padding(10, 2, 10, 2);
			this.btnOpenFolder.Size = new System.Drawing.Size(370, 36);
			this.btnOpenFolder.TabIndex = 14;
			this.btnOpenFolder.Text = "Open folder";
			// FormThemes
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
			this.ClientSize = new System.Drawing.Size(1178, 544);
			this.Controls.Add(this.tableTheme);
			this.ForeColor = System.Drawing.Color.White;
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.MinimizeBox = false;
			this.Name = "FormThemes";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Theme editor";
			this.Shown += new System.EventHandler(this.FormThemes_Shown);
			this.tableTheme.ResumeLayout(false);
			this.tableTheme.PerformLayout();
			this.tableMid.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridForm)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridLab)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridMenu)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBtn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridCBtn)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private TableLayoutPanel tableTheme;
		private DataGridView gridLab;
		private DataGridView gridGrid;
		private DataGridView gridMenu;
		private DataGridView gridForm;
		private DataGridView gridBtn;
		private Button btnOpenFolder;
		private TableLayoutPanel tableMid;
		private DataGridView gridCBtn;
		private DataGridViewTextBoxColumn Col01;
		private DataGridViewTextBoxColumn Col02;
		private DataGridViewTextBoxColumn Col05;
		private DataGridViewTextBoxColumn Col06;
		private DataGridViewTextBoxColumn Col07;
		private DataGridViewTextBoxColumn Col08;
		private DataGridViewTextBoxColumn Col09;
		private DataGridViewTextBoxColumn Col10;
		private DataGridViewTextBoxColumn Col11;
		private DataGridViewTextBoxColumn Col12;
		private DataGridViewTextBoxColumn Col13;
		private DataGridViewTextBoxColumn Col14;
		private TextBox tboxTheme;
		internal Button btnTheme;
		private Button btnSave;
	}
}
