/*
 * Picks party special actions by direction. The stick handler sends the right stick's signed angle
 * from up, or -1 when the stick is released or inside the dead zone. The mouse handler works in
 * two presses: the first tracks the cursor against the screen centre, and the second, in party
 * shortcut mode, uses the selected action. The use handler fires the selected action in party
 * mode.
 */
using Quabetro.Middleware;
using Game;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TdInputAction
{
    public class SelectPartySpecialAction : TdInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            var vec = context.ReadValue<Vector2>();
            // Cancel and a short vector both reset to -1; the threshold here is compared against
            // the plain length, not the squared length that LeftStick uses.
            if (context.canceled || vec.magnitude < G.InputConfig.RightStickThreshold)
            {
                GameMaster.Player.SetPartyActionAngle(-1);
            }
            else if (context.started || context.performed)
            {

                var joyVec = new QuabetroVector2(vec);
                var angle = QuabetroAngleCalculator.SignedAngle(QuabetroVector2.Up, joyVec);
                GameMaster.Player.SetPartyActionAngle(angle);
            }
        }
    }

    public class SelectPartySpecialActionMouse : TdFigureInputActionBase, ITdInputActionUpdate
    {
        /// <summary>
        /// Set by the first press and cleared when the cursor returns near the centre or an action
        /// is used; Update does nothing while it is false.
        /// </summary>
        bool canUpdate_ = false;
        Vector2 screenCenter_ = Vector2.zero;
        public void Update()
        {
            if (!canUpdate_)
            {
                return;
            }

            var mouse = Mouse.current;
            if(mouse == null)
            {
                return;
            }
            var mousePos = mouse.position.ReadValue();
            const float checkDistance = 25f;

            //  2次元ベクトルからベクトルの角度を取得
            var mouseDir = (mousePos - screenCenter_).normalized;
            var distance = Vector2.Distance(mousePos, screenCenter_);
            // Within 25 pixels of the centre counts as deselecting: the angle resets to -1 and
            // tracking stops, so another press is needed to start again.
            if (distance < checkDistance)
            {
                GameMaster.Player.SetPartyActionAngle(-1);
                canUpdate_ = false;
            }
            else
            {
                // Atan2(x, y) measures from straight up toward +x, e.g. a cursor directly right of
                // centre gives 90, and one directly left gives -90.
                var angle = Mathf.Atan2(mouseDir.x, mouseDir.y) * Mathf.Rad2Deg;
                GameMaster.Player.SetPartyActionAngle(angle);
            }
        }

        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                if (!canUpdate_)
                {
                    canUpdate_ = true;
                    var mouse = Mouse.current;
                    // canUpdate_ is already set when no mouse exists; Update then returns early
                    // each time because Mouse.current is null.
                    if (mouse == null)
                    {
                        return;
                    }
                    // Integer halves, e.g. a 1920 by 1080 screen gives (960, 540).
                    screenCenter_ = new Vector2(Screen.width / 2, Screen.height / 2);
                }
                else
                {
                    // Outside party shortcut mode a second press changes nothing and tracking
                    // keeps running.
                    if (GameMaster.Player.OnActionShortcutMode.Value == Player.ActionShortcutMode.Party)
                    {
                        var (index, itemType) = GameMaster.Player.GetPartyActionSelectData(GameMaster.Player.OnUpdatePartyActionSelect.Value.Index);
                        figureViewModel_.UseActionSlotByParty(index, itemType, true);

                        canUpdate_ = false;
                        screenCenter_ = Vector2.zero;
                        GameMaster.Player.SetPartyActionAngle(-1);
                    }
                }

            }
        }
    }

    public class UsePartySpecialAction : TdFigureInputActionBase
    {
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                if (GameMaster.Player.OnActionShortcutMode.Value == Player.ActionShortcutMode.Party)
                {
                    var (index, itemType) =
                        GameMaster.Player.GetPartyActionSelectData(GameMaster.Player.OnUpdatePartyActionSelect.Value.Index);
                    figureViewModel_.UseActionSlotByParty(index, itemType, true);
                }
            }
        }
    }
}
