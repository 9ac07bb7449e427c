/*
 * Around-tile data for water-type centres. Every other water type in the catalog counts as a
 * different style from the centre.
 */
using System.Linq;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    /// <summary>
    /// 歩行できない地形に関するAroundTileData 水場など
    /// </summary>
    internal sealed class NotWalkableAroundTileData : AroundTileDataBase
    {

        public NotWalkableAroundTileData(AroundTileInitData data) : base(data)
        {
            DiffStyleTileTypes = MapChipCatalogs.WaterTypes.Where(i => i != (int)CenterTileType).ToList();
        }
    }
}
