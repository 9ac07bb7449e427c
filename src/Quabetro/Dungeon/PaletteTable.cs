/*
 * Finds the Palette for a map position by asking the FloorMeta for that position's area number,
 * then reading the table entry for that number. A null table, or an area number with no entry,
 * gives null.
 */
using System.Collections.Generic;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon
{
    public class PaletteTable
    {
        readonly Dictionary<int, Palette> table_;

        readonly FloorMeta areaMap_;

        public PaletteTable(Dictionary<int, Palette> table, FloorMeta areaInfo)
        {
            table_ = table;
            areaMap_ = areaInfo;
        }

        public Palette GetPalette(int x, int y)
        {
            if (table_ == null) return null;
            var no = areaMap_.GetAreaNo(x, y);
            Palette p;
            table_.TryGetValue(no, out p);
            return p;
        }
    }
}
