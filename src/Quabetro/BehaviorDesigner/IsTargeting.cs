/*
 * Condition that succeeds when the figure behind the owner's view model is targeting, reading
 * IsTargeting through figureViewModel_ rather than figureData_.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 攻撃対象を狙っているか？
    /// 攻撃対象を狙っているかどうか
    /// # IsTargeting
    /// </summary>
    public class IsTargeting : ConditionalBase
    {
        public override TaskStatus OnUpdate()
        {
            if(figureViewModel_.Figure.IsTargeting)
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
