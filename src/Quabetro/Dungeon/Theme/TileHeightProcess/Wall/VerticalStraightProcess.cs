/*
 * Lays out a vertical run of wall tiles in segments, mirroring HorizontalStraightProcess with up
 * in place of right. After CheckUseableLength, HeightProcess reads VerticalUsedTileDatas, which
 * only CheckUseableLengthSub fills. That method splits the run, measured by the shortest UpLength
 * in the group, into consecutive segments. Each segment goes through PickLogicDatas, is added to
 * TileLogicDatas and is written upward from its start cell. Down-part rotation flags are copied
 * onto the tiles that follow while segments are built.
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
    /// 縦長のタイル処理
    /// </summary>
    internal sealed class VerticalStraightProcess : TileHeightProcessBase
    {
        /// <summary>
        /// Keeps the rotation flags of the last down-part tile seen. As a field, it persists across
        /// tiles, segments and calls until a new down-part tile overwrites it.
        /// </summary>
        private List<string> downPartRotation = new List<string>();

        /// <summary>
        /// 縦向きのデータ
        /// </summary>
        public Dictionary<int, List<DataTileWriter.UsedTileData>> VerticalUsedTileDatas = new Dictionary<int, List<DataTileWriter.UsedTileData>>();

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
            if (useableLength is null || VerticalUsedTileDatas.Keys.Count() <= 0)
            {
                return;
            }

            foreach (var (index, verticalUsedTileData) in VerticalUsedTileDatas)
            {
                var useableLengthList = verticalUsedTileData;
                // All entries in one segment share the MinLength they were built with, so reading
                // it from the first entry is enough.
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
            var totalLength = 999;

            foreach (var usedTileData in datas)
            {
                // Unlike the horizontal version, lengths are measured from the tile's own Layer
                // and HeightMap rather than those of its AroundTileData.
                usedTileData.UsableFourDirectionLength.CalculateUseableLength(usedTileData.Layer, usedTileData.HeightMap, usedTileData.TilePosition, usedTileData.AroundTileData);
                // The run is as long as the shortest UpLength in the group; an empty group leaves
                // 999.
                totalLength = Mathf.Min(usedTileData.UsableFourDirectionLength.UpLength, totalLength);
            }

            var minLength = GetUseableLength(totalLength);
            // The original length is kept as TotalLength for every segment entry, while
            // totalLength is reduced below.
            var minTotalLength = totalLength;
            useableLength.CheckValidMinLength(minLength);

            var length = 0;
            var nextPositionOffset = Vector2Int.zero;
            var dir = Vector2Int.up;

            // Runs at least once, taking one segment per pass. If GetUseableLength(5) gave 3, the
            // first segment would sit at offset 0, 2 would remain, and the next segment would
            // start at (0, 3).
            do
            {
                totalLength -= minLength;

                // Keys restart at 0 on every call, so the dictionary must start empty or Add
                // throws on a repeated key.
                VerticalUsedTileDatas.Add(length, new List<DataTileWriter.UsedTileData>());

                foreach (var usedTileData in datas)
                {
                    if (!allTileAroundDatas.ContainsKey(usedTileData.LayerIndex))
                    {
                        // A tile whose layer is missing from allTileAroundDatas gets no entry in
                        // this segment.
                        continue;
                    }

                    var usableLengthNew = new DataTileWriter.UsableFourDirectionLength();
                    usableLengthNew.CheckValidMinLength(minLength);

                    var pos = usedTileData.TilePosition + nextPositionOffset;
                    var nextIndex = allTileAroundDatas[usedTileData.LayerIndex].FindIndex(i =>
                        i.CenterPosition == pos);

                    // Falls back to the starting tile's around data when nothing is found at the
                    // shifted position.
                    var nextAround = usedTileData.AroundTileData;

                    if (nextIndex >= 0)
                    {
                        nextAround = allTileAroundDatas[usedTileData.LayerIndex][nextIndex];
                    }

                    // A down-part tile records its rotation flags. A following tile that is not
                    // marked ind-part has its rotation flags swapped for the recorded ones, and
                    // the change is made on the shared around-data object itself.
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
                    VerticalUsedTileDatas[length].Add(next);
                }

                // The next segment begins directly above this one, with its length chosen from the
                // remaining total.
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
                // The count includes the start cell: ParInfo.Length 3 writes the start cell and
                // the two cells above it.
                for (int i = 0; i < data.ParInfo.Length; i++)
                {
                    if (i == 0)
                    {
                        AddUsedTileIntoProcessData(data.LayerIndex, data.Position, processedDatas);
                        data.Layer.Set(data.Position.x, data.Position.y, data.AroundTileData.UsedTile);
                    }
                    else
                    {
                        var nextPosition = data.Position + Vector2Int.up * i;
                        AddUsedTileIntoProcessData(data.LayerIndex, nextPosition, processedDatas);
                        SetTileData(data, nextPosition);
                    }
                }
            }
        }
    }
}
