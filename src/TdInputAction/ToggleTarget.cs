/*
 * Toggles the controlled figure's target once per press, passing true, and acts only when the
 * input starts.
 */
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class ToggleTarget : TdFigureInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                figureViewModel_.ToggleTarget(true);
            }
        }
    }
}
