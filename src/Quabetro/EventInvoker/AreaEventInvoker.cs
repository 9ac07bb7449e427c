/*
 * Forwards trigger enter, stay and exit events to the sibling IAreaEventInvoker, but only for
 * colliders on the PushBoxOnly layer that carry an IAreaEventHandler. Each callback is dropped
 * when AppUtil reports the collider blocked by the field from the invoker's center, unless the
 * handler sets IgnoreBlockedByField.
 */
using UnityEngine;

namespace Quabetro.EventInvoker
{
    public class AreaEventInvoker : MonoBehaviour
    {
        /// <summary>
        /// Fetched in Start; it is null if the object has no IAreaEventInvoker.
        /// </summary>
        private IAreaEventInvoker areaEventInvoker_;

        // Start is called before the first frame update
        private void Start()
        {
            areaEventInvoker_ = GetComponent<IAreaEventInvoker>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if(LayerTagPack.PushBoxOnly.IsSameIndex(other.gameObject.layer))
            {
                //プレイヤーと当たったら
                if (other.TryGetComponent<IAreaEventHandler>(out var eventHandler))
                {
                    // The blocked check is made separately for each callback, so an exit while
                    // blocked is dropped and a handler can get OnEnter without a matching OnExit.
                    if(!eventHandler.IgnoreBlockedByField && AppUtil.IsBlockedByField(other, areaEventInvoker_.CenterPosition))
                    {
                        return;
                    }
                    areaEventInvoker_.DoEnter(eventHandler);
                }
            }
            
        }

        private void OnTriggerStay(Collider other)
        {
            if (LayerTagPack.PushBoxOnly.IsSameIndex(other.gameObject.layer))
            {
                //プレイヤーと当たったら
                if (other.TryGetComponent<IAreaEventHandler>(out var eventHandler))
                {
                    if (!eventHandler.IgnoreBlockedByField && AppUtil.IsBlockedByField(other, areaEventInvoker_.CenterPosition))
                    {
                        return;
                    }
                    areaEventInvoker_.DoStay(eventHandler);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (LayerTagPack.PushBoxOnly.IsSameIndex(other.gameObject.layer))
            {
                //プレイヤーと当たったら
                if (other.TryGetComponent<IAreaEventHandler>(out var eventHandler))
                {
                    if (!eventHandler.IgnoreBlockedByField && AppUtil.IsBlockedByField(other, areaEventInvoker_.CenterPosition))
                    {
                        return;
                    }
                    areaEventInvoker_.DoExit(eventHandler);
                }
            }
        }
    }
}
