/*
 * Moves the controlled figure to its next item slot once per press, acting only when the input
 * starts.
 */
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class NextItemSlot : TdFigureInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                figureViewModel_.NextItemSlot();
            }
        }
    }
}
