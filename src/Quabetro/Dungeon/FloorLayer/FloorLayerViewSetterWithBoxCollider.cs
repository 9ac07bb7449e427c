/*
 * Changes floor visibility through physics triggers. Awake forces the required collider into
 * trigger mode and sets the object's layer. Entering the trigger narrows the visible floors to
 * VisibleRange and stores the layer's reset method, and leaving runs that method and clears it.
 * The Transform-based hooks are empty.
 */
using Quabetro.Middleware;
using UnityEngine;

namespace Quabetro.Dungeon.FloorLayer
{
    // FloorLayer切り替えActionScriptの内部処理
    [RequireComponent(typeof(Collider))]
    public class FloorLayerViewSetterWithBoxCollider : FloorLayerViewSetterStaging
    {
        public void Awake()
        {
            var col = GetComponent<Collider>();
            if (col != null) { col.isTrigger = true; }

            gameObject.SetLayer("RenderLayer4", true);
        }

        public override void EnterProcess(Transform other)
        {
        }

        public override void ExitProcess(Transform other)
        {
        }

        public override void OnTriggerEnterProcess(Collider other)
        {
            if (!Activate) { return; }

            var visibleDungeonParently = GameManager.FloorLayerManager
                .FloorLayer;

            visibleDungeonParently.SetVisibleFloor(
                VisibleRange,
                false,
                false,
                false);

            exitEvent = visibleDungeonParently.ResetToDefaultVisibleFloor;
        }

        public override void OnTriggerExitProcess(Collider other)
        {
            // If Activate is false when the exit arrives, the stored reset stays in exitEvent and
            // is not run now.
            if (!Activate) { return; }

            exitEvent?.Invoke();
            exitEvent = null;
        }
    }
}
