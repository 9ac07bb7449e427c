/*
 * Carries the layer, height map, centre position, centre type and catalogs into an around-tile
 * data constructor.
 */
using System.Numerics;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    public class AroundTileInitData
    {
        public Layer Layer;
        public HeightMap HeightMap;
        public UnityEngine.Vector2Int CenterPosition;
        public TileTypes CenterTileType;
        public MapChipCatalogs MapChipCatalogs;
    }
}
