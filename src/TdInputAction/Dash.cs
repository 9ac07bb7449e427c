/*
 * Runs the controlled figure only while the input is held: running turns on when the input starts
 * and off when it is canceled.
 */
using UnityEngine.InputSystem;

namespace TdInputAction
{
    public class Dash : TdFigureInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                figureViewModel_.UpdateRun(true);
            }
            else if (context.canceled)
            {
                figureViewModel_.UpdateRun(false);
            }
        }
    }
}
