/*
 * Reverses the camera's rotation direction once per press, reacting only to the started phase and
 * ignoring performed and canceled callbacks.
 */
using Quabetro.Middleware;
using UnityEngine.InputSystem;

namespace TdInputAction
{
    public class CameraRotateReversal : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameMaster.Camera.RotationReversal();
            }
        }
    }
}
