/*
 * Default bodies let a handler implement only the callbacks it needs; by default it does not
 * ignore blocking by the field.
 */
using UnityEngine;

namespace Quabetro.EventInvoker
{
    public interface IAreaEventHandler 
    {
        /// <summary>
        /// 当たり判定範囲に、視界が遮ったとき、イベント無視するか？
        /// </summary>
        bool IgnoreBlockedByField { get => false; }

        void OnEnter(GameObject obj)
        {

        }
        void OnExit(GameObject obj)
        {

        }

        void OnStay(GameObject obj)
        {

        }
    }
}
