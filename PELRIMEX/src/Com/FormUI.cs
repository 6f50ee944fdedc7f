/*
 * Fills the language and theme menus from the files in Sett.LangsPath and Sett.ThemesPath, and
 * keeps the Langs and Themes lists in the same order as the menu items, so a clicked item's index
 * gives its name. Each click or font choice goes straight to UI.Update or UI.UpdateTheme, and then
 * the button captions are refreshed from Sett. The settings in force when the form was built are
 * the fallback at closing. The theme editor opens modally from here and can reach MenuTheme and
 * the grids while open; the theme list is reloaded after it closes.
 */
using PELRIMEX.Interface;
using PELRIMEX.IO;
using PELRIMEX.Translate;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELRIMEX.Com
{
    /// <summary>
    /// Font, language and theme settings, opened by UI.ShowSettings. Every choice is applied at
    /// once through UI.Update, so Sett.Font, Sett.Lang and Sett.Theme already hold it when OK
    /// returns; closing any other way puts back the values the form started with.
    /// </summary>
    internal class FormUI : Form
    {
        /// <summary>
        /// Untranslated caption: InitializeComponent shows it as it is, and Up replaces it with its
        /// translation.
        /// </summary>
        private const string Title = "Appearance";

        /// <summary>
        /// Field initialisers run before the constructor body, so these hold the settings from
        /// before any choice made in this form.
        /// </summary>
        private readonly Font OldFont = Sett.Font;
        private readonly string OldLang = Sett.Lang;
        private readonly string OldTheme = Sett.Theme;

        /// <summary>
        /// Theme names in menu order; the first, empty, one is the default theme.
        /// </summary>
        private readonly List<string> Themes = new List<string>();
        /// <summary>
        /// Language file names without extension, in menu order; the first, empty, one is
        /// English, meaning no translation.
        /// </summary>
        private readonly List<string> Langs = new List<string>();

        /// <summary>
        /// Drop-down list of the themes in Sett.ThemesPath, also shown by FormThemes.
        /// </summary>
        internal MenuX MenuTheme;
        private MenuX MenuLang;
        /// <summary>
        /// The theme editor while it is open, so picking a theme can refresh its colour grids.
        /// </summary>
        private FormThemes FrmThemes;

        private TableLayoutPanel tableUI;
        private Label labFont;
        private Label labLang;
        private Label labTheme;
        private Button btnFont;
        private Button btnLang;
        private Button btnTheme;
        private Button btnEditThemes;
        private Button btnOK;
        private Button btnCancel;

        internal FormUI()
        {
            Forms.Set(this, InitializeComponent, null, SaveBounds.None, false);

            Lab.Add(false, labFont, labLang, labTheme);
            Btn.Add(btnEditThemes, btnOK, btnCancel);
            // These captions show the current choice and are set by Up.
            Btn.AddWithoutText(btnFont, btnLang, btnTheme);

            // InitMenuTheme sets the theme caption and Up sets the other two, because
            // Btn.AddWithoutText leaves all three buttons without text.
            InitMenuLang();
            InitMenuTheme(true);
            Up();
        }

        private void FormUI_Shown(object sender, EventArgs e)
        {
            tableUI.Focus();
            UI.SetMoveForm(this, tableUI);
        }

        private void FormUI_FormClosing(object sender, FormClosingEventArgs e)
        {
            // DialogResult is OK only when btnOK closed the form, by click or by Enter as
            // AcceptButton. Escape, Cancel or the close box apply font, language and theme back
            // together.
            if (DialogResult != DialogResult.OK) UI.Update(OldFont, OldLang, OldTheme, Err.Dialog);
            // The next colour change in the editor starts a new temporary theme.
            UI.ThemeEdited = false;
        }

        /// <summary>
        /// Refreshes the captions that show the current font and language, and the title.
        /// </summary>
        private void Up()
        {
            Text = Trans.Get(Title);
            btnFont.Text = Str.Join(Sett.Font.Name, ", ", Sett.Font.SizeInPoints.ToString(), " pt");
            // An empty Sett.Lang matches the empty first entry of Langs, which stands for English.
            btnLang.Text = (Str.IsEmpty(Sett.Lang) ? Trans.Get("English") : Sett.Lang) + Str.ArrowDown;
        }

        /// <summary>
        /// Lists the files with the given extension by name without extension, after an empty
        /// first entry.
        /// </summary>
        private static void GetNames(string dir, string extWithDot, List<string> names)
        {
            names.Clear();
            // The empty entry at index 0 keeps menu item i matched to names[i]. For example,
            // a.lang and b.lang give ["", "a", "b"]. If the folder cannot be read, errors are
            // silent and the list holds only this entry.
            names.Add(Str.Empty);
            if (Folders.GetFilesSorted(dir, extWithDot, out List<string> files, out int count, false, Err.Silent))
                for (int i = 0; i < count; i++) names.Add(Paths.GetNameWithoutExt(files[i]));
        }

        private void InitMenuLang()
        {
            GetNames(Sett.LangsPath, ".lang", Langs);
            MenuX.InitSuspend(ref MenuLang, this, true, out bool firstInit, MenuLang_ItemClicked);
            for (int i = 0, l = Langs.Count; i < l; i++)
                MenuLang.Items.Add(MenuX.NewItem(i == 0 ? Trans.Get("English") : Langs[i], Langs[i] == Sett.Lang, true, false));
            MenuX.EndSuspend(ref MenuLang, firstInit);
        }

        /// <summary>
        /// Checks the item of Sett.Theme and shows it on the theme button. With reload, the items
        /// are first rebuilt from the theme files, e.g. after the editor saved a new theme.
        /// </summary>
        internal void InitMenuTheme(bool reload)
        {
            // Without reload, the items are built only on the first call, while MenuTheme is still
            // null; later calls only update the checks and the caption.
            if (reload || MenuTheme == null)
            {
                GetNames(Sett.ThemesPath, ".dat", Themes);
                MenuX.InitSuspend(ref MenuTheme, this, true, out bool firstInit, MenuTheme_ItemClicked);
                for (int i = 0, l = Themes.Count; i < l; i++)
                    MenuTheme.Items.Add(MenuX.NewItem(i == 0 ? Trans.Get("Default theme") : Themes[i], false, true, false));
                MenuX.EndSuspend(ref MenuTheme, firstInit);
            }

            // This relies on MenuTheme having one item for each entry of Themes, in the same
            // order, since the loop above builds both together.
            for (int i = 0, l = Themes.Count; i < l; i++)
                MenuTheme.Item(i).Checked = Themes[i] == Sett.Theme;
            btnTheme.Text = (Str.IsEmpty(Sett.Theme) ? Trans.Get("Default theme") : Sett.Theme) + Str.ArrowDown;
        }

        private void MenuLang_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The index of the clicked item selects the language name; font and theme are passed
            // on unchanged.
            UI.Update(Sett.Font, Langs[MenuLang.ItemIndex(e)], Sett.Theme, Err.Dialog);
            // The menus are rebuilt, so their first items follow the new language, only after
            // this click has been handled, since the clicked menu is cleared.
            BeginInvoke(new MethodInvoker(() => { InitMenuLang(); InitMenuTheme(true); Up(); }));
        }

        private void MenuTheme_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Only when UpdateTheme returns true are the editor flag cleared and the open editor's
            // grids refreshed; the check marks are updated either way.
            if (UI.UpdateTheme(Themes[MenuTheme.ItemIndex(e)]))
            {
                UI.ThemeEdited = false;
                FrmThemes?.UpGrids();
            }
            // The theme names have not changed, so the menu is not rebuilt.
            InitMenuTheme(false);
        }

        private void btnFont_Click(object sender, EventArgs e)
        {
            tableUI.Focus();
            // The dialog starts with the current font. A new font is applied only on OK, after
            // which the caption is refreshed.
            using (FontDialog fd = new FontDialog { Font = Sett.Font, ShowEffects = false })
                if (fd.ShowDialog(this) == DialogResult.OK)
                {
                    UI.Update(fd.Font, Sett.Lang, Sett.Theme, Err.Dialog);
                    Up();
                }
        }

        private void btnLang_Click(object sender, EventArgs e)
        {
            tableUI.Focus();
            MenuLang.ShowOnBottomCentered(btnLang);
        }

        private void btnTheme_Click(object sender, EventArgs e)
        {
            tableUI.Focus();
            MenuTheme.ShowOnBottomCentered(btnTheme);
        }

        private void btnEditThemes_Click(object sender, EventArgs e)
        {
            tableUI.Focus();
            // FrmThemes stays set while the editor is open, so that MenuTheme_ItemClicked can
            // refresh it. After the using block disposes the editor, the field is cleared. The
            // list is then reloaded, because the editor may have saved new theme files.
            using (FrmThemes = new FormThemes(this)) FrmThemes.ShowDialog(this);
            FrmThemes = null;
            InitMenuTheme(true);
        }

        /// <summary>
        /// Row 4 takes all spare height, which keeps OK and Cancel at the bottom. Both buttons
        /// close the modal form through their DialogResult values.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableUI = new TableLayoutPanel();
            this.labFont = new Label();
            this.labLang = new Label();
            this.labTheme = new Label();
            this.btnFont = new Button();
            this.btnLang = new Button();
            this.btnTheme = new Button();
            this.btnEditThemes = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.tableUI.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableUI
            // 
            this.tableUI.ColumnCount = 3;
            this.tableUI.ColumnStyles.Add(new ColumnStyle());
            this.tableUI.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableUI.ColumnStyles.Add(new ColumnStyle());
            this.tableUI.Controls.Add(this.labFont, 0, 0);
            this.tableUI.Controls.Add(this.btnFont, 1, 0);
            this.tableUI.Controls.Add(this.labLang, 0, 1);
            this.tableUI.Controls.Add(this.btnLang, 1, 1);
            this.tableUI.Controls.Add(this.labTheme, 0, 2);
            this.tableUI.Controls.Add(this.btnTheme, 1, 2);
            this.tableUI.Controls.Add(this.btnEditThemes, 1, 3);
            this.tableUI.Controls.Add(this.btnOK, 1, 5);
            this.tableUI.Controls.Add(this.btnCancel, 2, 5);
            this.tableUI.SetColumnSpan(this.btnFont, 2);
            this.tableUI.SetColumnSpan(this.btnLang, 2);
            this.tableUI.SetColumnSpan(this.btnTheme, 2);
            this.tableUI.SetColumnSpan(this.btnEditThemes, 2);
            this.tableUI.Dock = DockStyle.Fill;
            this.tableUI.Location = new Point(10, 10);
            this.tableUI.Name = "tableUI";
            this.tableUI.RowCount = 6;
            this.tableUI.RowStyles.Add(new RowStyle());
            this.tableUI.RowStyles.Add(new RowStyle());
            this.tableUI.RowStyles.Add(new RowStyle());
            this.tableUI.RowStyles.Add(new RowStyle());
            this.tableUI.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableUI.RowStyles.Add(new RowStyle());
            this.tableUI.Size = new Size(520, 300);
            this.tableUI.TabIndex = 0;
            // 
            // labFont
            // 
            this.labFont.Anchor = AnchorStyles.Left;
            this.labFont.AutoSize = true;
            this.labFont.Name = "labFont";
            this.labFont.Text = "Font";
            // 
            // labLang
            // 
            this.labLang.Anchor = AnchorStyles.Left;
            this.labLang.AutoSize = true;
            this.labLang.Name = "labLang";
            this.labLang.Text = "Language";
            // 
            // labTheme
            // 
            this.labTheme.Anchor = AnchorStyles.Left;
            this.labTheme.AutoSize = true;
            this.labTheme.Name = "labTheme";
            this.labTheme.Text = "Theme";
            // 
            // btnFont
            // 
            this.btnFont.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.btnFont.FlatStyle = FlatStyle.Flat;
            this.btnFont.Margin = new Padding(10, 3, 3, 3);
            this.btnFont.Name = "btnFont";
            this.btnFont.Padding = new Padding(10, 5, 10, 5);
            this.btnFont.TabIndex = 0;
            this.btnFont.UseVisualStyleBackColor = true;
            this.btnFont.Click += new EventHandler(this.btnFont_Click);
            // 
            // btnLang
            // 
            this.btnLang.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.btnLang.FlatStyle = FlatStyle.Flat;
            this.btnLang.Margin = new Padding(10, 3, 3, 3);
            this.btnLang.Name = "btnLang";
            this.btnLang.Padding = new Padding(10, 5, 10, 5);
            this.btnLang.TabIndex = 1;
            this.btnLang.UseVisualStyleBackColor = true;
            this.btnLang.Click += new EventHandler(this.btnLang_Click);
            // 
            // btnTheme
            // 
            this.btnTheme.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.btnTheme.FlatStyle = FlatStyle.Flat;
            this.btnTheme.Margin = new Padding(10, 3, 3, 3);
            this.btnTheme.Name = "btnTheme";
            this.btnTheme.Padding = new Padding(10, 5, 10, 5);
            this.btnTheme.TabIndex = 2;
            this.btnTheme.UseVisualStyleBackColor = true;
            this.btnTheme.Click += new EventHandler(this.btnTheme_Click);
            // 
            // btnEditThemes
            // 
            this.btnEditThemes.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.btnEditThemes.FlatStyle = FlatStyle.Flat;
            this.btnEditThemes.Margin = new Padding(10, 3, 3, 3);
            this.btnEditThemes.Name = "btnEditThemes";
            this.btnEditThemes.Padding = new Padding(10, 5, 10, 5);
            this.btnEditThemes.TabIndex = 3;
            this.btnEditThemes.Text = "Edit themes";
            this.btnEditThemes.UseVisualStyleBackColor = true;
            this.btnEditThemes.Click += new EventHandler(this.btnEditThemes_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.FlatStyle = FlatStyle.Flat;
            this.btnOK.Margin = new Padding(5, 10, 5, 5);
            this.btnOK.MinimumSize = new Size(120, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Padding = new Padding(20, 5, 20, 5);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.Margin = new Padding(5, 10, 5, 5);
            this.btnCancel.MinimumSize = new Size(120, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new Padding(20, 5, 20, 5);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormUI
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(48, 48, 48);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(540, 320);
            this.Controls.Add(this.tableUI);
            this.ForeColor = Color.White;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(480, 300);
            this.Name = "FormUI";
            this.Padding = new Padding(10);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Title;
            this.FormClosing += new FormClosingEventHandler(this.FormUI_FormClosing);
            this.Shown += new EventHandler(this.FormUI_Shown);
            this.tableUI.ResumeLayout(false);
            this.tableUI.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
