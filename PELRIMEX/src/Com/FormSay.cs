using PELRIMEX.Interface;
using PELRIMEX.Translate;
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace PELRIMEX.Com
{
    /// <summary>
    /// Message, question and retry dialog behind UI.Say, UI.Ask and UI.Retry. OK gives
    /// DialogResult.OK and No gives DialogResult.No; closing it any other way gives Cancel.
    /// </summary>
    internal class FormSay : Form
    {
        private readonly bool Alert;

        private TableLayoutPanel tableSay;
        private RichTextBox rtboxSay;
        private Button btnOK;
        private Button btnNo;

        /// <param name="text">Message shown in a read-only, scrollable box.</param>
        /// <param name="critical">Shows the text in the error colours.</param>
        /// <param name="alert">Plays a sound and keeps the window on top when shown.</param>
        /// <param name="messageOnly">Only an OK button; otherwise OK and No.</param>
        /// <param name="coverParent">Centres over the active form instead of the screen.</param>
        /// <param name="okBtnText">Caption of the OK button, translated; null gives "OK".</param>
        /// <param name="modal">False for a window opened with Show, which then shows in the taskbar
        /// and disposes of itself when closed.</param>
        internal FormSay(string text, bool critical, bool alert, bool messageOnly, bool coverParent, string okBtnText, bool modal)
        {
            // Forms.Set gives FormSay no disposal cleanup, so the controls are styled without
            // being registered, as in FormAbout.
            Forms.Set(this, InitializeComponent, null, SaveBounds.None, false);
            Alert = alert;

            rtboxSay.Text = text;
            if (critical)
            {
                rtboxSay.ForeColor = LabColors.ErrorForeColor;
                rtboxSay.BackColor = LabColors.ErrorBackColor;
            }
            else RTBox.Set(rtboxSay);

            if (okBtnText != null) btnOK.Text = okBtnText;
            if (messageOnly)
            {
                btnNo.Visible = false;
                CancelButton = btnOK;
            }
            else CancelButton = btnNo;
            Btn.Enable(btnOK, btnNo);
            Trans.Set(btnOK, btnNo);

            // The box grows with the text up to half the screen height; longer texts scroll.
            Rectangle area = Screen.FromPoint(Cursor.Position).WorkingArea;
            int textHeight = TextRenderer.MeasureText(text ?? Str.Empty, Font, new Size(rtboxSay.Width, 0), TextFormatFlags.WordBreak).Height;
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + Math.Min(Math.Max(textHeight - rtboxSay.Height, 0), area.Height / 2));

            Form parent = coverParent ? ActiveForm : null;
            StartPosition = FormStartPosition.Manual;
            Bounds = Rect.CenterToPoint(Bounds, Rect.GetCenterPoint(parent != null ? parent.Bounds : area));

            ShowInTaskbar = !modal;
            if (!modal) FormClosed += (sender, e) => Dispose();
        }

        private void FormSay_Shown(object sender, EventArgs e)
        {
            if (Alert)
            {
                TopMost = true;
                Activate();
                SystemSounds.Exclamation.Play();
            }
            btnOK.Focus();
            UI.SetMoveForm(this, tableSay);
        }

        /// <summary>
        /// A modal form closes when DialogResult is set; one opened with Show has to be closed.
        /// </summary>
        private void SetResult(DialogResult result)
        {
            DialogResult = result;
            if (!Modal) Close();
        }

        private void btnOK_Click(object sender, EventArgs e) => SetResult(DialogResult.OK);

        private void btnNo_Click(object sender, EventArgs e) => SetResult(DialogResult.No);

        private void InitializeComponent()
        {
            this.tableSay = new TableLayoutPanel();
            this.rtboxSay = new RichTextBox();
            this.btnOK = new Button();
            this.btnNo = new Button();
            this.tableSay.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableSay
            // 
            this.tableSay.ColumnCount = 3;
            this.tableSay.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableSay.ColumnStyles.Add(new ColumnStyle());
            this.tableSay.ColumnStyles.Add(new ColumnStyle());
            this.tableSay.Controls.Add(this.rtboxSay, 0, 0);
            this.tableSay.Controls.Add(this.btnOK, 1, 1);
            this.tableSay.Controls.Add(this.btnNo, 2, 1);
            this.tableSay.Dock = DockStyle.Fill;
            this.tableSay.Location = new Point(10, 10);
            this.tableSay.Name = "tableSay";
            this.tableSay.RowCount = 2;
            this.tableSay.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableSay.RowStyles.Add(new RowStyle());
            this.tableSay.Size = new Size(580, 180);
            this.tableSay.TabIndex = 0;
            // 
            // rtboxSay
            // 
            this.tableSay.SetColumnSpan(this.rtboxSay, 3);
            this.rtboxSay.BackColor = Color.FromArgb(32, 32, 32);
            this.rtboxSay.BorderStyle = BorderStyle.None;
            this.rtboxSay.Dock = DockStyle.Fill;
            this.rtboxSay.ForeColor = Color.White;
            this.rtboxSay.Location = new Point(3, 3);
            this.rtboxSay.Name = "rtboxSay";
            this.rtboxSay.ReadOnly = true;
            this.rtboxSay.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.rtboxSay.Size = new Size(574, 120);
            this.rtboxSay.TabIndex = 2;
            this.rtboxSay.TabStop = false;
            this.rtboxSay.Text = "";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Right;
            this.btnOK.AutoSize = true;
            this.btnOK.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnOK.FlatStyle = FlatStyle.Flat;
            this.btnOK.Margin = new Padding(5, 10, 5, 5);
            this.btnOK.MinimumSize = new Size(120, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Padding = new Padding(20, 5, 20, 5);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnNo
            // 
            this.btnNo.Anchor = AnchorStyles.Right;
            this.btnNo.AutoSize = true;
            this.btnNo.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnNo.FlatStyle = FlatStyle.Flat;
            this.btnNo.Margin = new Padding(5, 10, 5, 5);
            this.btnNo.MinimumSize = new Size(120, 0);
            this.btnNo.Name = "btnNo";
            this.btnNo.Padding = new Padding(20, 5, 20, 5);
            this.btnNo.TabIndex = 1;
            this.btnNo.Text = "No";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new EventHandler(this.btnNo_Click);
            // 
            // FormSay
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(48, 48, 48);
            this.ClientSize = new Size(600, 200);
            this.Controls.Add(this.tableSay);
            this.ForeColor = Color.White;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 200);
            this.Name = "FormSay";
            this.Padding = new Padding(10);
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Shown += new EventHandler(this.FormSay_Shown);
            this.tableSay.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
