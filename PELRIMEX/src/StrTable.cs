/*
 * Stores text as a table of rows of strings, where each row may have its own length, and writes it
 * out as tab-separated text. StrRow owns a List<string> of items, and StrTable keeps a list of
 * rows that grows row by row or by appending a column across rows. Most adding paths replace null
 * items with Str.Empty. Rows passed as a list or a StrRow are stored by reference, so later
 * changes by the caller show up in the table.
 */
using System.Collections.Generic;
using System.Text;

namespace PELRIMEX
{
    /// <summary>
    /// It is a greatly simplified DataTable.
    /// Can be converted to TSV string.
    /// </summary>
    public sealed class StrRow
    {
        /// <summary>
        /// readonly fixes the list reference, not its contents; items can still be added, removed
        /// or replaced.
        /// </summary>
        public readonly List<string> Items;

        public StrRow() // Creates a List<string> with default capacity (0, grows when needed)
        {
            this.Items = new List<string>();
        }

        /// <summary>
        /// Creates a row with n Empty items.
        /// </summary>
        public StrRow(int itemCount) // Creates a List<string> with capacity n (grows when needed)
        {
            // An itemCount of 0 gives an empty row.
            this.Items = new List<string>(itemCount);
            for (int i = 0; i < itemCount; i++)
                this.Items.Add(Str.Empty);
        }

        /// <summary>
        /// All items of the row are set to the value of 'item'.
        /// </summary>
        public StrRow(int itemCount, string item) // Creates a List<string> with capacity n (grows when needed)
        {
            this.Items = new List<string>(itemCount);
            for (int i = 0; i < itemCount; i++)
                this.Items.Add(item ?? Str.Empty);
        }

        /// <summary>
        /// Null items in the given list are kept as they are.
        /// </summary>
        public StrRow(List<string> items) // It is a reference of the list
        {
            this.Items = items;
        }

        /// <summary>
        /// Creates an array of n elements.
        /// </summary>
        public StrRow(params string[] items) // Creates a new List<string> containing n elements
        {
            // Each null element becomes Str.Empty, and the new list does not track later changes
            // to the array.
            int itemCount = items.Length;
            Items = new List<string>(itemCount);
            for (int i = 0; i < itemCount; i++)
                Items.Add(items[i] ?? Str.Empty);
        }

        /// <summary>
        /// Adds an Empty item to the end of the row.
        /// </summary>
        public void AddItem()
        {
            Items.Add(Str.Empty);
        }

        /// <summary>
        /// Adds an item to the end of the row.
        /// </summary>
        public void AddItem(string item)
        {
            Items.Add(item ?? Str.Empty);
        }
    }

    /// <summary>
    /// It is a greatly simplified DataTable.
    /// Can be converted to TSV string.
    /// </summary>
    public sealed class StrTable
    {
        /// <summary>
        /// readonly fixes only the list reference; rows can still be added or removed.
        /// </summary>
        public readonly List<StrRow> Rows;

        public StrTable() // Creates a List<StrRow> with default capacity (0, grows when needed)
        {
            this.Rows = new List<StrRow>();
        }

        /// <summary>
        /// Creates a table with n Rows of m items. (default items are Empty).
        /// </summary>
        /// <param name="columns">Size of each row.</param>
        /// <param name="rows">Number of rows.</param>
        public StrTable(int columns, int rows) // Creates a List<StrRow> with capacity n (grows when needed)
        {
            // Every row is a separate StrRow: StrTable(3, 2) makes two rows of three empty items
            // each.
            this.Rows = new List<StrRow>(rows);
            for (int i = 0; i < rows; i++)
                this.Rows.Add(new StrRow(columns));
        }

        /// <summary>
        /// Adds a Row with n Empty items.
        /// </summary>
        public void AddRow(int itemCount)
        {
            this.Rows.Add(new StrRow(itemCount));
        }

        /// <summary>
        /// Adds a Row with all items with the value of 'item'.
        /// </summary>
        public void AddRow(int itemCount, string item)
        {
            this.Rows.Add(new StrRow(itemCount, item));
        }

        /// <summary>
        /// List<string> is a reference of a row.
        /// </summary>
        public void AddRow(List<string> items)
        {
            this.Rows.Add(new StrRow(items));
        }

        /// <summary>
        /// Creates an array of n elements.
        /// </summary>
        public void AddRow(params string[] items)
        {
            this.Rows.Add(new StrRow(items));
        }

        /// <summary>
        /// Row is a reference.
        /// </summary>
        public void AddRow(StrRow row)
        {
            this.Rows.Add(row);
        }

        /// <summary>
        /// Adds an Empty item to each Row (for all Rows).
        /// </summary>
        public void AddToRows()
        {
            AddToRows(Str.Empty);
        }

        /// <summary>
        /// Adds an item to each Row (for each Row).
        /// </summary>
        public void AddToRows(string item)
        {
            // Each row grows by one item, so rows of different lengths keep their difference.
            for (int i = 0, rowCount = this.Rows.Count; i < rowCount; i++)
                this.Rows[i].AddItem(item ?? Str.Empty);
        }

        /// <summary>
        /// Updates each Row (if existing) and creates new Rows (if missing).
        /// </summary>
        public void AddToRows(params string[] items)
        {
            int itemCount = items.Length;
            int rowCount = this.Rows.Count;
            // Item i is appended to row i for as many rows as both the table and the items cover.
            for (int i = 0; i < rowCount && i < itemCount; i++)
                this.Rows[i].AddItem(items[i] ?? Str.Empty);
            // Extra items become new one-item rows: a 2-row table given x, y, z adds x and y to
            // the existing rows and a new row [z].
            if (itemCount > rowCount)
            {
                for (int i = rowCount; i < itemCount; i++)
                    this.Rows.Add(new StrRow(1, items[i]));
            }
        }

        /// <summary>
        /// Converts the table to TSV string.
        /// </summary>
        public string ToTSV()
        {
            StringBuilder tsv = new StringBuilder();
            int rows = this.Rows.Count;
            int lastRow = rows - 1;
            for (int i = 0; i < rows; i++)
            {
                // cols is the last item's index; an empty row gives -1, so nothing is appended and
                // the row comes out as an empty line.
                int cols = this.Rows[i].Items.Count - 1;
                for (int c = 0; c < cols; c++)
                {
                    tsv.Append(this.Rows[i].Items[c]);
                    tsv.Append(Str.TAB);
                }
                // The last item gets no Str.TAB after it.
                if (cols >= 0)
                    tsv.Append(this.Rows[i].Items[cols]);
                // Rows are separated by line breaks with none after the last: rows [a, b] and [c]
                // give "a", Str.TAB, "b", a line break, then "c".
                if (i < lastRow)
                    tsv.AppendLine();
            }
            return tsv.ToString();
        }
    }
}
