/*
 * Skips messages while the input is held: skipping turns on when the input starts and off when it
 * is canceled.
 */
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class SkipMessage : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameManager.Ui.ScenarioPlayer.SkipMessage(true);
            }
            else if (context.canceled)
            {
                GameManager.Ui.ScenarioPlayer.SkipMessage(false);
            }
        }
    }
}
