/*
 * Each press toggles the controlled figure's lock-on: a held target is cleared, and with no target
 * the nearest enemy becomes the target.
 */
using UnityEngine.InputSystem;

namespace TdInputAction
{
    public class ChangeTargetWithSetOrSwitchOrClear : TdFigureInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                // Only the started phase acts, so performed callbacks while holding cannot toggle
                // the target again.
                if (figureViewModel_.Figure.IsTargeting)
                {
                    figureViewModel_.ClearTarget();
                }
                else
                {
                    figureViewModel_.SetTargetByNearestEnemy();
                }
            }
        }
    }
}
