/*
 * Revives the controlled figure once per press, acting only when the input starts.
 */
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class Revive : TdFigureInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                figureViewModel_.Revive();
            }
        }
    }
}
