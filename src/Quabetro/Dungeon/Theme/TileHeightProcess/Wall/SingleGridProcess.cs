/*
 * Handles isolated wall tiles. Every tile in the group gets the length that CheckValidMinLength(1)
 * yields, without measuring neighbours. Writing falls back to TileHeightProcessBase, since
 * WriteData is not overridden here.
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
    /// 単体処理
    /// </summary>
    internal sealed class SingleGridProcess : TileHeightProcessBase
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

            // The value comes from a fresh UsableFourDirectionLength and the constant 1, not from
            // the tiles or their surroundings.
            useableLength.CheckValidMinLength(1);

            foreach (var usedTileData in datas)
            {
                // The first loop's MinLength of 1 is overwritten here, and TotalLength is set to
                // the same value.
                usedTileData.MinLength = useableLength.ValidMinLength;
                usedTileData.TotalLength = useableLength.ValidMinLength;
            }

            return useableLength;
        }
    }
}
