/*
 * Lets implementers be ordered by an integer rank that is read and written through ProcessOrder.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [SerializeField]
    public interface IAddOnProcessOrder
    {
        [SerializeField]
        /// <summary>
        /// 処理する順位
        /// </summary>
        int ProcessOrder { get; set; }
    }
}
