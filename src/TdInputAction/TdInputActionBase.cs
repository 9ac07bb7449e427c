/*
 * Base of the input handlers. OnAction records the press time on start. On cancel it calls
 * onCancel when the release came within cancelTime_, and it always forwards to onAction
 * afterwards.
 */
using UnityEngine.InputSystem;

namespace TdInputAction
{
    public abstract class TdInputActionBase
    {
        protected ITdInputActionManager tdInputActionManager_;
        double canceledStartTime_ = 0;
        protected double cancelTime_ = 0;
        public virtual void Init(ITdInputActionManager tdInputActionManager)
        {
            tdInputActionManager_ = tdInputActionManager;
            init();
        }
        public void OnAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                canceledStartTime_ = context.time;
            }
            else if (context.canceled)
            {
                // With cancelTime_ left at 0, this fires only when the release shares the press
                // timestamp; DashAndRolling sets its own window.
                if (context.time - canceledStartTime_ <= cancelTime_)
                {
                    onCancel();
                }
            }
            // This runs after onCancel, so a subclass's quick-release hook runs before its own
            // cancel handling.
            onAction(context, option);
        }
        protected virtual void init()
        {
        }
        protected virtual void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
        }

        protected virtual void onCancel()
        {
        }
    }
}
