/*
 * Advances the scenario player to its next message once per press, acting only when the input
 * starts.
 */
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class NextMessage : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameManager.Ui.ScenarioPlayer.NextMessage();
            }
        }
    }
}
