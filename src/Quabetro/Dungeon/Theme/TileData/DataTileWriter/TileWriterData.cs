/*
 * Carries one tile's check state between a caller and a TileWriterBase. It holds the value to
 * write, the target layer and its height map, the current tile's around data, and around-tile
 * lists keyed by layer index. Clear resets it for reuse, and it empties the around-tile dictionary
 * rather than replacing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using System.Linq;

namespace Quabetro.Dungeon.Theme.TileData.DataTileWriter
{
    public class TileWriterData
    {
        public int WriteTileValue;
        /// <summary>
        /// 目前判斷是否對映此值來做寫入
        /// </summary>
        public int NextLayerIndex;

        public Layer NextLayer;
        public HeightMap NextHeightMap;
        public AroundTileDataBase LastAroundTileData;
        public MapChipCatalogs MapChipCatalogs;

        public int[] CheckMapChips;
        public int CheckDirection;  //-1 Outside, 1 Inside, 0 Current
        /// <summary>
        /// 連續2個以上相同時進行次數數值
        /// </summary>
        public int ProcessCount;

        public Dictionary<int, List<AroundTileDataBase>> AllTileAroundTileDatas = new Dictionary<int, List<AroundTileDataBase>>();

        public void Clear()
        {
            WriteTileValue = 0;
            NextLayerIndex = 0;
            NextLayer = null;
            NextHeightMap = null;
            LastAroundTileData = null;
            MapChipCatalogs = null;
            CheckMapChips = null;
            CheckDirection = 0;
            ProcessCount = 0;
            AllTileAroundTileDatas.Clear();
        }

        /// <summary>
        /// The value -9999 means use NextLayerIndex. A layer counts as valid only if
        /// AllTileAroundTileDatas holds a list for it.
        /// </summary>
        public bool IsValidNextLayer(int targetLayerIndex = -9999)
        {
            var layerIndex = NextLayerIndex;
            if (targetLayerIndex != -9999)
            {
                layerIndex = targetLayerIndex;
            }
            return AllTileAroundTileDatas.ContainsKey(layerIndex);
        }

        public bool IsInCheckMapChip(int nextLayerTile)
        {
            return CheckMapChips.Contains(nextLayerTile);
        }

        /// <summary>
        /// Returns the raw tile value in NextLayer at the current tile's centre. When either
        /// reference is missing it returns 0, which Check treats like an ordinary 0 tile.
        /// </summary>
        public int NextLayerTileType()
        {
            if (NextLayer == null || LastAroundTileData == null)
            {
                return 0;
            }
            return NextLayer.Get(LastAroundTileData.CenterPosition.x, LastAroundTileData.CenterPosition.y);
        }

        /// <summary>
        /// Looks in the chosen layer's list for the entry centred on the same position as
        /// LastAroundTileData. It returns null when the layer has no list or no such entry.
        /// </summary>
        public AroundTileDataBase TryFindNextLayerTileAroundTileData(int nextLayerIndex = -9999)
        {
            var layerIndex = NextLayerIndex;
            if (nextLayerIndex != -9999)
            {
                layerIndex = nextLayerIndex;
            }
            if (AllTileAroundTileDatas.ContainsKey(layerIndex) &&
                AllTileAroundTileDatas[layerIndex].TryFind(i => i.CenterPosition == LastAroundTileData.CenterPosition, out var data))
            {
                return data;
            }
            return null;
        }
    }
}
