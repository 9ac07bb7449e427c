/*
 * Party plan handlers: one starts the plan only when the field has a boss, and the other finishes
 * the plan unconditionally.
 */
using Quabetro.Middleware;
using UnityEngine.InputSystem;

namespace TdInputAction
{
    public class StartPartyPlan : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                // With no boss the press is ignored.
                if (GameMaster.ReadField.ExistBoss)
                {
                    GameMaster.Player.StartPartyPlan();
                }
            }
        }
    }
    public class PartyPlanIgnition : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameMaster.Player.FinishPartyPlan();
            }
        }
    }
}
