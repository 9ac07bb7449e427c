/*
 * The right stick drives both camera velocity and direction-based target switching. While the
 * stick is held, the judger decides whether the current direction counts as a new switch input,
 * and release clears its stored direction. Camera velocity is updated in every phase, cancel
 * included.
 */
using Game;
using UnityEngine;
using UnityEngine.InputSystem;
using Quabetro.Middleware;
namespace TdInputAction
{
    public class RightStick : TdFigureInputActionBase
    {
        SwitchTargetInputJudger switchTargetInputJudger_ = new SwitchTargetInputJudger();
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            var vec = context.ReadValue<Vector2>();
            if (context.started || context.performed)
            {
                if (switchTargetInputJudger_.IsReceiveThisInput(vec, tdInputActionManager_.RightDirection))
                {
                    Logger.Log("SwitchTargetByDirection", "UpdateTarget");
                    figureViewModel_.SwitchTargetByDirection(tdInputActionManager_.RightDirection);
                }
            }
            else if (context.canceled)
            {
                switchTargetInputJudger_.ClearInputDirection();
            }

            GameMaster.Camera.UpdateVelocity(vec.x, vec.y);
        }
    }
}
