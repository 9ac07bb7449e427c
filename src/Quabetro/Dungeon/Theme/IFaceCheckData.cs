using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// 接している情報をチェックする必要があるインターフェイス
    /// </summary>
    public interface IFaceCheckData
    {
        /// <summary>
        /// 処理で使えるFaceTileTypes
        /// 右に指定タイプがあった処理をする
        /// 右左上下それぞれでチェックして処理がではいるはず
        /// </summary>
        TileTypes[] UseableTileTypes { get; set; }
        /// <summary>
        /// 避けるならFaceTileTypes
        /// UseableTileTypesの処理で切り替え
        /// </summary>
        TileTypes[] AvoidTileTypes { get; set; }
        /// <summary>
        /// FaceTileTypesの示す方向の周辺に該当するタイプ判定
        /// 見つかれば処理が動く
        /// </summary>
        TileTypes[] FaceToTileTypes { get; set; }
        /// <summary>
        /// 実行された時に設定するタイルタイプ
        /// 実行時は右なら左の位置を設定
        /// 左なら右に設定
        /// </summary>
        TileTypes OnUsedToSetTileType { get; set; }
        /// <summary>
        /// 仮の地形を上書きさせるときに引数に与える配列要素の位置
        /// 壁なら-1である
        /// </summary>
        int TempOverriteId { get; set; }
        /// <summary>
        /// Index used to reset a temporary override; it is the counterpart of TempOverriteId.
        /// </summary>
        int ResetTempOverriteId { get; set; }

    }
}
