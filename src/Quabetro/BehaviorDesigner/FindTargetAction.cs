/*
 * Selects an attack target through the view model according to FindMode and reports Success, or
 * Failure when IsReturnFailureWhenTargetNull is set and the selection returned false. Each mode
 * maps to one SetTarget method; whether a target is held afterwards is checked by a separate task.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 攻撃対象を探すアクション.
    /// </summary>
    [TaskDescription("攻撃対象を探す。\n" +
                     "●　FindModes\n" +
                     "   Searched：最もヘイト値の高いキャラクターを攻撃対象とする.\n" +
                     "   Attacker：攻撃してきた対象を攻撃対象とする.\n" +
                     "【Success】: 常に.\n" +
                     "※　ターゲットを持っているかどうかは、IsTargeting タスクを使用せよ."
    )]
    [TaskName("攻撃対象を探す")]
    public class FindTargetAction : ActionBase
    {
        /// <summary>
        /// Each member maps one-to-one onto a figureViewModel_ SetTarget method in OnUpdate.
        /// </summary>
        public enum FindingModes
        {
            Searched,
            Attacker,
            Player,
            PlayerTarget,
            PlayerNearestEnemy,
            NearestEnemy,
            NearestBoss,
            Boss,
        };

        [Header("ターゲットを探すモード")]
        public FindingModes FindMode;

        /// <summary>
        /// Passed only in Searched mode; the other modes ignore it.
        /// </summary>
        [Header("「Searched専用」パーティーと同じ対象を選択しないか？")]
        public bool IsNotOverlapWithParty = true;
        [Header("ターゲットが探さない際に、失敗を戻す")]
        public bool IsReturnFailureWhenTargetNull = false;

        public override TaskStatus OnUpdate()
        {
            // Stays false for any FindMode not listed in the switch, which then counts as not
            // found.
            bool result = false;
            switch (FindMode)
            {
                case FindingModes.Searched:
                    result = figureViewModel_.SetTargetByHate(IsNotOverlapWithParty);
                    break;
                case FindingModes.Attacker:
                    result = figureViewModel_.SetTargetByAttacker();
                    break;
                case FindingModes.Player:
                    result = figureViewModel_.SetTargetByPlayer();
                    break;
                case FindingModes.PlayerTarget:
                    result = figureViewModel_.SetTargetByPlayerTarget();
                    break;
                case FindingModes.PlayerNearestEnemy:
                    result = figureViewModel_.SetTargetByPlayerNearestEnemy();
                    break;
                case FindingModes.NearestEnemy:
                    result = figureViewModel_.SetTargetByNearestEnemy();
                    break;
                case FindingModes.NearestBoss:
                    result = figureViewModel_.SetTargetByNearestBoss();
                    break;
                case FindingModes.Boss:
                    result = figureViewModel_.SetTargetByBoss();
                    break;
            }

            // With the flag off the task succeeds even when no target was set, so a tree can
            // search without branching on the outcome.
            if (IsReturnFailureWhenTargetNull)
            {
                return result ? TaskStatus.Success : TaskStatus.Failure;
            }
            else
            {
                return TaskStatus.Success;
            }
        }
    }
}
