// Stand-in for Utage's StringGrid/StringGridRow (Utage): a sheet read from tab-separated text whose first row names the columns.
using System.Collections.Generic;

namespace Utage
{
    public class StringGrid
    {
        readonly Dictionary<string, int> columns_ = new Dictionary<string, int>();
        internal readonly List<StringGridRow> Rows = new List<StringGridRow>();

        public string Name { get; }
        public string SheetName { get; }

        public StringGrid(string name, string tsv)
        {
            Name = SheetName = name;
            var lines = (tsv ?? "").TrimStart('\uFEFF').Split('\n');
            var header = lines[0].TrimEnd('\r').Split('\t');
            for (int c = 0; c < header.Length; c++) columns_[header[c].Trim()] = c;
            for (int i = 1; i < lines.Length; i++)
            {
                var cells = lines[i].TrimEnd('\r').Split('\t');
                if (System.Array.TrueForAll(cells, string.IsNullOrEmpty)) continue;
                Rows.Add(new StringGridRow(this, i, cells));
            }
        }

        internal int ColumnIndex(string column) => columns_.TryGetValue(column, out var c) ? c : -1;
    }

    public class StringGridRow
    {
        readonly string[] cells_;
        internal readonly int RowIndex;

        public StringGrid Grid { get; }

        internal StringGridRow(StringGrid grid, int rowIndex, string[] cells)
        {
            Grid = grid;
            RowIndex = rowIndex;
            cells_ = cells;
        }

        /// <summary>The cell of the named column; "" when the sheet has no such column or the row is short.</summary>
        internal string Cell(string column)
        {
            int c = Grid.ColumnIndex(column);
            return c >= 0 && c < cells_.Length ? cells_[c] : "";
        }

        public string ToStringOfFileSheetLine() => $"{Grid.Name}:{RowIndex + 1}";
    }
}
