/*
 * Sets the player's action shortcut mode while a modifier is held. The generic handler picks Main
 * or Sub from the binding option's shortcut type, the party handler picks Party, and both go back
 * to None on cancel.
 */
using UnityEngine.InputSystem;
using Game;
using Quabetro.Middleware;

namespace TdInputAction
{
    public class SwitchSpecialActionKeybind : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                // Any other shortcut type leaves the mode unchanged on press, but cancel still
                // resets it to None.
                switch (option.Shortcut)
                {
                    case ItemShortcutData.Types.ShortcutType.Main:
                        GameMaster.Player.OnActionShortcutMode.Value = Player.ActionShortcutMode.Main;
                        break;
                    case ItemShortcutData.Types.ShortcutType.Sub:
                        GameMaster.Player.OnActionShortcutMode.Value = Player.ActionShortcutMode.Sub;
                        break;
                }
            }
            else if (context.canceled)
            {
                GameMaster.Player.OnActionShortcutMode.Value = Player.ActionShortcutMode.None;
            }
        }
    }

    public class SwitchSpecialActionKeybindByParty : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameMaster.Player.OnActionShortcutMode.Value = Player.ActionShortcutMode.Party;

                // The mode is set to Party first; if the party plan is already complete, the same
                // press also finishes it.
                if (GameMaster.Player.Figure.Party.PartyPlanCompleted)
                {
                    GameMaster.Player.FinishPartyPlan();
                }
            }
            else if (context.canceled)
            {
                GameMaster.Player.OnActionShortcutMode.Value = Player.ActionShortcutMode.None;
            }
        }
    }
}
