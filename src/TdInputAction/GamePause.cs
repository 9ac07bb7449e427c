/*
 * Pause handlers: the start handler pauses the game and puts the player into pause operation mode,
 * and the end handler resumes the game and returns the player to battle operation mode.
 */
using UnityEngine.InputSystem;
using static Player;
using Quabetro.Middleware;

namespace TdInputAction
{
    public class GamePauseStart : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameMaster.Instance.GamePauseStart();
                // GamePauseEnd undoes both steps in the same order, resuming first and then
                // restoring the mode.
                GameMaster.Player.ChangeOperationMode(OperationMode.GamePause);
            }
        }
    }

    public class EditorPause : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
            }
        }
    }

    public class GamePauseEnd : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameMaster.Instance.GamePauseEnd();
                GameMaster.Player.ChangeOperationModeByBattle();
            }
        }
    }
}
