using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// マッチしているかどうかを判定する
    /// </summary>
    public interface IIsMatch
    {
        /// <summary>
        /// マッチングしているかどうか
        /// </summary>
        /// <returns></returns>
        bool IsMatch(Transform target);
    }
}
