/*
 * Debug shortcut: on press the pad value becomes a direction, and left or right opens the camera
 * adjuster, which loads the previous or next preset. Any other direction does nothing.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using Game;

namespace TdInputAction
{
    public class RentanexCamActionMethod : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                var vec = context.ReadValue<Vector2>();
                var quabetroVec = new QuabetroVector2(vec);
                // The value is read only on started, so holding a direction does not cycle presets
                // again.
                var direction = Direction.PadToDirection(quabetroVec);
                switch (direction)
                {
                    case Directions.Left:
                        GameDebugMenuListener.OpenCameraAdjuster(CameraAdjuster.Status.LoadPrevPreset).Forget();
                        break;
                    case Directions.Right:
                        GameDebugMenuListener.OpenCameraAdjuster(CameraAdjuster.Status.LoadNextPreset).Forget();
                        break;
                }
            }
        }
    }
}
