/*
 * Applies a staging's view settings while something is inside this object's trigger. Entering runs
 * the staging's enter hook and blends the player camera's view distance, far clip and fog end
 * distance to the staging's values. Exiting runs the exit hook and restores them.
 * FloorLayerViewSetterStaging holds the values and the hooks that subclasses fill in, and its
 * Activate flag gates entering only.
 */
using Cinemachine;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.FloorLayer
{
    /// <summary>
    /// Subclasses implement the enter and exit hooks; FloorLayerViewSetter reads the fields and
    /// applies view distance and fog only when the matching Change flag is set.
    /// </summary>
    public abstract class FloorLayerViewSetterStaging : MonoBehaviour
    {
        [LabelAttribute("階層表示の幅（GroundFloorから、X＝下へ眺めるときX層まで、Y上へ眺めるときX層まで）")]
        public Vector2 VisibleRange;

        [HeaderAttribute("新しいカメラの最大限レンダリン距離")]
        public float ViewDistance;

        [HeaderAttribute("新しい霧のEndDistance")]
        public float FogEndDistance;

        /// <summary>
        /// Passed to both the view distance blend and the fog blend.
        /// </summary>
        public CinemachineBlendDefinition BlendInfo;
        public bool ChangeViewDistance;
        public bool ChangeFogEndDistance;

        /// <summary>
        /// Checked on trigger enter only, so an exit after Disable still restores settings applied
        /// earlier.
        /// </summary>
        [ReadOnly, LabelAttribute("機能は有効するか？")]
        public bool Activate = false;

        protected System.Action exitEvent;
        public void Enable() => Activate = true;
        public void Disable() => Activate = false;

        public abstract void EnterProcess(Transform other);
        public abstract void ExitProcess(Transform other);
        public abstract void OnTriggerEnterProcess(Collider other);
        public abstract void OnTriggerExitProcess(Collider other);
    }
    public class FloorLayerViewSetter : MonoBehaviour
    {
        [LabelAttribute("処理のコンポーネント")]
        public FloorLayerViewSetterStaging ProcessStaging;
        [LabelAttribute("自動的に判定が有効か？（AutoCallStart）")]
        public bool AutoStart = true;

        // Number of enters that applied the settings and still wait for their exit.
        private int appliedEnterCount;

        private void Start()
        {
            // Without a staging, the component disables itself and never sets Activate; the
            // trigger handlers check for null as well.
            if (ProcessStaging == null)
            {
                this.enabled = false;
                return;
            }
            if (AutoStart)
            {
                Enable();
            }
        }

        public void Enable()
        {
            ProcessStaging?.Enable();
        }
        public void Disable()
        {
            ProcessStaging?.Disable();
        }

        [Button]
        private void Refresh()
        {
            ProcessStaging.OnTriggerExitProcess(null);
            if (ProcessStaging.ChangeViewDistance)
            {
                GameManager.CameraHandler.PlayerCamera.TryBackToLastViewDistance();
                GameManager.CameraHandler.PlayerCamera.CameraDriver.SetCameraFarClip(GameManager.CameraHandler.PlayerCamera.CameraDriver.DefaultCameraFarClip);
            }
            if (ProcessStaging.ChangeFogEndDistance)
            {
                GameManager.CameraHandler.PlayerCamera.CameraFogControlAction.TryBackToLastFogEndDistance();
            }

            ProcessStaging.OnTriggerEnterProcess(null);
            if (ProcessStaging.ChangeViewDistance)
            {
                GameManager.CameraHandler.PlayerCamera.BlendToNextViewDistance(ProcessStaging.ViewDistance, ProcessStaging.BlendInfo, true);
                GameManager.CameraHandler.PlayerCamera.CameraDriver.SetCameraFarClip(ProcessStaging.ViewDistance);
            }
            if (ProcessStaging.ChangeFogEndDistance)
            {
                GameManager.CameraHandler.PlayerCamera.CameraFogControlAction.BlendToNextFogEndDistance(ProcessStaging.FogEndDistance, ProcessStaging.BlendInfo, true);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (ProcessStaging == null || !ProcessStaging.Activate)
            {
                return;
            }

            // Counted before applying so that each exit pairs with one applied enter; for example
            // an enter while Activate is false leaves the count at 0, and its exit is ignored.
            appliedEnterCount++;
            ProcessStaging.OnTriggerEnterProcess(other);

            if (ProcessStaging.ChangeViewDistance)
            {
                GameManager.CameraHandler.PlayerCamera.BlendToNextViewDistance(ProcessStaging.ViewDistance, ProcessStaging.BlendInfo, true);
                // The far clip is set straight to the view distance, while the camera's view
                // distance blends.
                GameManager.CameraHandler.PlayerCamera.CameraDriver.SetCameraFarClip(ProcessStaging.ViewDistance);
            }
            if (ProcessStaging.ChangeFogEndDistance)
            {
                GameManager.CameraHandler.PlayerCamera.CameraFogControlAction.BlendToNextFogEndDistance(ProcessStaging.FogEndDistance, ProcessStaging.BlendInfo, true);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (ProcessStaging == null || appliedEnterCount <= 0)
            {
                return;
            }

            appliedEnterCount--;
            ProcessStaging.OnTriggerExitProcess(other);

            if (ProcessStaging.ChangeViewDistance)
            {
                // Returns through TryBackToLastViewDistance, then resets the far clip to the
                // camera driver's default rather than to a saved value.
                GameManager.CameraHandler.PlayerCamera.TryBackToLastViewDistance();
                GameManager.CameraHandler.PlayerCamera.CameraDriver.SetCameraFarClip(GameManager.CameraHandler.PlayerCamera.CameraDriver.DefaultCameraFarClip);
            }
            if (ProcessStaging.ChangeFogEndDistance)
            {
                GameManager.CameraHandler.PlayerCamera.CameraFogControlAction.TryBackToLastFogEndDistance();
            }
        }
    }
}
