/*
 * Joins one plan task id with a key-amount store and derives progress from the task's master
 * record, which each property looks up again through G.FindPlanTaskById. Count is read from the
 * store under the task's KeyCountDatabaseId. With RequiredCount 10, MaxCompleteCount 2 and Count
 * 25, Completed is true, CompleteCount is min(2, 25/10) = 2, Progress is capped at 1 and Bonus is
 * twice the task bonus. CompleteCount uses integer division, so a RequiredCount of 0 throws
 * DivideByZeroException.
 */
using Master;
using System;

namespace Game
{
    public struct PlanTaskData
    {
        public int PlanTaskId { get; private set; }

        private IReadOnlyKeyAmountDatabase keyCountDatabase_;

        public int Count => keyCountDatabase_.GetAmount(PlanTask.KeyCountDatabaseId);

        public bool Display
        {
            get
            {
                // Unlisted timings show the task; the in-progress timing shows it once Count is
                // positive, including after completion.
                switch (PlanTask.DisplayTiming)
                {
                    case Master.PlanTask.Types.DisplayTiming.DisplayAtDefault:
                        return true;
                    case Master.PlanTask.Types.DisplayTiming.DisplayAtInProgress:
                        return Count > 0;
                    case Master.PlanTask.Types.DisplayTiming.DisplayAtCompleted:
                        return Completed;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// 表示用の達成数
        /// ※ 1回達成したらマックスになるタスクの場合はマックスで表示させたい
        /// </summary>
        public int DisplayCount => IsCompleteOnce ? Math.Min(Count, PlanTask.RequiredCount) : Count;

        /// <summary>
        /// 達成済み
        /// </summary>
        public bool Completed => Count >= PlanTask.RequiredCount;

        /// <summary>
        /// 1回達成したら達成済み（基本的に投擲術のような使用回数系のタスク）
        /// </summary>
        public bool IsCompleteOnce => PlanTask.MaxCompleteCount == 1;

        /// <summary>
        /// 達成した回数（基本的に投擲術のような倒した数）
        /// </summary>
        public int CompleteCount => Math.Min(PlanTask.MaxCompleteCount, Count / PlanTask.RequiredCount);
        
        /// <summary>
        /// 進行中
        /// </summary>
        public bool InProgress => Count > 0 && !Completed;

        /// <summary>
        /// タスクに紐づく計画タスク
        /// </summary>
        public PlanTask PlanTask => G.FindPlanTaskById(PlanTaskId);

        /// <summary>
        /// 現在の進捗状況
        /// </summary>
        public float Progress => Math.Min(1f, (float)Count / (float)PlanTask.RequiredCount);

        /// <summary>
        /// ボーナス
        /// </summary>
        public float Bonus => CompleteCount * PlanTask.Bonus;

        public int BonusForDisplay
        {
            get
            {
                // Turns the bonus fraction into a whole percentage by truncation, so 0.5 becomes
                // 50.
                var floatValue = (this.Bonus * 100f);
                
                return (int)floatValue;
            }
        }

        public bool IsSamePlanTaskId(int planTaskId) => planTaskId == PlanTaskId;

        /// <summary>
        /// Only stores the store and id; nothing is read until a property is accessed.
        /// </summary>
        public PlanTaskData(IReadOnlyKeyAmountDatabase achievement, int planTaskId)
        {
            keyCountDatabase_ = achievement;
            PlanTaskId = planTaskId;
        }
    }
}
