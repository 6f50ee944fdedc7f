/*
 * Shows and edits where the app keeps its data and settings, and whether per user, AppData and
 * shared sync options apply. The constructor copies four values from Sett into fields, replaces
 * them through Sett.ReadAppSett and calls Up to draw them. Each button handler changes those
 * fields and calls Up, which forces dependent options off when their rules fail and redraws every
 * row. When shown, the form closes at once if the read failed or the app is unlicensed. On closing
 * it writes the four fields back through Sett.WriteAppSett, but only if the read succeeded.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELRIMEX.Translate;

namespace PELRIMEX.Com
{
    internal class FormSett : Form
    {
        /// <summary>
        /// True only when ReadAppSett succeeded; Shown and FormClosing both check it, so a failed
        /// read closes the form without writing anything.
        /// </summary>
        private readonly bool readAppSett;

        /// <summary>
        /// Working copy of the settings, seeded from Sett and replaced by the constructor after a
        /// successful read; changes reach storage only on closing.
        /// </summary>
        private bool PerUserSettings = Sett.PerUserSettings;
        private bool SyncSharedData = Sett.SyncSharedData;
        private bool AppDataSettings = Sett.AppDataSettings;
        private string RemoteAppPath = Sett.RemoteAppPath;

        /// <summary>
        /// Help text appended under the default location row in every state; its wording is passed
        /// through Trans.Get like the texts below.
        /// </summary>
        private readonly string AA = Trans.Get(
            "To share the app settings that all users need to access, between different Windows accounts when users " +
            "each have the app installed or placed in a different folder, set the same app data location for each " +
            "account user. The portable app can also update anytime when placed in a different folder for each user. " +
            "Otherwise, if the same executable is used by everyone, the preferred app data location can be set just "+
            "once, but app can update only when a single instance is running.");

        private readonly string BB = Trans.Get(
            "Ensures that user specific settings can be used and changed by Windows users independently. Disable per " +
            "user settings and restart the app, in case you need to change the default settings used for new Windows " +
            "account users, then enable it again.");

        private readonly string CC = Trans.Get(
            "Stores app settings specific to each Windows account user, in user's AppData folder. Any settings shared " +
            "between users will still be stored in the selected app data location.");

        private readonly string DD = Trans.Get(
            "AppData folder is currently virtualized, and only used for storing sensitive data.\r\n" +
            "External access to user settings in this location is only available when app runs portable.");

        /// <summary>
        /// Shown in place of the default path when no custom path is set.
        /// </summary>
        private readonly string EE = Trans.Get("Default location is currently being used.");

        private readonly string FF = Trans.Get("No settings available to sync between users.");

        private readonly string GG = Trans.Get("Enables live synchronization for app settings shared between " +
                                                "Windows users.");

        /// <summary>
        /// The registrations below use controls that InitializeComponent creates, so they come
        /// after Forms.Set, which is handed that method.
        /// </summary>
        internal FormSett()
        {
            // This call is required by Windows Form Designer.
            Interface.Forms.Set(this, InitializeComponent, Trans.Get("App data storage settings"));

            // Set label tags.
            Interface.Lab.Add(false, labAppPath, labAppPathDefault, labPerUserSettings, labSyncSharedData,
                              labAppDataSettings, labRestartApp);

            // Add action buttons.
            Interface.Btn.Add(new[] { btnAppPath }, w_btnAppPath);

            // Add checkable buttons.
            Interface.CBtn.Add(btnAppPathDefault, btnPerUserSettings, btnSyncSharedData, btnAppDataSettings);

            // Add work to checkable buttons.
            Interface.CBtn.AddWork(w_btnAppPathDefault, w_btnPerUserSettings, w_btnSyncSharedData,
                                   w_btnAppDataSettings);

            // Microsoft Store apps have virtual appdata location and internal access only.
            if (Sett.IsStoreApp) Interface.CBtn.Disable(btnAppDataSettings);

            // Modify default app settings.
            if (readAppSett = Sett.ReadAppSett(out var remoteAppPath,
                                               out var perUserSettings, out var syncSharedData, out var appDataSettings,
                                               Err.Dialog))
            {
                // The values read replace the Sett defaults only on success; otherwise the fields
                // keep their seeds and Up is never called.
                RemoteAppPath = remoteAppPath;
                PerUserSettings = perUserSettings;
                SyncSharedData = syncSharedData;
                AppDataSettings = appDataSettings;

                Up();
            }
        }

        private void FormSett_Shown(object sender, System.EventArgs e)
        {
            // A failed read closes the form before any focus or license check.
            if (!readAppSett)
            {
                Close();
                return;
            }

            tableSett.Focus();

            // Licensed users keep the form; others see the notice, and the form then closes.
            if (Sett.Licensed) Interface.UI.SetMoveFormRecursive(this, tableSett);
            else
            {
                Interface.UI.Say(Trans.Get("App data storage settings are only available with a paid license."), false,
                                 Err.Dialog);
                Close();
            }
        }

        /// <summary>
        /// Repaints the whole form on every size change.
        /// </summary>
        private void FormSett_Resize(object sender, System.EventArgs e) => Refresh();

        private void FormSett_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!readAppSett) return;

            // Cancel stays true while writing and is cleared only once WriteAppSett returns.
            e.Cancel = true;

            Sett.WriteAppSett(RemoteAppPath, PerUserSettings, SyncSharedData, AppDataSettings);

            e.Cancel = false;
        }

        /// <summary>
        /// An empty RemoteAppPath means the default location is in use.
        /// </summary>
        private bool NoRemote => Str.IsEmpty(RemoteAppPath);

        /// <summary>
        /// Refreshes UI state.
        /// </summary>
        private void Up()
        {
            // Order matters: per user settings are decided first, because the AppData and sync
            // rows below read PerUserSettings after it may have been forced off. Example: a Store
            // app on the default location ends with all three flags false.
            tableSett.SuspendLayout();

            Interface.CBtn.Set(btnAppPathDefault, NoRemote);

            labAppPath.Text = NoRemote ? Sett.DefaultAppPath : RemoteAppPath;

            // With a custom path this shows the default path plus AA; with none, EE plus AA.
            labAppPathDefault.Text = Str.Join(NoRemote ? EE : Sett.DefaultAppPath, Str.NLL, AA);

            // A Store app on the default location cannot use per user settings, so the flag and
            // its label are turned off.
            if (Sett.IsStoreApp && NoRemote)
            {
                Interface.CBtn.Set(btnPerUserSettings, false, false);
                labPerUserSettings.Enabled = PerUserSettings = false;
            }
            else
            {
                Interface.CBtn.Set(btnPerUserSettings, PerUserSettings);
                labPerUserSettings.Enabled = true;
            }

            labPerUserSettings.Text = BB;

            // AppData storage needs per user settings and a non-Store app; otherwise the flag is
            // cleared, not just hidden.
            if (Sett.IsStoreApp || !PerUserSettings)
            {
                Interface.CBtn.Set(btnAppDataSettings, false, false);
                labAppDataSettings.Enabled = AppDataSettings = false;
            }
            else
            {
                Interface.CBtn.Set(btnAppDataSettings, AppDataSettings);
                labAppDataSettings.Enabled = true;
            }

            // The AppData path is always shown; the text below it depends only on whether this is
            // a Store app.
            labAppDataSettings.Text = Str.Join(Sett.AppDataPath, Str.NLL, Sett.IsStoreApp ? DD : CC);

            // Sync needs Sett.UpSet, per user settings on, and not a Store app on the default
            // location.
            if (Sett.UpSet == null || !PerUserSettings || (Sett.IsStoreApp && NoRemote))
            {
                Interface.CBtn.Set(btnSyncSharedData, false, false);
                labSyncSharedData.Enabled = SyncSharedData = false;
            }
            else
            {
                Interface.CBtn.Set(btnSyncSharedData, SyncSharedData);
                labSyncSharedData.Enabled = true;
            }

            // The text depends only on Sett.UpSet, so it may say sync is available while the
            // button is off for other reasons.
            if (Sett.UpSet == null) labSyncSharedData.Text = FF;
            else labSyncSharedData.Text = GG;

            tableSett.ResumeLayout();
        }

        #region Work.

        /// <summary>
        /// Select app settings path.
        /// </summary>
        private void w_btnAppPath()
        {
            // The using block disposes the dialog on every path, including cancel.
            using (var browser = new FolderBrowserDialog())
            {
                browser.Description = Trans.Get("Select a location for storing user data and settings");
                // The browser starts at the path the form currently shows.
                browser.SelectedPath = NoRemote ? Sett.DefaultAppPath : RemoteAppPath;
                browser.ShowNewFolderButton = true;

                // Cancelling leaves every field and the UI unchanged.
                if (browser.ShowDialog() != DialogResult.OK) return;

                string path = Str.AddDS(browser.SelectedPath);

                // Choosing the default folder itself stores an empty path, so it counts as the
                // default location rather than a custom one.
                RemoteAppPath = Str.Equal(path, Sett.DefaultAppPath, true) ? Str.Empty : path;

                // A custom location turns both per user settings and sync on; Up clears them again
                // if the rules forbid them. The default folder turns both off, as its button does.
                SyncSharedData = PerUserSettings = !NoRemote; // Default setting for new custom path.

                Up();
            }
        }

        /// <summary>
        /// Switch between default and custom app settings path.
        /// </summary>
        private void w_btnAppPathDefault()
        {
            // Always resets to the default location, even if it is already in use.
            RemoteAppPath = Str.Empty;

            SyncSharedData = PerUserSettings = false; // All sync settings off for default path.

            Up();
        }

        /// <summary>
        /// Switch per user app settings.
        /// </summary>
        private void w_btnPerUserSettings()
        {
            // Sync follows per user settings: switching per user on also turns sync on, and Up
            // then clears sync again if Sett.UpSet is null.
            SyncSharedData = PerUserSettings = !PerUserSettings;
            Up();
        }

        /// <summary>
        /// Switch use appdata for app settings.
        /// </summary>
        private void w_btnAppDataSettings()
        {
            // Up forces this back to false when per user settings are off or on a Store app.
            AppDataSettings = !AppDataSettings;
            Up();
        }

        /// <summary>
        /// Switch sync shared app settings.
        /// </summary>
        private void w_btnSyncSharedData()
        {
            // Up clears this again when the sync rules in Up are not met.
            SyncSharedData = !SyncSharedData;
            Up();
        }

        #endregion

        #region Component Designer generated code.

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null)) components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableSett = new TableLayoutPanel();
            this.btnAppPath = new Button();
            this.labAppPath = new Label();
            this.labRestartApp = new Label();
            this.btnAppPathDefault = new Button();
            this.labAppPathDefault = new Label();
            this.labSyncSharedData = new Label();
            this.btnAppDataSettings = new Button();
            this.btnPerUserSettings = new Button();
            this.btnSyncSharedData = new Button();
            this.labPerUserSettings = new Label();
            this.labAppDataSettings = new Label();
            this.tableSett.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableSett
            // 
            this.tableSett.ColumnCount = 2;
            this.tableSett.ColumnStyles.Add(new ColumnStyle());
            this.tableSett.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableSett.Controls.Add(this.btnAppPath, 0, 0);
            this.tableSett.Controls.Add(this.labAppPath, 1, 0);
            this.tableSett.Controls.Add(this.labRestartApp, 1, 5);
            this.tableSett.Controls.Add(this.btnAppPathDefault, 0, 1);
            this.tableSett.Controls.Add(this.labAppPathDefault, 1, 1);
            this.tableSett.Controls.Add(this.labSyncSharedData, 1, 4);
            this.tableSett.Controls.Add(this.btnAppDataSettings, 0, 3);
            this.tableSett.Controls.Add(this.btnPerUserSettings, 0, 2);
            this.tableSett.Controls.Add(this.btnSyncSharedData, 0, 4);
            this.tableSett.Controls.Add(this.labPerUserSettings, 1, 2);
            this.tableSett.Controls.Add(this.labAppDataSettings, 1, 3);
            this.tableSett.Dock = DockStyle.Fill;
            this.tableSett.Location = new System.Drawing.Point(20, 20);
            this.tableSett.Name = "tableSett";
            this.tableSett.RowCount = 6;
            this.tableSett.RowStyles.Add(new RowStyle());
            this.tableSett.RowStyles.Add(new RowStyle());
            this.tableSett.RowStyles.Add(new RowStyle());
            this.tableSett.RowStyles.Add(new RowStyle());
            this.tableSett.RowStyles.Add(new RowStyle());
            this.tableSett.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableSett.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableSett.Size = new System.Drawing.Size(908, 524);
            this.tableSett.TabIndex = 11;
            // 
            // btnAppPath
            // 
            this.btnAppPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnAppPath.AutoSize = true;
            this.btnAppPath.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnAppPath.FlatStyle = FlatStyle.Flat;
            this.btnAppPath.Location = new System.Drawing.Point(3, 3);
            this.btnAppPath.Name = "btnAppPath";
            this.btnAppPath.Padding = new Padding(20, 5, 20, 5);
            this.btnAppPath.Size = new System.Drawing.Size(202, 42);
            this.btnAppPath.TabIndex = 14;
            this.btnAppPath.Text = "App data location";
            this.btnAppPath.UseVisualStyleBackColor = true;
            // 
            // labAppPath
            // 
            this.labAppPath.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labAppPath.AutoEllipsis = true;
            this.labAppPath.AutoSize = true;
            this.labAppPath.Location = new System.Drawing.Point(211, 0);
            this.labAppPath.Name = "labAppPath";
            this.labAppPath.Padding = new Padding(0, 12, 0, 12);
            this.labAppPath.Size = new System.Drawing.Size(694, 48);
            this.labAppPath.TabIndex = 13;
            // 
            // labRestartApp
            // 
            this.labRestartApp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labRestartApp.AutoEllipsis = true;
            this.labRestartApp.AutoSize = true;
            this.labRestartApp.Location = new System.Drawing.Point(211, 504);
            this.labRestartApp.Name = "labRestartApp";
            this.labRestartApp.Size = new System.Drawing.Size(694, 20);
            this.labRestartApp.TabIndex = 24;
            this.labRestartApp.Text = "Restart the app to use the new settings.";
            // 
            // btnAppPathDefault
            // 
            this.btnAppPathDefault.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnAppPathDefault.AutoSize = true;
            this.btnAppPathDefault.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnAppPathDefault.FlatStyle = FlatStyle.Flat;
            this.btnAppPathDefault.Location = new System.Drawing.Point(3, 51);
            this.btnAppPathDefault.Name = "btnAppPathDefault";
            this.btnAppPathDefault.Padding = new Padding(20, 5, 20, 5);
            this.btnAppPathDefault.Size = new System.Drawing.Size(202, 42);
            this.btnAppPathDefault.TabIndex = 16;
            this.btnAppPathDefault.Text = "Use default location";
            this.btnAppPathDefault.UseVisualStyleBackColor = true;
            // 
            // labAppPathDefault
            // 
            this.labAppPathDefault.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labAppPathDefault.AutoEllipsis = true;
            this.labAppPathDefault.AutoSize = true;
            this.labAppPathDefault.Location = new System.Drawing.Point(211, 48);
            this.labAppPathDefault.Name = "labAppPathDefault";
            this.labAppPathDefault.Padding = new Padding(0, 12, 0, 12);
            this.labAppPathDefault.Size = new System.Drawing.Size(694, 48);
            this.labAppPathDefault.TabIndex = 17;
            // 
            // labSyncSharedData
            // 
            this.labSyncSharedData.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labSyncSharedData.AutoEllipsis = true;
            this.labSyncSharedData.AutoSize = true;
            this.labSyncSharedData.Location = new System.Drawing.Point(211, 192);
            this.labSyncSharedData.Name = "labSyncGlobalData";
            this.labSyncSharedData.Padding = new Padding(0, 12, 0, 12);
            this.labSyncSharedData.Size = new System.Drawing.Size(694, 44);
            this.labSyncSharedData.TabIndex = 22;
            // 
            // btnAppDataSettings
            // 
            this.btnAppDataSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnAppDataSettings.AutoSize = true;
            this.btnAppDataSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnAppDataSettings.FlatStyle = FlatStyle.Flat;
            this.btnAppDataSettings.Location = new System.Drawing.Point(3, 147);
            this.btnAppDataSettings.Name = "btnAppDataSettings";
            this.btnAppDataSettings.Padding = new Padding(20, 5, 20, 5);
            this.btnAppDataSettings.Size = new System.Drawing.Size(202, 42);
            this.btnAppDataSettings.TabIndex = 21;
            this.btnAppDataSettings.Text = "Use AppData folder";
            this.btnAppDataSettings.UseVisualStyleBackColor = true;
            // 
            // btnPerUserSettings
            // 
            this.btnPerUserSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnPerUserSettings.AutoSize = true;
            this.btnPerUserSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnPerUserSettings.FlatStyle = FlatStyle.Flat;
            this.btnPerUserSettings.Location = new System.Drawing.Point(3, 99);
            this.btnPerUserSettings.Name = "btnPerUserSettings";
            this.btnPerUserSettings.Padding = new Padding(20, 5, 20, 5);
            this.btnPerUserSettings.Size = new System.Drawing.Size(202, 42);
            this.btnPerUserSettings.TabIndex = 18;
            this.btnPerUserSettings.Text = "Per user settings";
            this.btnPerUserSettings.UseVisualStyleBackColor = true;
            // 
            // btnSyncSharedData
            // 
            this.btnSyncSharedData.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnSyncSharedData.AutoSize = true;
            this.btnSyncSharedData.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnSyncSharedData.FlatStyle = FlatStyle.Flat;
            this.btnSyncSharedData.Location = new System.Drawing.Point(3, 195);
            this.btnSyncSharedData.Name = "btnSyncGlobalData";
            this.btnSyncSharedData.Padding = new Padding(20, 5, 20, 5);
            this.btnSyncSharedData.Size = new System.Drawing.Size(202, 42);
            this.btnSyncSharedData.TabIndex = 20;
            this.btnSyncSharedData.Text = "Sync shared data";
            this.btnSyncSharedData.UseVisualStyleBackColor = true;
            // 
            // labPerUserSettings
            // 
            this.labPerUserSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labPerUserSettings.AutoEllipsis = true;
            this.labPerUserSettings.AutoSize = true;
            this.labPerUserSettings.Location = new System.Drawing.Point(211, 96);
            this.labPerUserSettings.Name = "labPerUserSettings";
            this.labPerUserSettings.Padding = new Padding(0, 12, 0, 12);
            this.labPerUserSettings.Size = new System.Drawing.Size(694, 48);
            this.labPerUserSettings.TabIndex = 19;
            // 
            // labAppDataSettings
            // 
            this.labAppDataSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labAppDataSettings.AutoEllipsis = true;
            this.labAppDataSettings.AutoSize = true;
            this.labAppDataSettings.Location = new System.Drawing.Point(211, 144);
            this.labAppDataSettings.Name = "labAppDataSettings";
            this.labAppDataSettings.Padding = new Padding(0, 12, 0, 12);
            this.labAppDataSettings.Size = new System.Drawing.Size(694, 44);
            this.labAppDataSettings.TabIndex = 23;
            // 
            // FormSett
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.ClientSize = new System.Drawing.Size(948, 564);
            this.Controls.Add(this.tableSett);
            this.ForeColor = System.Drawing.Color.White;
            this.Margin = new Padding(4, 5, 4, 5);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(970, 620);
            this.Name = "FormSett";
            this.Padding = new Padding(20);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormClosing += FormSett_FormClosing;
            this.Shown += FormSett_Shown;
            this.Resize += FormSett_Resize;
            this.tableSett.ResumeLayout(false);
            this.tableSett.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Components.

        /// <summary>
        /// Buttons sit in column 0 and their labels in column 1, one option per row in rows 0 to 4;
        /// row 5 holds the restart note at the bottom.
        /// </summary>
        private TableLayoutPanel tableSett;

        private Label labAppPath;
        private Button btnAppPath;
        private Button btnAppPathDefault;
        private Label labAppPathDefault;

        private Button btnPerUserSettings;
        private Label labPerUserSettings;

        /// <summary>
        /// The AppData button and label sit in row 3, above the sync button and label in row 4,
        /// although they are declared after them.
        /// </summary>
        private Button btnSyncSharedData;
        private Button btnAppDataSettings;
        private Label labSyncSharedData;
        private Label labAppDataSettings;
        private Label labRestartApp;

        #endregion
    }
}
