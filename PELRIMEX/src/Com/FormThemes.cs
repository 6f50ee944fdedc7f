/*
 * A theme editor dialog in which each grid lists colour properties one per row, with the property
 * name in the first cell and the colour shown as the back colour of the second cell. Clicking a
 * row in the button or check-button grid runs SetColor. SetColor writes the picked colour straight
 * into a static colour field, saves everything as a temporary theme and refreshes the UI. The Save
 * button stores the current colours under the typed name, clears the edited flag and removes the
 * temporary theme file. The form, label, menu and grid-colour grids only react to hovering; their
 * click handlers do nothing for any row.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using PELRIMEX.Interface;
using PELRIMEX.IO;
using PELRIMEX.Translate;

namespace PELRIMEX.Com {
	internal partial class FormThemes : Form {
		//-------------------------------------------------------------------
		protected override CreateParams CreateParams {
			[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
			get {
				CreateParams cp = base.CreateParams;
				// 0x02000000 is the Win32 WS_EX_COMPOSITED extended style, which paints the window
				// and its children bottom-to-top with double buffering and so reduces flicker when
				// the grids repaint.
				cp.ExStyle |= 0x02000000;
				return cp;
			}
		}
		//-------------------------------------------------------------------
		private readonly FormUI UIForm;
		/// <summary>
		/// Used both as a file name under Sett.ThemesPath, with ".dat" added, and as the value of
		/// Sett.Theme while edits are unsaved.
		/// </summary>
		private const string TempTheme = "Temporary theme";

		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		internal FormThemes(FormUI formUI) {
			// The lines below use the designer controls, so they depend on this call having run
			// InitializeComponent, which is passed in as a delegate.
			Forms.Set(this, InitializeComponent, null, SaveBounds.None, false);
			this.UIForm = formUI;

			//-------------------------------------------------------------------
			Grid.Add(gridBtn, false, false, 8, Grid.EmptyUpdater, null, true);
			Grid.Add(gridCBtn, false, false, 10, Grid.EmptyUpdater, null, true);
			Grid.Add(gridForm, false, false, 5, Grid.EmptyUpdater, null, true);
			Grid.Add(gridLab, false, false, 4, Grid.EmptyUpdater, null, true);
			Grid.Add(gridMenu, false, false, 6, Grid.EmptyUpdater, null, true);
			Grid.Add(gridGrid, false, false, 17, Grid.EmptyUpdater, null, true);
			// Save takes the trimmed name from the text box. Only a successful save clears the
			// edited flag, makes the name current, deletes the temporary file and rebuilds the
			// theme menu. On failure the temporary theme stays current.
			Btn.Add(new Button[] { btnSave },
				() => {
					// Moves focus off the clicked button onto the panel before doing any work.
					tableTheme.Focus();
					String theme = tboxTheme.Text.Trim();
					if(UI.SaveTheme(theme, false)) {
						UI.ThemeEdited = false;
						Sett.Theme = theme;
						// Err.Silent keeps a missing temporary file from being reported, for
						// example when Save is pressed without any edits.
						Files.Delete($"{Sett.ThemesPath}{TempTheme}.dat", Err.Silent);
						UIForm.InitMenuTheme(true);
					}
				});
			// The first action uses btnTheme and matches the first button in the array; the second
			// opens the themes folder.
			CBtn.Add(new Button[] { btnTheme, btnOpenFolder },
				() => {
					tableTheme.Focus();
					UIForm.MenuTheme.ShowOnBottomCentered(btnTheme);
				},
				() => {
					tableTheme.Focus();
					// The folder is created or confirmed first and is opened only if that
					// succeeds; both steps report errors in a dialog.
					if(Folders.Create(Sett.ThemesPath, Err.Dialog)) {
						Run.OpenPath(Sett.ThemesPath, Err.Dialog, true);
					}
				});
			TBox.Add(new TextBox[] { tboxTheme });
			//-------------------------------------------------------------------
			btnTheme.Text = (Str.IsEmpty(Sett.Theme) ? Trans.Get("Default theme") : Sett.Theme) + Str.ArrowDown;
			// The save name starts as a translated suggestion, not as the current theme name.
			tboxTheme.Text = Trans.Get("User theme");
			UpGrids();
			//-------------------------------------------------------------------
			AutoSizeMode = AutoSizeMode.GrowOnly;
			tableTheme.Dock = DockStyle.Fill;
		}
		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		private void FormThemes_Shown(object sender, EventArgs e) {
			tableTheme.Focus();
			// Runs once the form is visible, so layout has already placed tableTheme and tableMid.
			UI.SetMoveForm(this, tableTheme, tableMid);
		}
		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		internal void UpGrids() {
			gridBtn.SuspendLayout();
			gridBtn.Rows[0].Cells[0].Value = "Btn.ForeColorEnabled";
			gridBtn.Rows[0].Cells[1].Style.BackColor = BtnColors.ForeColorEnabled;
			gridBtn.Rows[1].Cells[0].Value = "Btn.ForeColorDisabled";
			gridBtn.Rows[1].Cells[1].Style.BackColor = BtnColors.ForeColorDisabled;
			gridBtn.Rows[2].Cells[0].Value = "Btn.BackColor";
			gridBtn.Rows[2].Cells[1].Style.BackColor = BtnColors.BackColor;
			gridBtn.Rows[3].Cells[0].Value = "Btn.MouseDownBackColor";
			gridBtn.Rows[3].Cells[1].Style.BackColor = BtnColors.MouseDownBackColor;
			gridBtn.Rows[4].Cells[0].Value = "Btn.MouseOverBackColorEnabled";
			gridBtn.Rows[4].Cells[1].Style.BackColor = BtnColors.MouseOverBackColorEnabled;
			gridBtn.Rows[5].Cells[0].Value = "Btn.MouseOverBackColorDisabled";
			gridBtn.Rows[5].Cells[1].Style.BackColor = BtnColors.MouseOverBackColorDisabled;
			gridBtn.Rows[6].Cells[0].Value = "Btn.BorderColorEnabled";
			gridBtn.Rows[6].Cells[1].Style.BackColor = BtnColors.BorderColorEnabled;
			gridBtn.Rows[7].Cells[0].Value = "Btn.BorderColorDisabled";
			gridBtn.Rows[7].Cells[1].Style.BackColor = BtnColors.BorderColorDisabled;
			gridBtn.ResumeLayout();

			gridCBtn.SuspendLayout();
			gridCBtn.Rows[0].Cells[0].Value = "CBtn.ForeColorEnabled";
			gridCBtn.Rows[0].Cells[1].Style.BackColor = CBtnColors.ForeColorEnabled;
			gridCBtn.Rows[1].Cells[0].Value = "CBtn.ForeColorDisabled";
			gridCBtn.Rows[1].Cells[1].Style.BackColor = CBtnColors.ForeColorDisabled;
			gridCBtn.Rows[2].Cells[0].Value = "CBtn.BackColor";
			gridCBtn.Rows[2].Cells[1].Style.BackColor = CBtnColors.BackColor;
			gridCBtn.Rows[3].Cells[0].Value = "CBtn.MouseDownBackColor";
			gridCBtn.Rows[3].Cells[1].Style.BackColor = CBtnColors.MouseDownBackColor;
			gridCBtn.Rows[4].Cells[0].Value = "CBtn.MouseOverBackColorEnabled";
			gridCBtn.Rows[4].Cells[1].Style.BackColor = CBtnColors.MouseOverBackColorEnabled;
			gridCBtn.Rows[5].Cells[0].Value = "CBtn.MouseOverBackColorDisabled";
			gridCBtn.Rows[5].Cells[1].Style.BackColor = CBtnColors.MouseOverBackColorDisabled;
			gridCBtn.Rows[6].Cells[0].Value = "CBtn.BorderColorEnabled";
			gridCBtn.Rows[6].Cells[1].Style.BackColor = CBtnColors.BorderColorEnabled;
			gridCBtn.Rows[7].Cells[0].Value = "CBtn.BorderColorDisabled";
			gridCBtn.Rows[7].Cells[1].Style.BackColor = CBtnColors.BorderColorDisabled;
			gridCBtn.Rows[8].Cells[0].Value = "CBtn.BorderColorCheckedEnabled";
			gridCBtn.Rows[8].Cells[1].Style.BackColor = CBtnColors.BorderColorCheckedEnabled;
			gridCBtn.Rows[9].Cells[0].Value = "CBtn.BorderColorCheckedDisabled";
			gridCBtn.Rows[9].Cells[1].Style.BackColor = CBtnColors.BorderColorCheckedDisabled;
			gridCBtn.ResumeLayout();

			gridForm.SuspendLayout();
			gridForm.ResumeLayout();

			gridLab.SuspendLayout();
			gridLab.ResumeLayout();

			gridMenu.SuspendLayout();
			gridMenu.ResumeLayout();

			gridGrid.SuspendLayout();
			gridGrid.ResumeLayout();
		}
		//-------------------------------------------------------------------
		private void SetColor(DataGridViewCell cell, ref Color color) {
			if(UI.AskColor(ref color)) {
				cell.Style.BackColor = color;
				// Every confirmed pick re-saves the temporary theme, but only the first successful
				// save after a clean state switches Sett.Theme and rebuilds the menu. For example,
				// the first edit sets ThemeEdited to true and rebuilds the menu. The second edit
				// only saves. After Save resets the flag, the next edit rebuilds the menu again.
				if(UI.SaveTheme(TempTheme, true) && !UI.ThemeEdited) {
					UI.ThemeEdited = true;
					Sett.Theme = TempTheme;
					UIForm.InitMenuTheme(true);
				}
				// Applied whether or not the temporary save succeeded, so the new colour shows on
				// screen even if it was not written.
				UI.UpdateTheme(null);
			}
		}
		//-------------------------------------------------------------------
		private void OnMouseLeave(DataGridView grid) {
			// Resets the first cell of every row, not only the row just left. This clears any
			// highlight that a missed leave event might have left behind. An empty grid does
			// nothing.
			for(int index = 0, len = grid.RowCount; index < len; index++) {
				DataGridViewRow row = grid.Rows[index];
				// Reference comparison skips rows that already hold the shared default style,
				// avoiding needless style assignments and repaints.
				if(row.Cells[0].Style != Grid.DefaultStyle)
					row.Cells[0].Style = Grid.DefaultStyle;
			}
		}

		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		private void gridBtn_CellClick(object sender, DataGridViewCellEventArgs e) {
			// Any column of a row picks the colour, since only RowIndex is checked. Header clicks
			// give -1 and match no case.
			switch(e.RowIndex) {
				case 0: //BtnColors.ForeColorEnabled
					SetColor(gridBtn.Rows[e.RowIndex].Cells[1],
						ref BtnColors.ForeColorEnabled);
					break;
				case 1: //BtnColors.ForeColorDisabled
					SetColor(gridBtn.Rows[e.RowIndex].Cells[1],
						ref BtnColors.ForeColorDisabled);
					break;
				case 2: //BtnColors.BackColor
					SetColor(gridBtn.Rows[e.RowIndex].Cells[1],
						ref BtnColors.BackColor);
					break;
				case 3: //BtnColors.MouseDownBackColor
					SetColor(gridBtn.Rows[e.RowIndex].Cells[1],
						ref BtnColors.MouseDownBackColor);
					break;
				case 4: //BtnColors.MouseOverBackColorEnabled
					SetColor(gridBtn.Rows[e.RowIndex].Cells[1],
						ref BtnColors.MouseOverBackColorEnabled);
					break;
				case 5: //BtnColors.MouseOverBackColorDisabled
					SetColor(gridBtn.Rows[e.RowIndex].Cells[1],
						ref BtnColors.MouseOverBackColorDisabled);
					break;
				case 6: //BtnColors.BorderColorEnabled
					SetColor(gridBtn.Rows[e.RowIndex].Cells[1],
						ref BtnColors.BorderColorEnabled);
					break;
				case 7: //BtnColors.BorderColorDisabled
					SetColor(gridBtn.Rows[e.RowIndex].Cells[1],
						ref BtnColors.BorderColorDisabled);
					break;
			}
		}
		private void gridBtn_CellMouseEnter(object sender, DataGridViewCellEventArgs e) {
			// Only the name cell is highlighted; the swatch cell keeps its colour so the highlight
			// never hides it.
			gridBtn.Rows[e.RowIndex].Cells[0].Style = Grid.HoverBackStyle;
		}
		private void gridBtn_CellMouseLeave(object sender, DataGridViewCellEventArgs e) {
			OnMouseLeave(gridBtn);
		}

		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		private void gridCBtn_CellClick(object sender, DataGridViewCellEventArgs e) {
			switch(e.RowIndex) {
				case 0: //CBtnColors.ForeColorEnabled
					SetColor(gridCBtn.Rows[e.RowIndex].Cells[1],
						ref CBtnColors.ForeColorEnabled);
					break;
				case 1: //CBtnColors.ForeColorDisabled
					SetColor(gridCBtn.Rows[e.RowIndex].Cells[1],
						ref CBtnColors.ForeColorDisabled);
					break;
				case 2: //CBtnColors.BackColor
					SetColor(gridCBtn.Rows[e.RowIndex].Cells[1],
						ref CBtnColors.BackColor);
					break;
				case 3: //CBtnColors.MouseDownBackColor
					SetColor(gridCBtn.Rows[e.RowIndex].Cells[1],
						ref CBtnColors.MouseDownBackColor);
					break;
				case 4: //CBtnColors.MouseOverBackColorEnabled
					SetColor(gridCBtn.Rows[e.RowIndex].Cells[1],
						ref CBtnColors.MouseOverBackColorEnabled);
					break;
				case 5: //CBtnColors.MouseOverBackColorDisabled
					SetColor(gridCBtn.Rows[e.RowIndex].Cells[1],
						ref CBtnColors.MouseOverBackColorDisabled);
					break;
				case 6: //CBtnColors.BorderColorEnabled
					SetColor(gridCBtn.Rows[e.RowIndex].Cells[1],
						ref CBtnColors.BorderColorEnabled);
					break;
				case 7: //CBtnColors.BorderColorDisabled
					SetColor(gridCBtn.Rows[e.RowIndex].Cells[1],
						ref CBtnColors.BorderColorDisabled);
					break;
				case 8: //CBtnColors.BorderColorCheckedEnabled
					SetColor(gridCBtn.Rows[e.RowIndex].Cells[1],
						ref CBtnColors.BorderColorCheckedEnabled);
					break;
				case 9: //CBtnColors.BorderColorCheckedDisabled
					SetColor(gridCBtn.Rows[e.RowIndex].Cells[1],
						ref CBtnColors.BorderColorCheckedDisabled);
					break;
			}
		}
		private void gridCBtn_CellMouseEnter(object sender, DataGridViewCellEventArgs e) {
			gridCBtn.Rows[e.RowIndex].Cells[0].Style = Grid.HoverBackStyle;
		}
		private void gridCBtn_CellMouseLeave(object sender, DataGridViewCellEventArgs e) {
			OnMouseLeave(gridCBtn);
		}

		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		private void gridForm_CellClick(object sender, DataGridViewCellEventArgs e) {
			switch(e.RowIndex) {
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					break;
				case 4:
					break;
			}
		}
		private void gridForm_CellMouseEnter(object sender, DataGridViewCellEventArgs e) {
			gridForm.Rows[e.RowIndex].Cells[0].Style = Grid.HoverBackStyle;
		}
		private void gridForm_CellMouseLeave(object sender, DataGridViewCellEventArgs e) {
			OnMouseLeave(gridForm);
		}

		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		private void gridLab_CellClick(object sender, DataGridViewCellEventArgs e) {
			switch(e.RowIndex) {
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					break;
			}
		}
		private void gridLab_CellMouseEnter(object sender, DataGridViewCellEventArgs e) {
			gridLab.Rows[e.RowIndex].Cells[0].Style = Grid.HoverBackStyle;
		}
		private void gridLab_CellMouseLeave(object sender, DataGridViewCellEventArgs e) {
			OnMouseLeave(gridLab);
		}

		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		private void gridMenu_CellClick(object sender, DataGridViewCellEventArgs e) {
			switch(e.RowIndex) {
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					break;
				case 4:
					break;
				case 5:
					break;
			}
		}
		private void gridMenu_CellMouseEnter(object sender, DataGridViewCellEventArgs e) {
			gridMenu.Rows[e.RowIndex].Cells[0].Style = Grid.HoverBackStyle;
		}
		private void gridMenu_CellMouseLeave(object sender, DataGridViewCellEventArgs e) {
			OnMouseLeave(gridMenu);
		}

		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		private void gridGrid_CellClick(object sender, DataGridViewCellEventArgs e) {
			switch(e.RowIndex) {
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					break;
				case 4:
					break;
				case 5:
					break;
				case 6:
					break;
				case 7:
					break;
				case 8:
					break;
				case 9:
					break;
				case 10:
					break;
				case 11:
					break;
				case 12:
					break;
				case 13:
					break;
				case 14:
					break;
				case 15:
					break;
			}
		}
		private void gridGrid_CellMouseEnter(object sender, DataGridViewCellEventArgs e) {
			gridGrid.Rows[e.RowIndex].Cells[0].Style = Grid.HoverBackStyle;
		}
		private void gridGrid_CellMouseLeave(object sender, DataGridViewCellEventArgs e) {
			OnMouseLeave(gridGrid);
		}
	}
}
