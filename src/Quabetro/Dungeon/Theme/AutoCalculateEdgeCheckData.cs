/*
 * Inspector-configured rule for automatic edge detection on a tile map. It lists the tile types
 * that may start a check and the tile types that must come next in the checked direction. It also
 * holds optional replacement types for the start and next tiles, whether the next tile takes the
 * owner's type, and whether diagonal neighbours are checked as well.
 */
using System;
using UnityEngine;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Theme
{
    [Serializable]
    public struct AutoCalculateEdgeCheckData
    {
        /// <summary>
        /// スタート地点になるタイプ
        /// </summary>
        [Header("最初有効なタイルタイプ")]
        public TileTypes[] FirstStartTileTypes;

        /// <summary>
        /// 左や右などに動いてスタートから始めて、良いエッジをチェックするタイプ
        /// </summary>
        [Header("その次で有効なタイルタイプ")]
        public TileTypes[] NextMatchTileTypes;

        /// <summary>
        /// チェック処理のスタート位置を新しいTileIdに上書きする
        /// </summary>
        [Header("現在の位置は新しいIdに上書きするかどうか（マイナスの場合は処理しない）")]
        public TileTypes ReplaceStartId;
        /// <summary>
        /// チェック対象になっている方向に対して新しいTileIdに上書きする
        /// </summary>
        [Header("次の位置は新しいIdに上書きするかどうか（マイナスの場合は処理しない）")]
        public TileTypes ReplaceNextId;

        /// <summary>
        /// チェック対象の方向に対してチェックターゲットのTileIdに上書きする
        /// </summary>
        [Header("現在の処理タイルタイプとして次の位置が新しいIdに上書きする")]
        public bool UseOwnerTileTypeAsReplaceNextId;

        /// <summary>
        /// 左上、右上、左下、右下もチェックするかどうか
        /// </summary>
		[Header("左上、右上、左下、右下までにも確認するかどうか")]
        public bool IncludeCorner;
    }
}
