/*
 * Around-tile data for floor-type centres. Every other floor type in the catalog counts as a
 * different style from the centre.
 */
using System.Linq;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    /// <summary>
    /// 地面に関するAroundTileData 床や廊下
    /// </summary>
    internal sealed class WalkableAroundTileData : AroundTileDataBase
    {

        public WalkableAroundTileData(AroundTileInitData data) : base(data)
        {
            DiffStyleTileTypes = MapChipCatalogs.FloorTypes.Where(i => i != (int)CenterTileType).ToList();
        }
    }
}
