/*
 * Lays out wall tiles for a corner group. CheckUseableLengthSub works out one extension length and
 * gives it to every tile in the group. WriteData writes each centre tile, then extends one step at
 * a time in each of the four directions, and each direction stops at that tile's own usable
 * length. Every cell is recorded in processedDatas under its layer index before it is written.
 */
#nullable enable
using System.Collections.Generic;
using Quabetro.Dungeon.Theme.TileData;
using DataTileWriter = Quabetro.Dungeon.Theme.TileData.DataTileWriter;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using Quabetro.Dungeon.Theme.TileData.Flag;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.TileHeightProcess.Wall
{
    /// <summary>
    /// 角のタイル処理
    /// </summary>
    internal sealed class CornerProcess : TileHeightProcessBase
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

            // Starts high so the first tile's ValidMinLength replaces it. With an empty list it
            // stays 999, which becomes 998 below, so GetUseableLength receives 499.
            var minLength = 999;

            foreach (var usedTileData in datas)
            {
                usedTileData.UsableFourDirectionLength.CalculateUseableLength(usedTileData.Layer, usedTileData.HeightMap, usedTileData.TilePosition, usedTileData.AroundTileData);
                // CheckValidMinLength(1) runs on each tile's measured lengths before that tile's
                // ValidMinLength is read into the group minimum.
                usedTileData.UsableFourDirectionLength.CheckValidMinLength(1);

                minLength = Mathf.Min(usedTileData.UsableFourDirectionLength.ValidMinLength, minLength);
            }

            // The corner cell is taken off before halving. A group minimum of 5 becomes 4, and
            // FloorToInt(4 / 2f) = 2 is then passed to GetUseableLength; CrossProcess and
            // TRoadProcess halve without this step.
            minLength -= 1;

            useableLength.CheckValidMinLength(GetUseableLength(Mathf.FloorToInt(minLength / 2f)));

            // Every tile in the group gets the same MinLength and TotalLength, so all of them
            // extend by the same amount.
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
                // One extra step is allowed when the centre tile type is a wall or the tile
                // carries the ObjectType_Corner_A flag. Otherwise the loop covers ParInfo.Length
                // steps, counting the centre.
                var extendPar = Tiled.Util.IsWall((int)data.AroundTileData.CenterTileType) || data.AroundTileData.FlagData.HasFlag(CommonWallFlags.ObjectType_Corner_A.ToString()) ? 1 : 0;

                for (int i = 0; i < data.ParInfo.Length + extendPar; i++)
                {
                    if (i == 0)
                    {
                        AddUsedTileIntoProcessData(data.LayerIndex, data.Position, processedDatas);
                        data.Layer.Set(data.Position.x, data.Position.y, data.AroundTileData.UsedTile);
                    }
                    else
                    {
                        // Each direction is bounded on its own. With ParInfo.Length 2, extendPar 1
                        // and RightLength 2, i runs from 0 to 2, but only i = 1 is written to the
                        // right.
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
