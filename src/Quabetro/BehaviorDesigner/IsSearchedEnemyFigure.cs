/*
 * Condition that reports the owning figure's IsSearchedEnemy flag as Success when it is set and as
 * Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UniRx;
using BehaviorDesigner.Runtime;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 索敵対象が間近まで来ているか？
    /// 攻撃対象所属以下の順番に対象が間近にいるか？
    /// # IsSearchedEnemyFigure
    /// </summary>
    public class IsSearchedEnemyFigure : ConditionalBase
    {
        public override TaskStatus OnUpdate()
        {
            // The flag is read again on every OnUpdate, so the result follows the figure's current
            // state.
            if(figureData_.IsSearchedEnemy)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
