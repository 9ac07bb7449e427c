/*
 * Sets direction flags for a structure tile from its 3x3 neighbour grid, where [1,1] is the
 * centre. After the base ground checks, a centre tile that matches a neighbour along one axis is
 * flagged by how many floor tiles flank it on the other axis.
 */
namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    using Quabetro.Dungeon.Theme.TileData.Flag;
    using Quabetro.Dungeon.Tiled;

    internal sealed class StructureTileData : AroundTileDataBase
    {
        public StructureTileData(AroundTileInitData data) : base(data)
        {
        }

        public override void FlagCheck(MapChipCatalogs catalogs)
        {
            GroundCheck(catalogs.FloorTypes);

            HasGroundCheck();

            //構造体、上下左右検出

            //上下左右
            if (AroundTileTypes[1, 1] == AroundTileTypes[1, 0] ||
                AroundTileTypes[1, 1] == AroundTileTypes[1, 2])
            {
                // If both flanking tiles are floor, the tile gets Double. If exactly one is floor,
                // it gets Single. If neither is, no flag is added.
                if (AroundTileTypes[0, 1].IsFloor() && AroundTileTypes[2, 1].IsFloor())
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Double.ToString());
                }
                else if (AroundTileTypes[0, 1].IsFloor() || AroundTileTypes[2, 1].IsFloor())
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                }
            }

            //左右
            if (AroundTileTypes[1, 1] == AroundTileTypes[0, 1] ||
                AroundTileTypes[1, 1] == AroundTileTypes[2, 1])
            {
                // This is the same test with the axes swapped. It runs even after the first block
                // has added a flag, so one tile can get flags from both blocks.
                if (AroundTileTypes[1, 0].IsFloor() && AroundTileTypes[1, 2].IsFloor())
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Double.ToString());
                }
                else if (AroundTileTypes[1, 0].IsFloor() || AroundTileTypes[1, 2].IsFloor())
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                }
            }
        }
    }
}
