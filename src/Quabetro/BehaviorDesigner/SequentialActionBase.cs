/*
 * Runs a list of action skills one after another as a behavior tree task. OnStart rolls each
 * skill's counter chance, then starts an async execute loop on a new cancellation source. Before
 * each request the loop waits until the figure can act and, when asked, until the target is in
 * front; it writes status_, which OnUpdate turns into Running or Success. The AbortSkill and
 * DamagedByPlayer events set actionCancel_, which breaks the combo between skills unless
 * DontActionCancel is set. blackBoard_.IsExecutingSkill stays true while the loop runs, and is
 * cleared when it ends, after an abort, or on behavior complete.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Cysharp.Threading.Tasks;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{

    /// <summary> スキルを発生させるベース </summary>
    public abstract class SequentialActionBase : ActionBase
    {
        [Header("どんなときでもスキル発動する")]
        [global::BehaviorDesigner.Runtime.Tasks.Tooltip("気絶中であるなどを無視して、いつ何時もスキルを実行するか\nただしターゲット指定は必要")]
        public bool ForceExecute;

        [Header("ターゲット指定なしでの実行を許可")]
        public bool AcceptNonTarget;

        [Header("スキルキャンセルで中断しない")]
        public bool DontActionCancel;

        List<ActionSkillData> skillDatas_;

        bool actionCancel_ = false;

        /// <summary>
        /// True only after a skill was sent, when that last skill rolled counterable and the
        /// blackboard "Counter" timer has ended.
        /// </summary>
        bool isLastSkillCounterable_ => skillCount_ != 0 && skillDatas_[skillCount_ - 1].isCounterTriggerable && blackBoard_.Timer.IsEndFrame("Counter");

        /// <summary>
        /// Number of requests sent in the current run; execute resets it to 0.
        /// </summary>
        int skillCount_ = 0;
        Status status_;
        /// <summary>
        /// Linked to the destroy token; a restart or a conditional abort cancels it.
        /// </summary>
        CancellationTokenSource executeCts_;

        /// <summary>
        /// A cancel breaks the combo only when DontActionCancel is false.
        /// </summary>
        bool isComboBreak_ => actionCancel_ && !DontActionCancel;

        /// <summary> スキルを実行するかリストをオーバーライドする </summary>
        protected abstract List<ActionSkillData> getSkillSet();

        void onAbortSkill()
        {
            actionCancel_ = true;
        }

        void onDamagedByPlayer()
        {
            // |= keeps an earlier cancel set even when this hit cannot counter.
            actionCancel_ |= isLastSkillCounterable_;
        }

        protected override void onAwake()
        {
            base.onAwake();
            // Registered once here and unregistered in OnBehaviorComplete.
            Owner.RegisterEvent(figureAi_.EventNames.GetName(FigureAi.EventName.AbortSkill), onAbortSkill);
            Owner.RegisterEvent(figureAi_.EventNames.GetName(FigureAi.EventName.DamagedByPlayer), onDamagedByPlayer);
        }

        public override void OnEnd()
        {
            blackBoard_.IsCounterTriggerable = false;
        }

        public override void OnBehaviorComplete()
        {
            base.OnBehaviorComplete();
            // Setting the cancel flag releases any loop wait that checks isComboBreak_.
            actionCancel_ = true;
            blackBoard_.IsExecutingSkill = false;
            Owner.UnregisterEvent(figureAi_.EventNames.GetName(FigureAi.EventName.AbortSkill), onAbortSkill);
            Owner.UnregisterEvent(figureAi_.EventNames.GetName(FigureAi.EventName.DamagedByPlayer), onDamagedByPlayer);
        }

        public override void OnConditionalAbort()
        {
            figureAi_.MoveController.EnableRotation = true;
            // Stops the loop; IsExecutingSkill is cleared later, once the figure can act again.
            executeCts_?.Cancel();
            disableExecutingSkill().Forget();
        }

        private async UniTaskVoid disableExecutingSkill()
        {
            await UniTask.WaitUntil(() => figureViewModel_.Figure.CanActionByNpc, cancellationToken: getCancellationTokenOnDestroy());
            blackBoard_.IsExecutingSkill = false;
        }

        public override void OnStart()
        {
            figureAi_.MoveController.SetRun(false);// 歩きにする
            skillDatas_ = getSkillSet();
            setCounterTriggerable();

            // A run still in progress is cancelled before the new one starts.
            executeCts_?.Cancel();
            executeCts_?.Dispose();
            executeCts_ = CancellationTokenSource.CreateLinkedTokenSource(getCancellationTokenOnDestroy());
            execute(executeCts_.Token, skillDatas_).Forget();
        }

        public override TaskStatus OnUpdate()
        {
            switch (status_)
            {
                case Status.Processing:
                    return TaskStatus.Running;
                // After WaitEvent, one more Running is returned, and Success comes on the next
                // update.
                case Status.WaitEvent:
                    // スキル使用イベントを処理を飛ばすことを保証するため1フレーム遅延
                    status_ = Status.Finish;
                    return TaskStatus.Running;
                case Status.Finish:
                    figureAi_.MoveController.EnableRotation = true;
                    return TaskStatus.Success;
                default:
                    return TaskStatus.Running;
            }
        }

        private async UniTaskVoid execute(CancellationToken cancellationToken, List<ActionSkillData> skills)
        {
            // ターゲットがいないときは何もせず終了する
            if (!figureData_.IsTargeting && !AcceptNonTarget)
            {
                // Without a target, and with AcceptNonTarget off, no skill is sent and the task
                // moves straight on to finishing.
                blackBoard_.IsExecutingSkill = false;
                status_ = Status.WaitEvent;
                return;
            }
            // Cleared for each run so that a cancel from an earlier run does not break this one.
            actionCancel_ = false;
            status_ = Status.Processing;
            blackBoard_.IsExecutingSkill = true;
            skillCount_ = 0;
            foreach (var skillInfo in skills)
            {
                figureAi_.MoveController.EnableRotation = false;
                // Waits for the figure to be free to act, or for a cancel.
                await UniTask.WaitUntil(() => isComboBreak_ || figureData_.CanActionByNpc, cancellationToken: cancellationToken);
                if (isComboBreak_)
                {
                    Logger.LogWarning($"{figureData_.LogHeader} スキルの実行を中断: {skillInfo.ActionSkillId}");
                    break;
                }

                // Publishes this skill's counter roll; OnEnd clears it.
                blackBoard_.IsCounterTriggerable = skillInfo.isCounterTriggerable;
                if (skillInfo.ForceFaceToTarget && figureData_.IsTargeting)
                {
                    figureAi_.MoveController.EnableRotation = true;
                    // Rotation is re-enabled only while turning to face the target; this wait
                    // also ends if the target is lost or the combo is cancelled.
                    await UniTask.WaitUntil(() => isComboBreak_ || !figureData_.IsTargeting || checkIsInCircularSector(), cancellationToken: cancellationToken);
                    if (isComboBreak_)
                    {
                        Logger.LogWarning($"{figureData_.LogHeader} スキルの実行を中断: {skillInfo.ActionSkillId}");
                        break;
                    }
                }
                Logger.Log($"{figureData_.LogHeader} 【Sequential】send action request : {skillInfo.ActionSkillId}");
                // Always sends Center as the direction; ForceExecute is passed through.
                aiActionInput_.UseActionSkill(skillInfo.ActionSkillId, Game.Directions.Center, ForceExecute);
                skillCount_++;
            }
            // Runs after a full loop or a break, and keeps IsExecutingSkill true until the last
            // skill lets the figure act again.
            await UniTask.WaitUntil(() => figureData_.CanActionByNpc, cancellationToken: cancellationToken);

            blackBoard_.IsExecutingSkill = false;
            status_ = Status.WaitEvent;
        }

        private void setCounterTriggerable()
        {
            foreach (var v in skillDatas_)
            {
                var prob = v.CounterHappenProb;
                // A chance of 0 never counters, so no roll is made.
                if (prob == 0)
                {
                    v.isCounterTriggerable = false;
                    continue;
                }

                // Random.Range(0,100) gives 0..99 and the test is <=. So a chance of 30 passes on
                // 31 of the 100 values, and 99 or more always passes.
                var seed = Random.Range(0, 100);
                v.isCounterTriggerable = seed <= prob;
            }
        }

        /// <summary> ターゲットが円扇形の中にいるかどうかをチェック </summary>
        private bool checkIsInCircularSector()
        {
            if (!figureData_.IsTargeting) return false;
            var searchInfo = figureData_.SearchInfo;
            // 円扇形（正面）
            var circularSector = new CircularSector(transform.position, searchInfo.Range + 99f, transform.forward, searchInfo.Angle);

            // The target position is read from the shared FigureAi.
            return CircularSector.IsInArea(circularSector, sharedFigureAi_.Value.Target.Transform.position);
        }

        enum Status
        {
            Processing, // 処理中
            /// <summary>
            /// Loop finished; OnUpdate switches it to Finish one update later.
            /// </summary>
            WaitEvent,
            Finish,  // 完了状態
        }

    }
}
