/*
 * Turns a collider into a hit box that is live for a timed window measured in fixed frames.
 * Execute picks the window length, prepares the collider and skill data, and starts
 * doExecuteSkill. doExecuteSkill keeps the collider off for delayFrame_ frames, turns it on, and
 * calls discard when the window ends. discard turns the collider off and raises
 * processWhenDestroy_; DestroyGameObject is meant as a listener for that event. Hits and remove
 * events can end the window early.
 */
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Quabetro.Middleware;
using Command;
using Game;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process;


namespace Quabetro.RangeSkill
{
    [Obsolete("古い仕組みです。RangeSkillEx を使ってください。")]
    public class SingleRangeSkill : BaseRangeSkill
    {
        [SerializeField, Label("判定として使用する Collider")] private Collider skillCollider_;
        [SerializeField, Label("当たり判定発生待ちフレーム")] int delayFrame_ = 0;
        [SerializeField, Label("デフォルトの当たり判定の持続フレーム")]
        int defaultActiveFrame_ = 0;
        [SerializeField, Label("発動者がダメージを受けたときに判定削除")] bool destroyIfDamaged_ = false;
        [SerializeField, Label("ヒット時に判定削除")] bool destroyIfHit_ = false;
        [BoxGroup("Current")]
        [SerializeField, ReadOnly, Label("当たり判定の持続フレーム")] int activeFrame_ = 0;
        [SerializeField, Label("オブジェクト破棄時の追加処理")]
        UnityEvent processWhenDestroy_;

        public override void Execute(SkillEntity.Data info, int activeFrame)
        {
            // A positive argument overrides the default, and otherwise the default applies. When
            // both are zero, the collider stays on until a hit or a remove event ends it.
            activeFrame_ = defaultActiveFrame_;
            if (activeFrame > 0)
            {
                activeFrame_ = activeFrame;
            }
            // The collider is registered before the skill data and before doExecuteSkill first
            // disables it.
            initBySkillCollider(skillCollider_);
            initBySkillEntity(info);
            doExecuteSkill().Forget();
        }

        public override void DoSkillHit(BeSkillHitResponse res)
        {
            // Owner damage and the skill's own hit are checked separately, so one response can
            // trigger discard twice.
            if (destroyIfDamaged_ && isSameOwnerFigureId(res.FigureId))
            {
                discard();
            }
            
            if (destroyIfHit_ && isSameSkillContextId(res.SkillContextId))
            {
                discard();            
            }
        }

        public override void DoRemoveSkill(RemoveRangeSkillEventResponse res) => discard();

        private async UniTaskVoid doExecuteSkill()
        {
            disableCollider();
            if (delayFrame_ > 0)
            {
                // Both waits run at LastFixedUpdate and stop if the object is destroyed. Example:
                // a delay of 3 and an active count of 10 give a live window from about physics
                // step 3 to 13.
                await UniTask.DelayFrame(delayFrame_, PlayerLoopTiming.LastFixedUpdate, this.GetCancellationTokenOnDestroy());
            }
            enableCollider();

            if (activeFrame_ > 0)
            {
                await UniTask.DelayFrame(activeFrame_, PlayerLoopTiming.LastFixedUpdate, this.GetCancellationTokenOnDestroy());
                discard();
            }
        }
        
        private void discard()
        {
            disableCollider();
            // Whatever listens here decides the object's fate; discard itself only turns the
            // collider off.
            processWhenDestroy_.Invoke();
        }
        
        // Inspector でカスタムアクションを選択できないので、
        // 代わりにコールバック
        public void DestroyGameObject()
        {
            Toybox.Release(gameObject);
        }

        #region EditorSupport

        public void SetupForCommonRangeSkill(Collider collider, int activeFrame, bool destroyIfHit = false)
        {
            // This replaces the whole event, which drops any listeners set in the Inspector, so
            // discard then releases the object. The delay and the damage flag are left as they
            // were.
            skillCollider_ = collider;
            defaultActiveFrame_ = activeFrame;
            destroyIfHit_ = destroyIfHit;
            processWhenDestroy_ = new UnityEvent();
            processWhenDestroy_.AddListener(DestroyGameObject);
        }

        #endregion
    }
}
