/*
 * Four press handlers, each storing a fresh CommonButton on a player field: decide, cancel and two
 * extra inputs. Each assigns only on start and replaces any earlier value, so every press gives a
 * new instance.
 */
using Quabetro.Middleware;
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class Decide : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                // Performed and canceled phases leave the stored button untouched.
                GameMaster.Player.Decide = CommonButton.New();
            }
        }

    }

    public class Cancel : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameMaster.Player.Cancel = CommonButton.New();
            }
        }
    }
    public class ExtraInputA : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameMaster.Player.ExtraInputA = CommonButton.New();
            }
        }
    }

    public class ExtraInputB : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameMaster.Player.ExtraInputB = CommonButton.New();
            }
        }
    }
}
