/*
 * On press, restarts from the player's last camp when that is allowed, and otherwise goes home
 * instead.
 */
using UnityEngine.InputSystem;
using Quabetro.Middleware;
namespace TdInputAction
{
    public class RetryLastCamp : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                // The check runs first, so RetryLastCamp is called only when it is permitted.
                if (GameMaster.Player.CanRetryLastCamp)
                {
                    GameMaster.Player.RetryLastCamp();
                }
                else
                {
                    GameManager.GoToHome();
                }
            }
        }
    }
}
