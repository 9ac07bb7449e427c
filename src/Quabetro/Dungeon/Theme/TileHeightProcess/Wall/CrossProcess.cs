/*
 * Lays out wall tiles for a crossroads group. CheckUseableLengthSub takes the smallest
 * ValidMinLength over the group's tiles, halves it and stores the resulting length on every tile.
 * WriteData then writes each centre tile and ParInfo.Length cells on each of the four arms. Each
 * cell is recorded in processedDatas before it is written.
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
    /// 十字路のタイル処理
    /// </summary>
    internal sealed class CrossProcess : TileHeightProcessBase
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

            // With an empty list this stays 999, so GetUseableLength receives FloorToInt(999 / 2f)
            // = 499.
            var minLength = 999;

            foreach (var usedTileData in datas)
            {
                usedTileData.UsableFourDirectionLength.CalculateUseableLength(usedTileData.Layer, usedTileData.HeightMap, usedTileData.TilePosition, usedTileData.AroundTileData);
                usedTileData.UsableFourDirectionLength.CheckValidMinLength(1);

                minLength = Mathf.Min(usedTileData.UsableFourDirectionLength.ValidMinLength, minLength);
            }

            // The arm length is half of the shortest usable span, rounded down: a minimum of 7
            // passes 3 to GetUseableLength.
            useableLength.CheckValidMinLength(GetUseableLength(Mathf.FloorToInt(minLength / 2f)));

            foreach (var usedTileData in datas)
            {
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
                // The bound is inclusive, so ParInfo.Length 2 covers i = 0, 1 and 2. That gives
                // the centre plus two cells on each arm, nine cells in all.
                for (int i = 0; i <= data.ParInfo.Length; i++)
                {
                    if (i == 0)
                    {
                        AddUsedTileIntoProcessData(data.LayerIndex, data.Position, processedDatas);
                        // The centre gets UsedTile directly, while the arm cells go through
                        // SetTileData.
                        data.Layer.Set(data.Position.x, data.Position.y, data.AroundTileData.UsedTile);
                    }
                    else
                    {
                        // Unlike CornerProcess and TRoadProcess, no direction is checked against
                        // the tile's usable lengths here, so all four arms get i cells on every
                        // step.
                        var rightPosition = data.Position + Vector2Int.right * i;
                        var leftPosition = data.Position + Vector2Int.left * i;
                        var downPosition = data.Position + Vector2Int.down * i;
                        var upPosition = data.Position + Vector2Int.up * i;
                        AddUsedTileIntoProcessData(data.LayerIndex, rightPosition, processedDatas);
                        SetTileData(data, rightPosition);

                        AddUsedTileIntoProcessData(data.LayerIndex, leftPosition, processedDatas);
                        SetTileData(data, leftPosition);

                        AddUsedTileIntoProcessData(data.LayerIndex, upPosition, processedDatas);
                        SetTileData(data, upPosition);

                        AddUsedTileIntoProcessData(data.LayerIndex, downPosition, processedDatas);
                        SetTileData(data, downPosition);
                    }
                }
            }
        }
    }
}
