#nullable enable
using System.Collections.Generic;
using System.Linq;

namespace Quabetro.Dungeon.Theme.TileData
{
    /// <summary>
    /// どのタイルを使うか登録しておく
    /// </summary>
    public class MapChipCatalogs
    {
        public int[]? FloorTypes;
        public int[]? WallTypes;
        public int[]? EdgeTypes;
        public int[]? HandrailTypes;
        public int[]? WaterTypes;

        /// <summary>
        /// タイプの一覧
        /// </summary>
        /// <returns></returns>
        public List<int> GetAllTypes()
        {
            // Any of the five arrays that is null is treated as empty.
            // The order is floor, wall, edge, handrail, water, and duplicates are kept.
            return (FloorTypes ?? Enumerable.Empty<int>()).Concat(WallTypes ?? Enumerable.Empty<int>()).Concat(EdgeTypes ?? Enumerable.Empty<int>()).Concat(HandrailTypes ?? Enumerable.Empty<int>()).Concat(WaterTypes ?? Enumerable.Empty<int>()).ToList();
        }
    }
}
