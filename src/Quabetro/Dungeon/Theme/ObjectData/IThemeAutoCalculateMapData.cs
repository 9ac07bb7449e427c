using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// 地形データを自動計算させる
    /// </summary>
    public interface IThemeAutoCalculateMapData
    {
        /// <summary>
        /// 自動計算開始
        /// </summary>
        /// <param name="map">地形生成情報</param>
        void AutoCalculateMapData(Layer map, TileTypes[] processTypes);
    }
}
