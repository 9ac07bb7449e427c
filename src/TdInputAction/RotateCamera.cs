/*
 * Rotates the camera continuously while an axis is held. The start callback launches a per-frame
 * loop, and every callback stores the latest value. The loop turns right for positive x and left
 * for negative x, at a rate set by the squared length. It stops when the value returns to zero or
 * when cancel fires its token.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.InputSystem;
namespace TdInputAction
{
    public class RotateCamera : TdInputActionBase
    {
        private CancellationTokenSource rotateCameraCts_;
        private Vector2 rotateCameraVec_;

        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            // This is stored before the phase branch, so the running loop picks up each new value.
            rotateCameraVec_ = context.ReadValue<Vector2>();
            
            if (context.started)
            {
                rotateCameraCts_= new CancellationTokenSource();
                doRotateCamera().Forget();
                
            }
            else if (context.canceled)
            {
                rotateCameraCts_.Cancel();
            }
        }

        private async UniTaskVoid doRotateCamera()
        {
            while (rotateCameraVec_.x != 0 || rotateCameraVec_.y != 0)
            {
                if (rotateCameraVec_.x > 0)
                {
                    // The rate uses the squared magnitude, so a half tilt gives 0.25 of the full
                    // rate.
                    var axis = rotateCameraVec_.sqrMagnitude;
                    GameMaster.Camera.RightRotation(axis);
                }
                else if (rotateCameraVec_.x < 0)
                { 
                    var axis = rotateCameraVec_.sqrMagnitude;
                    GameMaster.Camera.LeftRotation(axis);
                }
                await UniTask.Yield(rotateCameraCts_.Token);
            }
        }
    }
}
