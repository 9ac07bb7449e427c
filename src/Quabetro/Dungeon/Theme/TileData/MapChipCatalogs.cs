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
            // This throws if any of the five arrays is null, because Concat rejects a null source.
            // The order is floor, wall, edge, handrail, water, and duplicates are kept.
            return FloorTypes.Concat(WallTypes).Concat(EdgeTypes).Concat(HandrailTypes).Concat(WaterTypes).ToList();
        }
    }
}
