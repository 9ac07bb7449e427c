/*
 * Two press handlers that open UI: one opens the main menu, the other goes to the map page with
 * the game paused. Both start asynchronous calls and Forget them, so the handler returns without
 * awaiting.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class OpenMenu : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                MenuAction.OpenMainMenu().Forget();
            }
        }
    }

    public class OpenMapPage : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                MonoSingleton<GameManager>.Instance.GoPageWithPause(nameof(MapPage)).Forget();
            }
        }
    }
}
