/*
 * Registers DataGridViews and gives them one shared look, selection behaviour and size fitted to
 * their content. Add configures a grid and records it, with an optional updater and a panel, in
 * three parallel lists. A non-null updater marks the grid for text refresh, font changes and
 * resizing. The cell styles are static objects built by UpStyles from the current colors and font,
 * lazily on the first Add and again on each color update. Grids are then reassigned the new
 * objects. Under Mono, column widths are measured here instead of by the control, so that padding
 * fits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELRIMEX.Interface
{
	public static class Grid
	{
		/// <summary>
		/// Parallel lists: index i in each refers to the same grid, so Add and Cleanup must change
		/// all three together.
		/// </summary>
		private static readonly List<DataGridView> Grids        = new List<DataGridView>();
		private static readonly List<MethodInvoker> Updaters    = new List<MethodInvoker>();
		private static readonly List<Panel> Panels              = new List<Panel>();

		/// <summary>
		/// Stays null until the first Add or UpdateColors calls UpStyles; the other styles are
		/// derived from it.
		/// </summary>
		public static DataGridViewCellStyle DefaultStyle;
		public static DataGridViewCellStyle HeaderStyle;
		/// <summary>
		/// Each name ending in R is a copy of its base style aligned MiddleRight.
		/// </summary>
		public static DataGridViewCellStyle DefaultStyleR;

		public static DataGridViewCellStyle HoverBackStyle;
		public static DataGridViewCellStyle HoverBackStyleR;
		public static DataGridViewCellStyle RedTextStyle;
		public static DataGridViewCellStyle GreenTextStyle;
		public static DataGridViewCellStyle BlueTextStyle;
		public static DataGridViewCellStyle GrayTextStyle;
		public static DataGridViewCellStyle RedTextStyleR;
		public static DataGridViewCellStyle GreenTextStyleR;
		public static DataGridViewCellStyle BlueTextStyleR;
		public static DataGridViewCellStyle GrayTextStyleR;
		public static DataGridViewCellStyle RedBackStyle;
		public static DataGridViewCellStyle GreenBackStyle;
		public static DataGridViewCellStyle BlueBackStyle;
		public static DataGridViewCellStyle GrayBackStyle;
		public static DataGridViewCellStyle RedBackStyleR;
		public static DataGridViewCellStyle GreenBackStyleR;
		public static DataGridViewCellStyle BlueBackStyleR;
		public static DataGridViewCellStyle GrayBackStyleR;

		/// <summary>
		/// Horizontal padding is 5 + 10 = 15 pixels, which AutoSizeColumn adds to measured text
		/// under Mono.
		/// </summary>
		public static Padding Padd = new Padding(5, 2, 10, 2);

		/// <summary>
		/// Under Mono, AllCells columns are sized by AutoSizeColumn, since Mono's own measure leaves
		/// out the cell padding.
		/// </summary>
		private static readonly bool Mono = Type.GetType("Mono.Runtime") != null;

		/// <summary>
		/// Turns off row headers, user edits to rows and columns, tooltips and clipboard copy, and
		/// records the grid. It then fills any preset rows, applies the shared styles and sizes the
		/// grid when an updater is given.
		/// </summary>
		public static void Add(DataGridView grid, bool columnHeaders = true, bool showSelection = true, int rowCount = 0, MethodInvoker updater = null, Panel panelToHide = null, bool readOnly = true)
		{
			grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = grid.AllowUserToResizeRows = grid.EnableHeadersVisualStyles = grid.AllowUserToOrderColumns = grid.RowHeadersVisible = grid.ShowCellToolTips = false;
			grid.SelectionMode = showSelection ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect;
			// With showSelection false the grid uses cell selection but clears it on every change,
			// so nothing stays shown as selected.
			if(!showSelection)
				grid.SelectionChanged += (o, e) => { grid.ClearSelection(); };
			grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
			grid.ColumnHeadersVisible = columnHeaders;
			grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			grid.BorderStyle = BorderStyle.None;
			grid.StandardTab = true;
			grid.ReadOnly = readOnly;
			grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			grid.SuspendLayout();
			grid.ForeColor = GridColors.ForeColor;
			grid.BackgroundColor = GridColors.BackColor;
			grid.GridColor = GridColors.GridColor;
			lock(UI.Lock)
			{
				Grids.Add(grid);
				Updaters.Add(updater);
				Panels.Add(panelToHide);
			}
			// Rows can only be added once columns exist, so with no columns both the preset rows
			// and the first updater run are skipped.
			if(grid.ColumnCount > 0)
			{
				if(rowCount > 0)
					grid.Rows.Add(rowCount);
				updater?.Invoke();
			}
			grid.ResumeLayout();
			// Styles are built once, lazily, because they read the font and colors current at that
			// moment.
			if(DefaultStyle == null)
				UpStyles();
			grid.DefaultCellStyle = DefaultStyle;
			grid.ColumnHeadersDefaultCellStyle = HeaderStyle;
			// Sizing is tied to having an updater, the same flag UpdateSize and UpdateFonts use to
			// pick grids.
			if(updater != null)
				UpdateSize(grid);
			// Windows measures an AllCells column again when a value changes; Mono only at layout.
			if(Mono)
				grid.CellValueChanged += (sender, e) =>
				{
					if(grid.Columns[e.ColumnIndex].AutoSizeMode == DataGridViewAutoSizeColumnMode.AllCells)
						AutoSizeColumn(grid, grid.Columns[e.ColumnIndex]);
				};
			// A left click on empty space clears the selection. A right click on a cell in an
			// unselected row selects that row alone, leaving a selection that already includes it
			// untouched.
			grid.MouseDown += (sender, e) =>
			{
				if(e.Button == MouseButtons.Left)
				{
					if(grid.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.None)
						grid.ClearSelection();
				}
				else if(e.Button == MouseButtons.Right)
				{
					DataGridView.HitTestInfo t = grid.HitTest(e.X,e.Y);
					int rowIndex = t.RowIndex;
					if(t.Type == DataGridViewHitTestType.Cell && !grid.Rows[rowIndex].Selected)
					{
						grid.ClearSelection();
						grid.Rows[rowIndex].Selected = true;
					}
				}
			};
		}

		public static bool SelectionShown(DataGridView g) => g.SelectionMode == DataGridViewSelectionMode.FullRowSelect;

		/// <summary>
		/// DefaultStyle is built first under the lock and every other style is copied from it.
		/// Rebuilding creates new objects, so grids keep the old ones until they are reassigned.
		/// </summary>
		private static void UpStyles()
		{
			lock(UI.Lock)
			{
				DefaultStyle       = new DataGridViewCellStyle { Font = Sett.Font, ForeColor = GridColors.ForeColor,  BackColor = GridColors.BackColor,  SelectionForeColor = GridColors.SelectionForeColor,  SelectionBackColor = GridColors.SelectionBackColor,  Padding = Padd };
			}
			DefaultStyleR      = new DataGridViewCellStyle(DefaultStyle)      { Alignment = DataGridViewContentAlignment.MiddleRight };
			HeaderStyle        = new DataGridViewCellStyle(DefaultStyle)      { BackColor = GridColors.HeaderBackColor,        SelectionBackColor = GridColors.HeaderBackColor,        ForeColor = GridColors.HeaderForeColor };
			RedTextStyle       = new DataGridViewCellStyle(DefaultStyle)      { ForeColor = GridColors.RedForeColor,           SelectionForeColor = GridColors.RedForeColor };
			GreenTextStyle     = new DataGridViewCellStyle(DefaultStyle)      { ForeColor = GridColors.GreenForeColor,         SelectionForeColor = GridColors.GreenForeColor };
			BlueTextStyle      = new DataGridViewCellStyle(DefaultStyle)      { ForeColor = GridColors.BlueForeColor,          SelectionForeColor = GridColors.BlueForeColor };
			GrayTextStyle      = new DataGridViewCellStyle(DefaultStyle)      { ForeColor = GridColors.GrayForeColor,          SelectionForeColor = GridColors.GrayForeColor };
			HoverBackStyle     = new DataGridViewCellStyle(DefaultStyle)      { BackColor = GridColors.HoverBackColor,         SelectionBackColor = GridColors.HoverBackColor };
			RedBackStyle       = new DataGridViewCellStyle(DefaultStyle)      { BackColor = GridColors.RedBackColor,           SelectionBackColor = GridColors.RedBackColor };
			GreenBackStyle     = new DataGridViewCellStyle(DefaultStyle)      { BackColor = GridColors.GreenBackColor,         SelectionBackColor = GridColors.GreenBackColor };
			BlueBackStyle      = new DataGridViewCellStyle(DefaultStyle)      { BackColor = GridColors.BlueBackColor,          SelectionBackColor = GridColors.BlueBackColor };
			GrayBackStyle      = new DataGridViewCellStyle(DefaultStyle)      { BackColor = GridColors.GrayBackColor,          SelectionBackColor = GridColors.GrayBackColor };
			// The right-aligned copies are made after their base styles so they inherit those
			// colors.
			RedTextStyleR      = new DataGridViewCellStyle(RedTextStyle)      { Alignment = DataGridViewContentAlignment.MiddleRight };
			GreenTextStyleR    = new DataGridViewCellStyle(GreenTextStyle)    { Alignment = DataGridViewContentAlignment.MiddleRight };
			BlueTextStyleR     = new DataGridViewCellStyle(BlueTextStyle)     { Alignment = DataGridViewContentAlignment.MiddleRight };
			GrayTextStyleR     = new DataGridViewCellStyle(GrayTextStyle)     { Alignment = DataGridViewContentAlignment.MiddleRight };
			HoverBackStyleR    = new DataGridViewCellStyle(HoverBackStyle)    { Alignment = DataGridViewContentAlignment.MiddleRight };
			RedBackStyleR      = new DataGridViewCellStyle(RedBackStyle)      { Alignment = DataGridViewContentAlignment.MiddleRight };
			GreenBackStyleR    = new DataGridViewCellStyle(GreenBackStyle)    { Alignment = DataGridViewContentAlignment.MiddleRight };
			BlueBackStyleR     = new DataGridViewCellStyle(BlueBackStyle)     { Alignment = DataGridViewContentAlignment.MiddleRight };
			GrayBackStyleR     = new DataGridViewCellStyle(GrayBackStyle)     { Alignment = DataGridViewContentAlignment.MiddleRight };
		}

		/// <summary>
		/// Drops grids whose parent is gone; stepping i and iEnd back keeps the next entry from
		/// being skipped after a removal.
		/// </summary>
		internal static void Cleanup()
		{
			lock(UI.Lock)
			{
				for(int i = 0, iEnd = Grids.Count; i < iEnd; i++)
				{
					if(Grids[i].Parent == null)
					{
						Updaters.RemoveAt(i);
						Panels.RemoveAt(i);
						Grids.RemoveAt(i);
						i--;
						iEnd--;
					}
				}
			}
		}

		/// <summary>
		/// A no-op that can be passed as an updater so a grid counts as having one, and is resized
		/// and refonted, without any work running.
		/// </summary>
		public static void EmptyUpdater() { }

		/// <summary>
		/// Only grids on form f that have an updater are touched. Each cell's own style gets the
		/// form's font, then the grid is resized to fit it.
		/// </summary>
		internal static void UpdateFonts(Form f)
		{
			lock(UI.Lock)
			{
				int iEnd = Grids.Count;
				if(iEnd > 0)
				for(int i = 0; i < iEnd; i++)
				{
					DataGridView grid = Grids[i];
					if(f == Forms.Get(grid) && Updaters[i] != null)
					{
						grid.SuspendLayout();
						for(int r = 0, rEnd = grid.Rows.Count; r < rEnd; r++)
						{
							DataGridViewRow row = grid.Rows[r];
							for(int c = 0, cEnd = row.Cells.Count; c < cEnd; c++)
								row.Cells[c].Style.Font = f.Font;
						}
						grid.ResumeLayout();
						// The grid is measured while its panel is shown, and the panel is hidden
						// again afterwards.
						Panel panel = Panels[i];
						if(panel != null)
							panel.Visible = true;
						UpdateSize(grid);
						if(panel != null)
							panel.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the styles and hands the new objects to every registered grid; nothing is
		/// rebuilt when no grid is registered.
		/// </summary>
		internal static void UpdateColors()
		{
			lock(UI.Lock)
			{
				int iEnd = Grids.Count;
				if(iEnd > 0)
				{
					UpStyles();
					for(int i = 0; i < iEnd; i++)
					{
						DataGridView grid = Grids[i];
						grid.ForeColor = GridColors.ForeColor;
						grid.BackgroundColor = GridColors.BackColor;
						grid.GridColor = GridColors.GridColor;
						// Reassignment is needed because UpStyles replaced the objects rather than
						// changing the old ones.
						grid.DefaultCellStyle = DefaultStyle;
						grid.ColumnHeadersDefaultCellStyle = HeaderStyle;
					}
				}
			}
		}

		/// <summary>
		/// Same repaint for grids passed in, registered or not; it rebuilds the shared styles too,
		/// so every grid sharing them should be repainted.
		/// </summary>
		internal static void UpdateColors(params DataGridView[] grids)
		{
			UpStyles();
			for(int i = 0, iEnd = grids.Length; i < iEnd; i++)
			{
				DataGridView grid = grids[i];
				grid.ForeColor = GridColors.ForeColor;
				grid.BackgroundColor = GridColors.BackColor;
				grid.GridColor = GridColors.GridColor;
				grid.DefaultCellStyle = DefaultStyle;
				grid.ColumnHeadersDefaultCellStyle = HeaderStyle;
			}
		}

		/// <summary>
		/// Each grid's updater refills its contents; grids without one are skipped.
		/// </summary>
		internal static void UpdateTexts()
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = Grids.Count; i < iEnd; i++)
					Updaters[i]?.Invoke();
		}


		/// <summary>
		/// Resizes only grids with an updater, each with its panel shown during the measure.
		/// </summary>
		public static void UpdateSize()
		{
			lock(UI.Lock)
			{
				int iEnd = Grids.Count;
				if(iEnd > 0)
					for(int i = 0; i < iEnd; i++)
						if(Updaters[i] != null)
						{
							Panel panel = Panels[i];
							if(panel != null)
								panel.Visible = true;
							UpdateSize(Grids[i]);
							if(panel != null)
								panel.Visible = false;
						}
			}
		}

		/// <summary>
		/// The extra 2 pixels leave room for the border, e.g. three 22-pixel rows with a 25-pixel
		/// header give 66 + 25 + 2 = 93. Visible rows are summed: Mono counts none with the None
		/// filter.
		/// </summary>
		public static void UpdateHeight(DataGridView grid)
		{
			if(grid.ColumnHeadersVisible)
				grid.Height = grid.Rows.GetRowsHeight(DataGridViewElementStates.Visible) + grid.ColumnHeadersHeight + 2;
			else
				grid.Height = grid.Rows.GetRowsHeight(DataGridViewElementStates.Visible) + 2;
		}

		/// <summary>
		/// Column by column, since Mono sums no widths in GetColumnsWidth; AllCells columns are
		/// measured first (see AutoSizeColumn).
		/// </summary>
		public static void UpdateWidth(DataGridView grid)
		{
			// Starts from 2 pixels for the border, as in UpdateHeight; columns 100 and 136 wide
			// give a grid width of 238.
			int width = 2;
			foreach(DataGridViewColumn c in grid.Columns)
			{
				if(c.AutoSizeMode == DataGridViewAutoSizeColumnMode.AllCells)
					AutoSizeColumn(grid, c);
				width += c.Width;
			}
			grid.Width = width;
		}

		/// <summary>
		/// Mono measures an AllCells column without the cell padding, which it still paints, so the
		/// widest text was cut ("Wednes...", "Ctrl+Al..."). It measures at every layout, down to no
		/// less than MinimumWidth, so under Mono the widest text with the padding and the 1-pixel
		/// border becomes that minimum, and a layout applies it and refits the Fill columns, which
		/// Mono does only then. Windows' own measure holds the padding.
		/// </summary>
		private static void AutoSizeColumn(DataGridView grid, DataGridViewColumn c)
		{
			if(!Mono)
			{
				grid.AutoResizeColumn(c.Index, DataGridViewAutoSizeColumnMode.AllCells);
				return;
			}
			int width = grid.ColumnHeadersVisible ? TextRenderer.MeasureText(c.HeaderText, c.HeaderCell.InheritedStyle.Font).Width : 0;
			foreach(DataGridViewRow r in grid.Rows)
				width = Math.Max(width, TextRenderer.MeasureText(Convert.ToString(r.Cells[c.Index].Value), r.Cells[c.Index].InheritedStyle.Font).Width);
			// For a widest text of 120 pixels: 120 + 15 padding + 1 border = a MinimumWidth of
			// 136.
			c.MinimumWidth = width + Padd.Horizontal + 1;
			grid.PerformLayout();
		}
		/// <summary>
		/// Width first, so AllCells columns are measured before the height is taken.
		/// </summary>
		public static void UpdateSize(DataGridView grid)
		{
			UpdateWidth(grid);
			UpdateHeight(grid);
		}

		/// <summary>
		/// The panel is shown once around the whole batch rather than per grid; a null panel is
		/// simply skipped.
		/// </summary>
		public static void UpdateHeight(Panel panelToHide, params DataGridView[] grids)
		{
			if(panelToHide != null)
				panelToHide.Visible = true;
			for(int i = 0, iEnd = grids.Length; i < iEnd; i++)
				UpdateHeight(grids[i]);
			if(panelToHide != null)
				panelToHide.Visible = false;
		}

		public static void UpdateWidth(Panel panelToHide, params DataGridView[] grids)
		{
			if(panelToHide != null)
				panelToHide.Visible = true;
			for(int i = 0, iEnd = grids.Length; i < iEnd; i++)
				UpdateWidth(grids[i]);
			if(panelToHide != null)
				panelToHide.Visible = false;
		}

		public static void UpdateSize(Panel panelToHide, params DataGridView[] grids)
		{
			if(panelToHide != null)
				panelToHide.Visible = true;
			for(int i = 0, iEnd = grids.Length; i < iEnd; i++)
				UpdateSize(grids[i]);
			if(panelToHide != null)
				panelToHide.Visible = false;
		}
	}
}
