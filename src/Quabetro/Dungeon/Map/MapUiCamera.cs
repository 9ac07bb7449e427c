/*
 * Registers itself as the UI map camera with GameManager's camera handler when Unity calls Start,
 * then deactivates its game object until SetCameraActive turns it on.
 */
namespace Quabetro.Dungeon.Map
{
    using NaughtyAttributes;
    using UnityEngine;

    public class MapUiCamera : MonoBehaviour
    {
        [SerializeField, Label("カメラ")]
        private Camera selfMapCamera_ = default;

        public Camera Camera => selfMapCamera_;

        private void Start()
        {
            GameManager.CameraHandler.UiMapCamera = this;
            SetCameraActive(false);
        }

        public void SetCameraActive(bool active) => gameObject.SetActiveEx(active);
    }
}
