/*
 * Implements IAreaEventInvoker by passing this GameObject to the handler's callbacks. It uses the
 * world-space center of its collider's bounds as the point for the blocked-by-field check.
 */
using UnityEngine;

namespace Quabetro.EventInvoker
{
    /// <summary>
    /// OnTriggerのイベント当たり判定呼び出し命令
    /// AreaEventInvokerはなくてはいけません
    /// </summary>
    [RequireComponent(typeof(AreaEventInvoker))]
    public class GameObjectAreaEventInvoker : MonoBehaviour, IAreaEventInvoker
    {
        /// <summary>
        /// The first Collider on the object, fetched in Awake so that CenterPosition can read its
        /// bounds.
        /// </summary>
        private Collider collider_;

        private void Awake()
        {
            collider_ = GetComponent<Collider>();
        }

        Vector3 IAreaEventInvoker.CenterPosition => collider_.bounds.center;

        void IAreaEventInvoker.DoEnter(IAreaEventHandler eventHandler)
        {
            eventHandler.OnEnter(gameObject);
        }

        void IAreaEventInvoker.DoStay(IAreaEventHandler eventHandler)
        {
            eventHandler.OnStay(gameObject);
        }

        void IAreaEventInvoker.DoExit(IAreaEventHandler eventHandler)
        {
            eventHandler.OnExit(gameObject);
        }
    }

}
