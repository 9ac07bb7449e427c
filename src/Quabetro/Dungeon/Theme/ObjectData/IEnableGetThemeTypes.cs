using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// Gives the tile and module types that select a theme process.
    /// </summary>
    public interface IEnableGetThemeTypes
    {
        /// <summary>
        /// タイルタイプ
        /// </summary>
        /// <returns></returns>
        TileTypes GetTileType();
        /// <summary>
        /// モジュールタイプ
        /// </summary>
        /// <returns></returns>
        ThemeModuleTypes GetThemeModuleType();

        /// <summary>
        /// 処理クラス名
        /// </summary>
        /// <returns></returns>
        string GetProcessClassName();

        /// <summary>
        /// 全ての情報がまとまった結果実装しているクラスを返す
        /// </summary>
        /// <returns></returns>
        (TileTypes, ThemeModuleTypes, List<TileTypes>) GetTypePack();
    }
}
