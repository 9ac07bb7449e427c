/*
 * Moves the controlled figure to its next skill slot once per press, acting only when the input
 * starts.
 */
namespace TdInputAction
{
    public class NextSkillSlot : TdFigureInputActionBase
    {
        protected override void onAction(UnityEngine.InputSystem.InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                figureViewModel_.NextSkillSlot();
            }
        }
    }
}
