/*
 * Drives one physics fragment through splitting and recovery. SplitSetting runs the optional split
 * process on the rigidbody, places an inactive fragment on its reference transform, and turns
 * colliders and gravity on. Recovery merges the common and per-fragment settings, waits the delay
 * frames, stops the body and disables physics, and may shake it. It then eases position and
 * rotation back to PositionReference and keeps the fragment pinned there every frame until the
 * token cancels. Cancelling during the delay ends Recovery before anything moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Game;
using UnityEngine;
using Views.Physics.Fragment.RecoveryProperty;
using Views.Physics.Fragment.SplitProperty;

namespace Views.Physics.Fragment
{
    public class Fragment
    {
        // Split 直後 rigidbodyが追加されてるので
        public Rigidbody Rigidbody => fragmentInfo_.Fragment.AddComponentSingle<Rigidbody>();
        private FragmentInfo fragmentInfo_;
        private List<Collider> colliders_;
        private List<ISplitPropertyProcess> splitPropertyProcesses_;
        /// <summary>
        /// Fetched again from the split property on each access; a null process is skipped where it
        /// is called.
        /// </summary>
        private ISplitPropertyProcess splitProcessEntry_ => fragmentInfo_.SplitProperty.GetProcess();

        public Fragment(FragmentInfo fragmentInfo)
        {
            fragmentInfo_ = fragmentInfo;
            // Colliders are collected once here, so setPhysicEnable toggles only those present at
            // construction.
            colliders_ = fragmentInfo_.Fragment.GetComponents<Collider>().ToList();
        }
        
        public void SplitSetting()
        {
            splitProcessEntry_?.Execute(Rigidbody);
            // Only an inactive fragment is moved onto PositionReference before physics starts; a
            // missing reference logs a warning and leaves the fragment where it is.
            if (!fragmentInfo_.Fragment.activeInHierarchy)
            {
                if (fragmentInfo_.PositionReference == null)
                {
                    Debug.LogWarning(fragmentInfo_.name + " の参照がない"); 
                }
                else
                {
                    fragmentInfo_.Fragment.transform.position = fragmentInfo_.PositionReference.position;
                    fragmentInfo_.Fragment.transform.eulerAngles = fragmentInfo_.PositionReference.eulerAngles;
                }
            }
            
            setPhysicEnable(true);
        }

        private void setPhysicEnable(bool enable)
        {
            foreach (var col in colliders_)
            {
                col.enabled = enable;
            }
            Rigidbody.useGravity = enable;
        }
        
        public async UniTask Recovery(AllRecoveryPropertyFactory commonSetting,CancellationToken cancel)
        {
            // 共通設定 が Fragment 専用設定で上書き
            var combineSetting = commonSetting.DecorateBy(fragmentInfo_.RecoveryPropertyFactory);

            bool isCancel=false;
            // A DelayFrame of zero or less skips the wait and leaves isCancel false.
            if (combineSetting.DelayFrame > 0)
            {
                isCancel = await UniTask.DelayFrame(combineSetting.DelayFrame, cancellationToken: cancel)
                    .SuppressCancellationThrow();
            }

            if (isCancel)
            {
                return;
            }
            
            // 止まった状態から 戻り時間
            Rigidbody.angularVelocity = Rigidbody.velocity= Vector3.zero;
            // Velocity is cleared, and gravity and colliders are turned off, so the rigidbody does
            // not move the fragment while the shake and the move drive the transform.
            setPhysicEnable(false);
            
            // shake
            if (combineSetting.IsValidShakeSetting())
            {
                isCancel = await shake(
                    combineSetting.ShakeSecond,
                    combineSetting.ShakeStrength,
                    combineSetting.ShakeVibrato,
                    cancel).SuppressCancellationThrow();
            }

            if (isCancel)
            {
                return;
            }
            await moveToReference(combineSetting.MoveFrame, combineSetting.RecoveryPositionEasingPhase, cancel);
        }
        
        private async UniTask shake(float time, Vector3 strength, int vibrato, CancellationToken cancel)
        {
            bool shake = true;
            // The arguments after vibrato are randomness 90, snapping off and fade-out off;
            // OnComplete clears the flag that ends the loop.
            var tween=fragmentInfo_.Fragment.transform.DOShakePosition(time,strength,vibrato, 90,false,false)
                .OnComplete(() => { shake = false; });
            bool isCancel = false;
            
            while (shake && !isCancel)
            {
                isCancel = await UniTask.WaitForEndOfFrame(cancel).SuppressCancellationThrow();
                // On cancellation the tween is killed and isCancel ends the loop, so the method
                // returns without throwing.
                if (isCancel)
                {
                    tween.Kill();
                }
            }
        }

        /// <summary>
        /// 所定位置以外の戻し
        /// </summary>
        private async UniTask moveToReference(int frame, AnimationCurve easingCurve, CancellationToken cancel)
        {
            Game.Logger.Info($"{fragmentInfo_.Fragment.gameObject.name} recovery :{frame}", "FragmentProcess");

            // Position and rotation run together with the same curve and frame count; the goal is
            // read again every frame, so a moving reference is followed.
            var recoveryPos = recoveryVector3(
                fragmentInfo_.Fragment.transform.position,
                () => fragmentInfo_.PositionReference.position,
                (newPos) => fragmentInfo_.Fragment.transform.position = newPos,
                easingCurve,
                frame,
                cancel);

            var recoveryAngle = recoveryVector3(
                fragmentInfo_.Fragment.transform.eulerAngles,
                () => fragmentInfo_.PositionReference.eulerAngles,
                (newAngle) => fragmentInfo_.Fragment.transform.eulerAngles = newAngle,
                easingCurve,
                frame,
                cancel);


            // Cancellation thrown by either lerp is caught here; the pinning loop then sees the
            // cancelled token and exits without running.
            await UniTask.WhenAll(recoveryPos, recoveryAngle).SuppressCancellationThrow();
            
            // Fire-and-forget, so Recovery completes when the move does while the fragment stays
            // pinned at the end of each frame until the token cancels.
            keepPositionOnReference(cancel).Forget();
        }

        private async UniTask keepPositionOnReference(CancellationToken cancel)
        {
            while (!cancel.IsCancellationRequested)
            {
                fragmentInfo_.Fragment.transform.position = fragmentInfo_.PositionReference.position;
                fragmentInfo_.Fragment.transform.eulerAngles = fragmentInfo_.PositionReference.eulerAngles;
                await UniTask.WaitForEndOfFrame(cancel).SuppressCancellationThrow();
            }
        }
        
        /// <summary>
        /// Lerps from the value captured at the start toward the current goal, evaluating
        /// easingCurve at rate i / frame, then writes the exact goal. Example: frame 4 evaluates at
        /// 0, 0.25, 0.5 and 0.75 over four frames, then sets the goal; frame 0 skips the loop and
        /// snaps straight to the goal.
        /// </summary>
        private async UniTask recoveryVector3(
            Vector3 oriValue, 
            Func<Vector3> goalValueGetter,
            Action<Vector3> valueSetter,
            AnimationCurve easingCurve,
            int frame,
            CancellationToken cancel)
        {
            for (var i = 0; i < frame; i++)
            {
                float rate =(float) i / frame;
                var goalValue = goalValueGetter();
                var lerpRate = easingCurve.Evaluate(rate);
                var value = Vector3.Lerp(oriValue, goalValue, lerpRate);
                valueSetter(value);
            
                // This await is not suppressed, so cancellation throws out of the loop and the
                // final goal write is skipped.
                await UniTask.WaitForEndOfFrame(cancel);
            }
            valueSetter(goalValueGetter());
            
        }
    }
}
