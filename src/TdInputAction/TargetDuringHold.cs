/*
 * Locks on only while the input is held: the nearest enemy is targeted on start, and the target is
 * cleared on cancel.
 */
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class TargetDuringHold : TdFigureInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                figureViewModel_.SetTargetByNearestEnemy();
            }

            if (context.canceled)
            {
                figureViewModel_.ClearTarget();

            }
        }
    }
}
