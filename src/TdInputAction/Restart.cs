/*
 * Loads the map numbered 0 on each press, acting only when the input starts.
 */
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class Restart : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                GameManager.LoadMap(0);
            }
        }
    }
}
