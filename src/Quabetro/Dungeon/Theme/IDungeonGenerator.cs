using Quabetro.Dungeon.Map;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// ダンジョン地形の生成インターフェース
    /// 生成データを受け取り地形を作る
    /// </summary>
    public interface IDungeonGenerator
    {
        /// <summary>
        /// マップの全体情報を管理しているデータ
        /// </summary>
        Tmx Tmx { get; set; }
        /// <summary>
        /// `マップ`（編集などが容易に）扱えるような情報
        /// </summary>
        Layer Map { get; set; }
        /// <summary>
        /// ミニマップ情報
        /// </summary>
        UiMap MiniMap { get; set; }
    }
}
