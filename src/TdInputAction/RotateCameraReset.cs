/*
 * On press, sets the camera rotation to the fixed value -45 rather than stepping it.
 */
using Quabetro.Middleware;
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class RotateCameraReset : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameMaster.Camera.UpdateRotation(-45);
            }
        }
    }
}
