/*
 * Builds the around-tile data for one cell, choosing the subclass from the centre tile's catalog
 * membership. Walls, floors, water, edges and handrails are tested first, then the fixed-floor,
 * structure and building types, and any other type yields null. One static init object is refilled
 * on every call and handed to the constructor, which copies its fields out. Two further helpers
 * build floor or water data with the centre type forced to FloorA or WaterA, whatever the layer
 * holds at that position.
 */
using System.Linq;
using Quabetro.Dungeon.Tiled;


namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    public static class AroundTileDataFactory
    {
        /// <summary>
        /// Shared by every CreateAroundTileData call and overwritten each time, so its contents
        /// describe only the most recent call.
        /// </summary>
        static AroundTileInitData initData_ = new AroundTileInitData();

        /// <summary>
        /// AroundTileDataを作成する
        /// </summary>
        public static AroundTileDataBase CreateAroundTileData(Layer layer, HeightMap heightMap, UnityEngine.Vector2Int centerPosition, MapChipCatalogs mapChipCatalogs)
        {
            var tileType = layer.Get(centerPosition.x, centerPosition.y);
            initData_.Layer = layer;
            initData_.HeightMap = heightMap;
            initData_.CenterPosition = centerPosition;
            initData_.CenterTileType = (TileTypes)tileType;
            initData_.MapChipCatalogs = mapChipCatalogs;


            // The catalogs are tested in this order, so a type listed in more than one gets the
            // class of the first match. For example, a type in both WallTypes and FloorTypes
            // becomes wall data.
            if(mapChipCatalogs.WallTypes.Contains(tileType))
            {
                return new WallAroundTileData(initData_);
            }

            if(mapChipCatalogs.FloorTypes.Contains(tileType))
            {
                return new WalkableAroundTileData(initData_);
            }

            if(mapChipCatalogs.WaterTypes.Contains(tileType))
            {
                return new NotWalkableAroundTileData(initData_);
            }
            
            if(mapChipCatalogs.EdgeTypes.Contains(tileType))
            {
                return new EdgeAroundTileData(initData_);
            }

            if(mapChipCatalogs.HandrailTypes.Contains(tileType))
            {
                return new HandrailAroundTileData(initData_);
            }

            // Reached only for types that are in none of the catalogs above.
            var assetTileType = (TileTypes)tileType;
            if(assetTileType == TileTypes.FixedFloorA ||
                assetTileType == TileTypes.Structure ||
                assetTileType == TileTypes.Building)
            {
                return new StructureTileData(initData_);
            }

            assetTileType = (TileTypes)tileType;
            // Empty, abyss and corridor types have no
            // around-data. Callers must handle null, which is also the result for any type not
            // matched above.
            if(assetTileType == TileTypes.Void ||
                assetTileType == TileTypes.Abyss ||
                assetTileType == TileTypes.CorridorGrid)
            {
                return null;
            }
            if(tileType == (int)TileTypes.FloorA)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// 床をAroundTileDataで作成して返す
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="centerPosition"></param>
        /// <returns></returns>
        public static AroundTileDataBase CreateWalkAbleGround(Layer layer, UnityEngine.Vector2Int centerPosition, MapChipCatalogs mapChipCatalogs)
        {
            var baseTileType = layer.Get(centerPosition.x, centerPosition.y);
            // The centre type is fixed to FloorA rather than the value read from the layer.
            // Neighbours are therefore compared against FloorA, and the style list becomes
            // FloorTypes without FloorA.
            var data = new AroundTileInitData()
            {
                Layer = layer,
                CenterPosition = centerPosition,
                CenterTileType = TileTypes.FloorA,
                MapChipCatalogs = mapChipCatalogs
            };

            return new WalkableAroundTileData(data);
        }

        /// <summary>
        /// 水場をAroundTileDataで作成して返す
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="centerPosition"></param>
        /// <returns></returns>
        public static AroundTileDataBase CreateNotWalkAbleGround(Layer layer, UnityEngine.Vector2Int centerPosition, MapChipCatalogs mapChipCatalogs)
        {
            var baseTileType = layer.Get(centerPosition.x, centerPosition.y);
            // Same as the floor helper but with WaterA. Neighbours are compared against WaterA,
            // and the style list becomes WaterTypes without WaterA.
            var data = new AroundTileInitData()
            {
                Layer = layer,
                CenterPosition = centerPosition,
                CenterTileType = TileTypes.WaterA,
                MapChipCatalogs = mapChipCatalogs
            };

            return new NotWalkableAroundTileData(data);
        }
    }
}
