/*
 * Lets the mouse wheel step the camera FOV, and adds a Reset Camera button to the editor menu that
 * reapplies the stored FOV and offset.
 */
using Quabetro.CameraSystem;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InGameEditor
{
    public class EditorSimpleCameraControler : MonoBehaviour
    {
        public CinemachineCameraDriver CameraController;

        private float defaultDistance;
        private Vector3 defaultPosition;
        void Start()
        {
            defaultDistance = CameraController.DefaultCameraFov;
            defaultPosition = CameraController.DefaultCameraOffset;
            // The callback reads the fields when it is clicked, so it applies defaultDistance as
            // last changed by the wheel.
            UnityEngine.Events.UnityAction callback = () =>
            {
                CameraController.SetCameraFOV(defaultDistance);
                CameraController.SetCameraPositionOffset(defaultPosition);
            };
            BaseButtonInfo buttonInfo= new BaseButtonInfo(callback, "Reset Camera");
            // If the menu singleton has not woken yet or is absent, no button is added.
            EditorSimpleMenuCreater.Instance?.BindNewButton(buttonInfo);
        }
        public void Update()
        {
            var wheelValue = Input.GetAxis("Mouse ScrollWheel");
            if (wheelValue == 0) return;
            // Any nonzero wheel input moves the FOV by exactly one unit per frame, whatever its
            // size, with no clamp.
            if (wheelValue > 0) defaultDistance++;
            else if (wheelValue < 0) defaultDistance--;
            CameraController.SetCameraFOV(defaultDistance);
        }

    }
}
