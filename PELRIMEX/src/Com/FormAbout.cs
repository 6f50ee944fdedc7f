/*
 * Shows a dialog with five text pages (about, help, changes, credits, license) in one read-only
 * rich text box, chosen by a row of tab buttons. The constructor loads the page texts from
 * resources once, picking licensed or unlicensed variants, and sets the update button by store and
 * updating state. When the form is shown, a tab is opened by clicking its button in code, so the
 * first page and later user clicks go through the same handlers. Each tab handler highlights its
 * button, fills the box and scrolls to the top.
 */
using PELRIMEX.Interface;
using PELRIMEX.Translate;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PELRIMEX.Com
{
    internal class FormAbout : Form
    {
        /// <summary>
        /// Set from the constructor argument and read only in FormAbout_Shown to open the Help tab
        /// first.
        /// </summary>
        private readonly bool ShowHelp;
        private readonly string About;
        private readonly string Extra;
        private readonly string Help;
        private readonly string Changes;
        private readonly string Credits;

        private IContainer components;
        private Button btnOK;
        private RichTextBox rtboxAbout;
        private TableLayoutPanel tableAbout;
        private Button btnAbout;
        private Button btnLicense;
        private Button btnCredits;
        private Button btnChanges;
        private Button btnHelp;
        private Panel panAbout;
        private Button btnAppData;
        private Button btnUpdate;
        private TableLayoutPanel tableBtns;
        private Button btnSettings;

        internal FormAbout(bool showHelp)
        {
            Forms.Set(this, InitializeComponent, null, SaveBounds.CenterParent, false);
            ShowHelp = showHelp;

            // Without a resource manager the five text fields stay null.
            if (Sett.ResMan != null)
            {
                About = Sett.ResMan.GetString("About");
                // Licensed runs get an empty Extra, and btnAbout_Click also skips appending it for
                // them.
                Extra = (Sett.Licensed == true ? Str.Empty : Sett.ResMan.GetString("Extra"));
                Help = Sett.ResMan.GetString(Sett.Licensed == true ? "Help_Licensed" : "Help");
                Changes = Sett.ResMan.GetString(Sett.Licensed == true ? "Changes_Licensed" : "Changes");
                Credits = Sett.ResMan.GetString("Credits");
            }

            rtboxAbout.BackColor = GridColors.BackColor;

            Btn.SetMouseDownBackColor(GridColors.BackColor, new Button[] { btnAbout, btnHelp, btnChanges, btnCredits, btnLicense });
            Btn.Enable(new Button[] { btnSettings, btnAppData, btnOK});
            Trans.Set(new Control[] { btnAbout, btnHelp, btnChanges, btnCredits, btnLicense, btnAppData, btnOK });

            // The update button has three states: hidden for the store build, disabled and
            // relabeled while an update is running, otherwise enabled with translated text.
            if (Sett.IsStoreApp == true)
            {
                btnUpdate.Visible = false;
            }
            else if (Sett.AppUpdating == true)
            {
                Btn.Disable(new Button[] { btnUpdate });
                btnUpdate.Text = Trans.Get("Updating...");
            }
            else
            {
                Btn.Enable(new Button[] { btnUpdate });
                Trans.Set(btnUpdate);
            }
        }

        private void FormAbout_Shown(object sender, EventArgs e)
        {
            // Help takes priority over pending changes; ShowAppChanges is cleared after the
            // changes page opens, so it opens on its own only once.
            if (ShowHelp == true)
            {
                btnHelp.PerformClick();
            }
            else if (Sett.ShowAppChanges == true)
            {
                btnChanges.PerformClick();
                Sett.ShowAppChanges = false;
            }
            else
            {
                btnAbout.PerformClick();
            }

            tableAbout.Focus();
            UI.SetMoveForm(this, new Control[] { tableAbout, panAbout });
        }

        private void FormAbout_Resize(object sender, EventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// All five tab buttons go back to the form color, then the chosen one takes the text box
        /// color so it looks joined to the page below.
        /// </summary>
        private void SetMenuBtnBg(Button b)
        {
            btnAbout.BackColor = btnHelp.BackColor = btnChanges.BackColor = btnCredits.BackColor = btnLicense.BackColor = this.BackColor;
            b.BackColor = GridColors.BackColor;
        }

        private void ScrollToTop() { rtboxAbout.SelectionStart = 0; rtboxAbout.ScrollToCaret(); }

        private void btnAbout_Click(object sender, EventArgs e) {
            this.SetMenuBtnBg(btnAbout);
            StringBuilder sb = new StringBuilder();
            sb.Append(Trans.Get(this.About, new string[] {"Released:", "Copyright", "Product page:", "Support:", "Licenses:", "Donations:"}));
            // Two line breaks separate the about text from the extra text, which only unlicensed
            // runs append.
            sb.Append(Str.NL); sb.Append(Str.NL);
            if (!Sett.Licensed) { sb.Append(Trans.Get(this.Extra)); }
            sb.Append(Str.NL);
            rtboxAbout.Text = sb.ToString();
            ScrollToTop();
        }

        private void btnHelp_Click(object sender, EventArgs e) {
            this.SetMenuBtnBg(btnHelp);
            rtboxAbout.Text = Trans.Get(this.Help);
            ScrollToTop();
        }

        private void btnChanges_Click(object sender, EventArgs e) {
            this.SetMenuBtnBg(btnChanges);
            // Unlike the other pages, the changes text is shown without passing through Trans.Get.
            rtboxAbout.Text = this.Changes;
            ScrollToTop();
        }

        private void btnCredits_Click(object sender, EventArgs e) {
            this.SetMenuBtnBg(btnCredits);
            StringBuilder sb = new StringBuilder();
            sb.Append(Trans.Get(this.Credits, new string[] {"Developer:", "Open-source code used:", "Testers:", "Translators:", "Donors:", "A warm thank you to you all."}));
            sb.Append(Str.NL);
            rtboxAbout.Text = sb.ToString();
            ScrollToTop();
        }

        private void btnLicense_Click(object sender, EventArgs e) {
            this.SetMenuBtnBg(btnLicense);
            rtboxAbout.Text = Sett.EULA;
            ScrollToTop();
        }

        private void btnOpenSettings_Click(object sender, EventArgs e)
        {
            tableAbout.Focus();
            // ShowDialog is skipped if the new settings form is already disposed; the using block
            // disposes it after it closes.
            using (FormSett formSett = new FormSett()) { if (!formSett.IsDisposed) { formSett.ShowDialog(); } }
            return;
        }

        private void btnAppData_Click(object sender, EventArgs e)
        {
            tableAbout.Focus();
            Run.OpenPath(Sett.DataPath, Err.Dialog, true);
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // The about form closes right after the update check starts.
            Sett.CheckForUpdates(false, true);
            this.Close();
        }

        private void rtboxAbout_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Links in the page text are passed to Run.Web.
            Run.Web(e.LinkText, Err.Dialog);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// tableAbout has five columns: row 0 holds the tab buttons, row 1 the text panel spanning
        /// all five columns and taking all spare height, and row 2 the lower buttons spanning four
        /// columns with OK in the last.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.rtboxAbout = new RichTextBox();
            this.tableAbout = new TableLayoutPanel();
            this.panAbout = new Panel();
            this.btnLicense = new Button();
            this.btnChanges = new Button();
            this.btnHelp = new Button();
            this.btnAbout = new Button();
            this.btnCredits = new Button();
            this.tableBtns = new TableLayoutPanel();
            this.btnSettings = new Button();
            this.btnUpdate = new Button();
            this.btnAppData = new Button();
            this.tableAbout.SuspendLayout();
            this.panAbout.SuspendLayout();
            this.tableBtns.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Right;
            this.btnOK.AutoSize = true;
            this.btnOK.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.FlatStyle = FlatStyle.Flat;
            this.btnOK.Location = new Point(620, 487);
            this.btnOK.Margin = new Padding(5, 10, 5, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Padding = new Padding(50, 5, 50, 5);
            this.btnOK.Size = new Size(143, 42);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // rtboxAbout
            // 
            this.rtboxAbout.BackColor = Color.FromArgb(32, 32, 32);
            this.rtboxAbout.BorderStyle = BorderStyle.None;
            this.rtboxAbout.Dock = DockStyle.Fill;
            this.rtboxAbout.ForeColor = Color.White;
            this.rtboxAbout.Location = new Point(5, 7);
            this.rtboxAbout.Margin = new Padding(3, 0, 3, 3);
            this.rtboxAbout.Name = "rtboxAbout";
            this.rtboxAbout.ReadOnly = true;
            this.rtboxAbout.Size = new Size(752, 419);
            this.rtboxAbout.TabIndex = 0;
            this.rtboxAbout.Text = "";
            this.rtboxAbout.LinkClicked += new LinkClickedEventHandler(this.rtboxAbout_LinkClicked);
            // 
            // tableAbout
            // 
            this.tableAbout.ColumnCount = 5;
            this.tableAbout.ColumnStyles.Add(new ColumnStyle());
            this.tableAbout.ColumnStyles.Add(new ColumnStyle());
            this.tableAbout.ColumnStyles.Add(new ColumnStyle());
            this.tableAbout.ColumnStyles.Add(new ColumnStyle());
            this.tableAbout.ColumnStyles.Add(new ColumnStyle());
            this.tableAbout.Controls.Add(this.btnOK, 4, 2);
            this.tableAbout.Controls.Add(this.panAbout, 0, 1);
            this.tableAbout.Controls.Add(this.btnLicense, 4, 0);
            this.tableAbout.Controls.Add(this.btnChanges, 2, 0);
            this.tableAbout.Controls.Add(this.btnHelp, 1, 0);
            this.tableAbout.Controls.Add(this.btnAbout, 0, 0);
            this.tableAbout.Controls.Add(this.btnCredits, 3, 0);
            this.tableAbout.Controls.Add(this.tableBtns, 0, 2);
            this.tableAbout.Dock = DockStyle.Fill;
            this.tableAbout.Location = new Point(5, 5);
            this.tableAbout.Name = "tableAbout";
            this.tableAbout.RowCount = 3;
            this.tableAbout.RowStyles.Add(new RowStyle());
            this.tableAbout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableAbout.RowStyles.Add(new RowStyle());
            this.tableAbout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableAbout.Size = new Size(768, 534);
            this.tableAbout.TabIndex = 11;
            // 
            // panAbout
            // 
            this.panAbout.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panAbout.BackColor = Color.FromArgb(32, 32, 32);
            this.tableAbout.SetColumnSpan(this.panAbout, 5);
            this.panAbout.Controls.Add(this.rtboxAbout);
            this.panAbout.Location = new Point(3, 43);
            this.panAbout.Margin = new Padding(3, 0, 3, 3);
            this.panAbout.Name = "panAbout";
            this.panAbout.Padding = new Padding(5, 7, 5, 5);
            this.panAbout.Size = new Size(762, 431);
            this.panAbout.TabIndex = 12;
            // 
            // btnLicense
            // 
            this.btnLicense.AutoSize = true;
            this.btnLicense.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnLicense.FlatAppearance.BorderSize = 0;
            this.btnLicense.FlatStyle = FlatStyle.Flat;
            this.btnLicense.Location = new Point(453, 3);
            this.btnLicense.Margin = new Padding(3, 3, 3, 0);
            this.btnLicense.Name = "btnLicense";
            this.btnLicense.Padding = new Padding(20, 5, 20, 5);
            this.btnLicense.Size = new Size(114, 40);
            this.btnLicense.TabIndex = 13;
            this.btnLicense.Text = "License";
            this.btnLicense.UseVisualStyleBackColor = true;
            this.btnLicense.Click += new EventHandler(this.btnLicense_Click);
            // 
            // btnChanges
            // 
            this.btnChanges.AutoSize = true;
            this.btnChanges.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnChanges.FlatAppearance.BorderSize = 0;
            this.btnChanges.FlatStyle = FlatStyle.Flat;
            this.btnChanges.Location = new Point(209, 3);
            this.btnChanges.Margin = new Padding(3, 3, 3, 0);
            this.btnChanges.Name = "btnChanges";
            this.btnChanges.Padding = new Padding(20, 5, 20, 5);
            this.btnChanges.Size = new Size(123, 40);
            this.btnChanges.TabIndex = 13;
            this.btnChanges.Text = "Changes";
            this.btnChanges.UseVisualStyleBackColor = true;
            this.btnChanges.Click += new EventHandler(this.btnChanges_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.AutoSize = true;
            this.btnHelp.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.FlatStyle = FlatStyle.Flat;
            this.btnHelp.Location = new Point(111, 3);
            this.btnHelp.Margin = new Padding(3, 3, 3, 0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Padding = new Padding(20, 5, 20, 5);
            this.btnHelp.Size = new Size(92, 40);
            this.btnHelp.TabIndex = 13;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // btnAbout
            // 
            this.btnAbout.AutoSize = true;
            this.btnAbout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnAbout.FlatAppearance.BorderSize = 0;
            this.btnAbout.FlatStyle = FlatStyle.Flat;
            this.btnAbout.Location = new Point(3, 3);
            this.btnAbout.Margin = new Padding(3, 3, 3, 0);
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Padding = new Padding(20, 5, 20, 5);
            this.btnAbout.Size = new Size(102, 40);
            this.btnAbout.TabIndex = 12;
            this.btnAbout.Text = "About";
            this.btnAbout.UseVisualStyleBackColor = true;
            this.btnAbout.Click += new EventHandler(this.btnAbout_Click);
            // 
            // btnCredits
            // 
            this.btnCredits.AutoSize = true;
            this.btnCredits.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnCredits.FlatAppearance.BorderSize = 0;
            this.btnCredits.FlatStyle = FlatStyle.Flat;
            this.btnCredits.Location = new Point(338, 3);
            this.btnCredits.Margin = new Padding(3, 3, 3, 0);
            this.btnCredits.Name = "btnCredits";
            this.btnCredits.Padding = new Padding(20, 5, 20, 5);
            this.btnCredits.Size = new Size(109, 40);
            this.btnCredits.TabIndex = 13;
            this.btnCredits.Text = "Credits";
            this.btnCredits.UseVisualStyleBackColor = true;
            this.btnCredits.Click += new EventHandler(this.btnCredits_Click);
            // 
            // tableBtns
            // 
            this.tableBtns.Anchor = AnchorStyles.Left;
            this.tableBtns.AutoSize = true;
            this.tableBtns.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableBtns.ColumnCount = 3;
            this.tableAbout.SetColumnSpan(this.tableBtns, 4);
            this.tableBtns.ColumnStyles.Add(new ColumnStyle());
            this.tableBtns.ColumnStyles.Add(new ColumnStyle());
            this.tableBtns.ColumnStyles.Add(new ColumnStyle());
            this.tableBtns.Controls.Add(this.btnSettings, 0, 0);
            this.tableBtns.Controls.Add(this.btnUpdate, 2, 0);
            this.tableBtns.Controls.Add(this.btnAppData, 1, 0);
            this.tableBtns.Location = new Point(3, 481);
            this.tableBtns.Name = "tableBtns";
            this.tableBtns.RowCount = 1;
            this.tableBtns.RowStyles.Add(new RowStyle());
            this.tableBtns.Size = new Size(412, 48);
            this.tableBtns.TabIndex = 15;
            // 
            // btnSettings
            // 
            this.btnSettings.AutoSize = true;
            this.btnSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnSettings.FlatStyle = FlatStyle.Flat;
            this.btnSettings.Location = new Point(3, 3);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Padding = new Padding(5);
            this.btnSettings.Size = new Size(43, 42);
            this.btnSettings.TabIndex = 15;
            this.btnSettings.Text = "...";
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new EventHandler(this.btnOpenSettings_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.AutoSize = true;
            this.btnUpdate.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnUpdate.FlatStyle = FlatStyle.Flat;
            this.btnUpdate.Location = new Point(238, 3);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Padding = new Padding(10, 5, 10, 5);
            this.btnUpdate.Size = new Size(171, 42);
            this.btnUpdate.TabIndex = 14;
            this.btnUpdate.Text = "Check for updates";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new EventHandler(this.btnUpdate_Click);
            // 
            // btnAppData
            // 
            this.btnAppData.AutoSize = true;
            this.btnAppData.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnAppData.FlatStyle = FlatStyle.Flat;
            this.btnAppData.Location = new Point(52, 3);
            this.btnAppData.Name = "btnAppData";
            this.btnAppData.Padding = new Padding(20, 5, 20, 5);
            this.btnAppData.Size = new Size(180, 42);
            this.btnAppData.TabIndex = 1;
            this.btnAppData.Text = "Open data folder";
            this.btnAppData.UseVisualStyleBackColor = true;
            this.btnAppData.Click += new EventHandler(this.btnAppData_Click);
            // 
            // FormAbout
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(48, 48, 48);
            this.ClientSize = new Size(778, 544);
            this.Controls.Add(this.tableAbout);
            this.ForeColor = Color.White;
            this.Margin = new Padding(4, 5, 4, 5);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(800, 500);
            this.Name = "FormAbout";
            this.Padding = new Padding(5);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Shown += new EventHandler(this.FormAbout_Shown);
            this.Resize += new EventHandler(this.FormAbout_Resize);
            this.tableAbout.ResumeLayout(false);
            this.tableAbout.PerformLayout();
            this.panAbout.ResumeLayout(false);
            this.tableBtns.ResumeLayout(false);
            this.tableBtns.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
