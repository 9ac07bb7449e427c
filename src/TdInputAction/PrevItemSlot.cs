/*
 * Moves the controlled figure to its previous item slot once per press, acting only when the input
 * starts.
 */
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class PrevItemSlot : TdFigureInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                figureViewModel_.PrevItemSlot();
            }
        }
    }
}
