/*
 * Bit flags that classify figures. Each basic kind takes one bit, from 1 up to 64, and the values
 * at the end are composite masks built from those bits.
 */
using UnityEngine;

namespace Game
{
    public enum FigureType
    {
        NoneFigureType = 0,

        /// <summary>プレイヤーキャラクター</summary>
        Player = 1 << 0,

        /// <summary>ボスキャラクター</summary>
        Boss = 1 << 1,

        /// <summary>強敵</summary>
        Elite = 1 << 2,

        /// <summary>重要・特殊モンスター</summary>
        KeyFigure = 1 << 3,

        /// <summary>一般モンスター</summary>
        Monster = 1 << 4,

        /// <summary>人間型のキャラクター</summary>
        Humanoid = 1 << 5,

        /// <summary>マップオブジェクト</summary>
        MapObject = 1 << 6,
        /// <summary>
        /// Character is Player (1) | Humanoid (32) = 33, so a bitwise AND with Character is nonzero
        /// for either kind.
        /// </summary>
        Character = Player | Humanoid,
        KeyMonsterAll = KeyFigure | Monster,
        ALL = Player | Boss | Elite | KeyFigure | Monster | Humanoid | MapObject,
    }
}
