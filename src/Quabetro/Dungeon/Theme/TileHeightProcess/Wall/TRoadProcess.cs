/*
 * Lays out wall tiles for a T-junction group. CheckUseableLengthSub takes the smallest
 * ValidMinLength over the group, halves it and stores the result as MinLength and TotalLength on
 * every tile. WriteData writes each centre tile, then extends step by step in each of the four
 * directions as far as that direction's usable length allows. Every cell is recorded in
 * processedDatas before it is written.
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
    /// T字路のタイル処理
    /// </summary>
    internal sealed class TRoadProcess : TileHeightProcessBase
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

            // Starts at 999 so the first tile replaces it; an empty group leaves it there and
            // passes 499 on.
            var minLength = 999;

            foreach (var usedTileData in datas)
            {
                // Each tile's four-direction lengths are measured from its own layer, height map,
                // position and surroundings before the check with 1.
                usedTileData.UsableFourDirectionLength.CalculateUseableLength(usedTileData.Layer, usedTileData.HeightMap, usedTileData.TilePosition, usedTileData.AroundTileData);
                usedTileData.UsableFourDirectionLength.CheckValidMinLength(1);

                minLength = Mathf.Min(usedTileData.UsableFourDirectionLength.ValidMinLength, minLength);
            }

            // This is half of the shortest span, rounded down: a minimum of 5 passes
            // FloorToInt(2.5) = 2 to GetUseableLength, without the one-cell deduction
            // CornerProcess applies.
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
                // The bound is inclusive, one step longer than in the straight processes, so
                // ParInfo.Length 3 lets i reach 3.
                for (int i = 0; i <= data.ParInfo.Length; i++)
                {
                    if (i == 0)
                    {
                        // The centre cell gets UsedTile directly; only the arm cells go through
                        // SetTileData.
                        AddUsedTileIntoProcessData(data.LayerIndex, data.Position, processedDatas);
                        data.Layer.Set(data.Position.x, data.Position.y, data.AroundTileData.UsedTile);
                    }
                    else
                    {
                        // Each arm is bounded separately by the tile's own length. With UpLength 1
                        // the test fails for every i of 1 or more, so nothing is written upward
                        // while the other arms may still extend.
                        if (i < data.UsableFourDirectionLength.RightLength)
                        {
                            var nextPosition = data.Position + Vector2Int.right * i;
                            AddUsedTileIntoProcessData(data.LayerIndex, nextPosition, processedDatas);
                            SetTileData(data, nextPosition);
                        }

                        if (i < data.UsableFourDirectionLength.LeftLength)
                        {
                            var nextPosition = data.Position + Vector2Int.left * i;
                            AddUsedTileIntoProcessData(data.LayerIndex, nextPosition, processedDatas);
                            SetTileData(data, nextPosition);
                        }

                        if (i < data.UsableFourDirectionLength.UpLength)
                        {
                            var nextPosition = data.Position + Vector2Int.up * i;
                            AddUsedTileIntoProcessData(data.LayerIndex, nextPosition, processedDatas);
                            SetTileData(data, nextPosition);
                        }

                        if (i < data.UsableFourDirectionLength.DownLength)
                        {
                            var nextPosition = data.Position + Vector2Int.down * i;
                            AddUsedTileIntoProcessData(data.LayerIndex, nextPosition, processedDatas);
                            SetTileData(data, nextPosition);
                        }
                    }
                }
            }
        }
    }
}
