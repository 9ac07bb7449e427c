/*
 * On press, returns home after restoring normal time speed.
 */
using UnityEngine;
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class ReturnToTavern : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                // The time scale goes back to 1 first, so a slowed or stopped time scale does not
                // carry over past leaving.
                Time.timeScale = 1f;
                GameManager.GoToHome();
            }
        }
    }
}
