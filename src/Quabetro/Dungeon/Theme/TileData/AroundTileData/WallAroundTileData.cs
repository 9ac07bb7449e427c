/*
 * Wall-tile rule whose replacement candidates are all catalogued wall types except the centre
 * tile's own type. UsedTile is fixed at 402.
 */
namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    using System.Linq;

    internal sealed class WallAroundTileData : WallRuleAroundTileData
    {
        public WallAroundTileData(AroundTileInitData data) : base(data)
        {
            //置き換えは壁のみ
            DiffStyleTileTypes = MapChipCatalogs.WallTypes.Where(i => i != (int)CenterTileType).ToList();
            UsedTile = 402;
        }
    }
}
