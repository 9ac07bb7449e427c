/*
 * Handles dead-end wall tiles, which do not extend. The length check fixes MinLength and
 * TotalLength at the ValidMinLength obtained from a minimum of 1, and WriteData writes only each
 * tile's own cell.
 */
#nullable enable
using System.Collections.Generic;
using Quabetro.Dungeon.Theme.TileData;
using DataTileWriter = Quabetro.Dungeon.Theme.TileData.DataTileWriter;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.TileHeightProcess.Wall
{
    /// <summary>
    /// 行き止まりの処理
    /// </summary>
    internal sealed class EndPointProcess : TileHeightProcessBase
    {
        /// <summary>
        /// 使用可能な長さのチェック処理
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="allTileAroundDatas"></param>
        /// <returns></returns>
        public override DataTileWriter.UsableFourDirectionLength CheckUseableLengthSub(List<DataTileWriter.UsedTileData> datas,
            Dictionary<int, List<AroundTileDataBase>> allTileAroundDatas)
        {
            var useableLength = new DataTileWriter.UsableFourDirectionLength();

            foreach (var usedTileData in datas)
            {
                usedTileData.MinLength = 1;
            }

            // No neighbour lengths are measured; the shared length comes only from
            // CheckValidMinLength(1) on a fresh object.
            useableLength.CheckValidMinLength(1);

            foreach (var usedTileData in datas)
            {
                // These assignments replace the MinLength of 1 set in the first loop.
                usedTileData.MinLength = useableLength.ValidMinLength;
                usedTileData.TotalLength = useableLength.ValidMinLength;
            }

            return useableLength;
        }

        /// <summary>
        /// データ書き込み
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="processedDatas"></param>
        public override void WriteData(List<TileLogicData> datas, Dictionary<int, HashSet<Vector2Int>> processedDatas)
        {
            foreach (var data in datas)
            {
                // Only the tile's own position is recorded and written, with its UsedTile,
                // whatever ParInfo holds.
                AddUsedTileIntoProcessData(data.LayerIndex, data.Position, processedDatas);
                data.Layer.Set(data.Position.x, data.Position.y, data.AroundTileData.UsedTile);
            }
        }
    }
}
