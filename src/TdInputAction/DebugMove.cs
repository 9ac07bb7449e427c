/*
 * Debug free movement for the controlled figure. A press starts a per-frame loop that tints the
 * avatar blue, disables its push collider and moves the figure's root object with the gamepad. The
 * doingUpdate flag stops another press from starting a second loop. Holding right shoulder and
 * pressing start ends the loop and restores the collider, colour and performance state.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TdInputAction
{
    public class DebugMove : TdFigureInputActionBase
    {
        bool doingUpdate = false;
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                // The figure is looked up on the game board by the view model's id; nothing
                // happens when it is missing.
                if (!doingUpdate && GameManager.GameBoard.TryGetFigure(figureViewModel_.Figure.Id, out var figure))
                {
                    doUpdate(figure.PushBox, figure.Avatar).Forget();
                    doingUpdate = true;
                }
            }
        }

        async UniTaskVoid doUpdate(Collider collider, AvatarInfo avatarInfo)
        {
            avatarInfo.MaterialPainter.SetAllColor(Color.blue, 1f);
            collider.enabled = false;
            var target = collider.transform.root;
            figureViewModel_.PerformanceStart();

            bool canBreak = false;
            while (true)
            {
                // Stick x maps to world X and stick y to world Z, rotated about Y by the camera
                // rotation, then scaled to at most 0.2 units per frame.
                Vector3 vec = new Vector3(Gamepad.current.leftStick.ReadValue().x,0, Gamepad.current.leftStick.ReadValue().y);
                vec = Quaternion.Euler(0, GameMaster.ReadField.Camera.Rotation, 0) * vec;
                vec *= 0.2f;
                var yPos = 0f;
                // A lowers and Y raises by 0.2 per frame; Y is checked second, so it wins when
                // both are held.
                if(Gamepad.current.aButton.isPressed)
                {
                    yPos = -0.2f;
                }
                if (Gamepad.current.yButton.isPressed)
                {
                    yPos = 0.2f;
                }
                target.Translate(vec.x,yPos, vec.z, Space.World);
                // canBreak is true only after a frame with both right shoulder and start up, so a
                // chord already held when the loop begins cannot end it at once.
                if(canBreak && Gamepad.current.rightShoulder.isPressed && Gamepad.current.startButton.wasPressedThisFrame)
                {
                    collider.enabled = true;
                                        figureViewModel_.PerformanceEnd();
                    avatarInfo.MaterialPainter.RemoveAllColor();
                    doingUpdate = false;
                    break;
                }

                if (!canBreak)
                    canBreak = !Gamepad.current.rightShoulder.isPressed && !Gamepad.current.startButton.isPressed;
                // Waits one frame; the token cancels the wait when the root object is destroyed.
                await UniTask.Yield(target.GetCancellationTokenOnDestroy());
            }
        }
    }
}
