/*
 * Sticks a projectile to what it hits and releases it after a set number of physics frames.
 * StickToTarget resizes the object and then handles three cases. A Field-layer hit leaves the
 * object in place, a StickySkillCatcher snaps it to a random slot, and any other collider pulls it
 * onto the surface. In the last two cases the object follows its anchor through a
 * ParentConstraint, while an end-of-frame loop keeps it turned toward a point fixed on that
 * anchor. Each case then plays the hit effect, schedules release and hides the listed objects.
 */
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;

namespace Quabetro.RangeSkill

{
    public class StickySkill : MonoBehaviour
    {
        /// <summary>
        /// 刺した時、閉じる予定のオブジェクトリスト
        /// </summary>
        [SerializeField, Label("刺す時に閉じるオブジェクト")]
        List<GameObject> needCloseObjectList_;
        /// <summary>
        /// 刺した後のフレーム数
        /// </summary>
        [SerializeField, Label("刺した後残る時間")]
        int stickFrame_ = 65;


        [SerializeField, Label("当たったら何倍のサイズに設定")]
        float hitResetSize_ = 1f;

        public List<GameObject> CloseObjectList => needCloseObjectList_;
        public int StickFrame => stickFrame_;
        public float ResetSize => hitResetSize_;

        SphereCollider collider_ = null;
        /// <summary>
        /// Fetched once and cached in collider_.
        /// </summary>
        SphereCollider selfCollider_ => (collider_ == null) ? collider_ = gameObject.GetComponentSafe<SphereCollider>() : collider_;


        Vector3 selfColliderCenter_ => selfCollider_.bounds.center + selfCollider_.transform.TransformVector(selfCollider_.center);

        public void StickToTarget(Collider target)
        {
            // Applied before any branch, so Field hits are resized too; the default of 1 leaves
            // the scale unchanged.
            gameObject.transform.localScale *= hitResetSize_;
            if (isHitMap(target))
            {
                MonoSingleton<TELSALIA.EffectSystem>.Instance.PlayObjectEffect(name, gameObject, target.gameObject);
                destroyByFrame(stickFrame_).Forget();
                inActiveNeedCloseObjects();
                return;
            }

            if (target.TryGetComponent(out StickySkillCatcher catcher))
            {
                stickToCatcher(catcher).Forget();
            }
            else
            {
                // With this exact name and the setting on, the object keeps its flight position
                // and facing and is only parented.
                if (name == "096_Arrow(Clone)" && QuabetroSetting.HackDisableArrowHitDirection) { }
                else
                {
                    resetToStickPosition(target);
                    lookAtHitPoint(target).Forget();
                }
                addParentConstraint(target.transform);
            }

            MonoSingleton<TELSALIA.EffectSystem>.Instance.PlayObjectEffect(name, gameObject, target.gameObject);
            destroyByFrame(stickFrame_).Forget();
            inActiveNeedCloseObjects();
        }

        bool isHitMap(Collider target) => target.gameObject.layer == LayerMask.NameToLayer("Field");

        void resetToStickPosition(Collider target)
        {
            // Example: reference point (0,0,2) and nearest surface point (0,0,1) give a move of
            // (0,0,-1); a point already inside the collider comes back unchanged, so nothing
            // moves.
            var closestPoint = target.ClosestPoint(selfColliderCenter_);
            var move = closestPoint - selfColliderCenter_;
            transform.AddPosition(move.x, move.y, move.z);
        }

        void addParentConstraint(Transform target)
        {
            var constraint = gameObject.AddComponentSingle<ParentConstraint>();
            constraint.AddSource(new ConstraintSource()
            {
                sourceTransform = target,
                weight = 1
            });

            var localPositionFromTarget = transform.position - target.position;
            var localDistance = localPositionFromTarget.magnitude;
            // The offset is kept in target space so it turns with the target, and normalising then
            // rescaling by the world distance drops the target's scale from its length. Example:
            // target at the origin turned 90° about Y, object at (1,0,0): distance 1, offset
            // (0,0,1).
            localPositionFromTarget = target.InverseTransformVector(localPositionFromTarget).normalized;
            constraint.SetTranslationOffset(0, localPositionFromTarget * localDistance);

            //転倒防止
            constraint.rotationAxis = Axis.None;
            // Only translation follows the target; rotation comes from the look-at loops.
            constraint.constraintActive = true;
        }

        async UniTask lookAtHitPoint(Collider lookAtTargetCollider)
        {
            var hitPoint = lookAtTargetCollider.ClosestPoint(selfColliderCenter_);
            var localHitPoint = lookAtTargetCollider.transform.InverseTransformPoint(hitPoint);

            // The loop has no exit and ends only when the destroy token cancels; the hit point is
            // rebuilt each frame from the target's position and rotation, not its scale.
            while (true)
            {
                var lookAtPoint = lookAtTargetCollider.transform.position + lookAtTargetCollider.transform.rotation * localHitPoint;
                transform.LookAt(lookAtPoint);
                await UniTask.WaitForEndOfFrame(cancellationToken: this.GetCancellationTokenOnDestroy());
            }
        }

        async UniTask stickToCatcher(StickySkillCatcher catcher)
        {
            var data = catcher.GetStickPosition();
            transform.SetPosition(data.PositionTransform.position);
            addParentConstraint(data.PositionTransform);
            var localHitPoint = data.LookAtTransform.InverseTransformPoint(data.PositionTransform.position);
            while (true)
            {
                var lookAtPoint = data.LookAtTransform.position + data.LookAtTransform.rotation * localHitPoint;
                transform.LookAt(lookAtPoint);
                await UniTask.WaitForEndOfFrame(cancellationToken: this.GetCancellationTokenOnDestroy());
            }

        }

        void inActiveNeedCloseObjects()
        {
            // Each list entry must be non-null.
            needCloseObjectList_.ForEach(o => o.SetActive(false));
        }

        async UniTaskVoid destroyByFrame(int activeFrame)
        {
            // Counts FixedUpdate ticks, so 65 frames at a 0.02 s step is 1.3 s.
            await UniTask.DelayFrame(activeFrame, PlayerLoopTiming.FixedUpdate, this.GetCancellationTokenOnDestroy());
            Toybox.Release(gameObject);
        }

        /// <summary>
        /// 外部からCloseObjectを切り替える
        /// </summary>
        public void SetCloseObjectList(List<GameObject> targets)
        {
            // Keeps the caller's list itself, not a copy.
            needCloseObjectList_ = targets;
        }

        /// <summary>
        /// 刺さってからのフレーム数を外部から切り替える
        /// </summary>
        public void SetStickFrame(int frame) => stickFrame_ = frame;

        /// <summary>
        /// Used on the next StickToTarget, where it multiplies the current local scale.
        /// </summary>
        public void SetStickerScale(float value) => hitResetSize_ = value;
    }
}
