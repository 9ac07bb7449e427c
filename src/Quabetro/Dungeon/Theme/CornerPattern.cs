using System;
using UnityEngine;

namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// A terrain pattern together with the direction of its corner.
    /// </summary>
    [Serializable]
    public struct CornerPattern
    {
        /// <summary>
        /// 地形パターン
        /// </summary>
        public Pattern Pattern;
        /// <summary>
        /// 角の向き
        /// </summary>
        public CornerTypes CornerType;
    }
}
