/*
 * Feeds the left stick to the figure's movement as a unit direction plus the raw squared
 * magnitude, and zeroes the direction inside the dead zone.
 */
using Game;
using UnityEngine;
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class LeftStick : TdFigureInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            var vec = context.ReadValue<Vector2>().normalized;
            if (context.performed || context.canceled)
            {
                var stickSqrValue = context.ReadValue<Vector2>().sqrMagnitude;
                // The threshold is compared against the squared length, e.g. a tilt of 0.3 gives
                // 0.09.
                if (stickSqrValue < G.InputConfig.LeftStickThreshold)
                {
                    vec = Vector2.zero;
                }
                figureViewModel_.UpdateVelocity(vec.x, vec.y,stickSqrValue);
            }
        }
    }
}
