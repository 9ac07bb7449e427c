/*
 * Consistency check: Validate reports whether an object is valid and may consult an optional
 * Reference that carries arbitrary items and the map size.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 整合性チェックを行う
    /// </summary>
    public interface IValidatable
    {
        /// <summary>
        /// 整合性をチェックする
        /// </summary>
        /// <param name="reference">他に参照したいもの</param>
        bool Validate(Reference reference = null);

        public class Reference
        {
            public object[] Items;
            public Vector2Int MapSize { get; set; }
        }
    }
}
