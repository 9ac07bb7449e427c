/*
 * Lays out a horizontal run of wall tiles in segments. HeightProcess calls CheckUseableLength,
 * then reads HorizontalUsedTileDatas, which only CheckUseableLengthSub fills. That method measures
 * the run by the shortest RightLength in the group and splits it into consecutive segments. Each
 * segment becomes logic data through PickLogicDatas, is added to TileLogicDatas and is written
 * rightward from its start cell. While segments are built, rotation flags from a down-part tile
 * are carried onto the tiles that follow it.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.ObjectGroup;
using Quabetro.Dungeon.ObjectGroup.ObjectCombiner;
using Quabetro.Dungeon.Theme.TileData;
using DataTileWriter = Quabetro.Dungeon.Theme.TileData.DataTileWriter;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using Quabetro.Dungeon.Theme.TileData.Flag;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.TileHeightProcess.Wall
{
    /// <summary>
    /// 横長のタイル処理
    /// </summary>
    internal sealed class HorizontalStraightProcess : TileHeightProcessBase
    {
        /// <summary>
        /// Holds the rotation flags of the last down-part tile met. Because it is a field, it
        /// carries over between tiles, segments and calls until another down-part tile replaces it.
        /// </summary>
        private List<string> downPartRotation = new List<string>();

        /// <summary>
        /// 横向きのデータ
        /// </summary>
        public Dictionary<int, List<DataTileWriter.UsedTileData>> HorizontalUsedTileDatas = new Dictionary<int, List<DataTileWriter.UsedTileData>>();

        /// <summary>
        /// 高さの処理
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="allTileAroundDatas"></param>
        /// <param name="processedDatas"></param>
        public override void HeightProcess(List<DataTileWriter.UsedTileData> datas, Dictionary<int, List<AroundTileDataBase>> allTileAroundDatas,
            Dictionary<int, HashSet<Vector2Int>> processedDatas, LinkLogicData linkLogicData)
        {
            var useableLength = CheckUseableLength(datas, allTileAroundDatas);
            if (useableLength is null || HorizontalUsedTileDatas.Keys.Count() <= 0)
            {
                return;
            }

            foreach (var (index, horizontalUsedTileData) in HorizontalUsedTileDatas)
            {
                var useableLengthList = horizontalUsedTileData;
                // Every entry of a segment was built with the same MinLength, so the first entry's
                // value stands for the whole segment.
                var datalogics = PickLogicDatas(useableLengthList, useableLengthList[0].MinLength, allTileAroundDatas, linkLogicData);
                TileLogicDatas.AddRange(datalogics);
                WriteData(datalogics, processedDatas);
            }
        }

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
            // Segment building depends on the shortest RightLength over the group; with an empty
            // group it stays 999.
            var totalLength = 999;

            foreach (var usedTileData in datas)
            {
                usedTileData.UsableFourDirectionLength.CalculateUseableLength(usedTileData.AroundTileData.Layer, usedTileData.AroundTileData.HeightMap, usedTileData.TilePosition, usedTileData.AroundTileData);
                totalLength = Mathf.Min(usedTileData.UsableFourDirectionLength.RightLength, totalLength);
            }

            var minLength = GetUseableLength(totalLength);
            // The unsplit length is kept and stored as TotalLength on every segment entry, while
            // totalLength itself is used up below.
            var minTotalLength = totalLength;
            useableLength.CheckValidMinLength(minLength);
            var length = 0;
            var nextPositionOffset = Vector2Int.zero;
            var dir = Vector2Int.right;

            // The loop runs at least once and peels off one segment per pass. If
            // GetUseableLength(7) returned 4, the first segment would start at offset 0 with
            // length 4, totalLength would drop to 3, and the next segment would start at (4, 0).
            do
            {
                totalLength -= minLength;

                // Keys count up from 0 on each call, so the dictionary has to be empty beforehand;
                // otherwise Add throws on the duplicate key.
                HorizontalUsedTileDatas.Add(length, new List<DataTileWriter.UsedTileData>());

                foreach (var usedTileData in datas)
                {
                    if (!allTileAroundDatas.ContainsKey(usedTileData.LayerIndex))
                    {
                        // A tile whose layer has no around-tile list adds no entry to this
                        // segment.
                        continue;
                    }

                    var usableLengthNew = new DataTileWriter.UsableFourDirectionLength();
                    usableLengthNew.CheckValidMinLength(minLength);

                    var pos = usedTileData.TilePosition + nextPositionOffset;
                    var nextIndex = allTileAroundDatas[usedTileData.LayerIndex].FindIndex(i =>
                        i.CenterPosition == pos);

                    // If no around data sits at the shifted position, the starting tile's own
                    // around data is reused.
                    var nextAround = usedTileData.AroundTileData;

                    if (nextIndex >= 0)
                    {
                        nextAround = allTileAroundDatas[usedTileData.LayerIndex][nextIndex];
                    }

                    // A down-part tile sets the remembered rotation. A later tile that is neither
                    // down-part nor ind-part has its rotation flags replaced by it. These edits
                    // change the around-data objects themselves, so other readers of
                    // allTileAroundDatas see the new rotation.
                    if (nextAround.FlagData.HasFlag(CommonWallFlags.HeightType_DownPart.ToString()))
                    {
                        downPartRotation.Clear();
                        downPartRotation.AddRange(nextAround.FlagData.GetFlagsByPartName(CommonWallFlags.Rotation.ToString()));
                    }
                    else if (downPartRotation.Valid() && !nextAround.FlagData.HasFlag(CommonWallFlags.HeightType_IndPart.ToString()))
                    {
                        nextAround.FlagData.RemoveFlagsByPartName(CommonWallFlags.Rotation.ToString());
                        nextAround.FlagData.AddFlags(downPartRotation);
                    }

                    var next = new DataTileWriter.UsedTileData()
                    {
                        LayerIndex = usedTileData.LayerIndex,
                        Layer = usedTileData.Layer,
                        TilePosition = pos,
                        AroundTileData = nextAround,
                        UsableFourDirectionLength = usableLengthNew,
                        MinLength = minLength,
                        TotalLength = minTotalLength
                    };
                    HorizontalUsedTileDatas[length].Add(next);
                }

                // The next segment starts right after this one, and its length is chosen from what
                // remains.
                nextPositionOffset += dir * minLength;
                minLength = GetUseableLength(totalLength);
                length++;
            } while (totalLength > 0);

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
                // ParInfo.Length counts the start cell: a length of 3 writes the start cell and
                // the two cells to its right.
                for (int i = 0; i < data.ParInfo.Length; i++)
                {
                    if (i == 0)
                    {
                        AddUsedTileIntoProcessData(data.LayerIndex, data.Position, processedDatas);
                        data.Layer.Set(data.Position.x, data.Position.y, data.AroundTileData.UsedTile);
                    }
                    else
                    {
                        var nextPosition = data.Position + Vector2Int.right * i;
                        AddUsedTileIntoProcessData(data.LayerIndex, nextPosition, processedDatas);
                        SetTileData(data, nextPosition);
                    }
                }
            }
        }
    }
}
