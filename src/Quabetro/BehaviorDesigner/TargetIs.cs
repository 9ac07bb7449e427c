/*
 * Conditional on the figure's current target: Failure when nothing is targeted, otherwise Success
 * exactly when the checked property holds. A non-empty ActiveStatus is looked up with
 * HasStatusActive and takes precedence, so Status is used only when ActiveStatus is empty.
 */
using BehaviorDesigner.Runtime.Tasks;
using Game;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    [TaskName("攻撃対象の状態確認")]
    [TaskDescription("攻撃対象の状態確認.\n" +
                     "Success: 指定した状態である.\n" +
                     "Failure: 指定した状態ではない.")]
    public class TargetIs : ConditionalBase
    {
        public enum Status_
        {
            OnGround,
            IsBoss,
        }

        [Tooltip("判定したい状態")]
        public Status_ Status;

        /// <summary>
        /// Empty by default, which selects the Status enum check.
        /// </summary>
        public string ActiveStatus = string.Empty;

        public override TaskStatus OnUpdate()
        {
            // Checked first so TargetFigure is read only while a target exists.
            if (figureData_.IsTargeting == false)
            {
                return TaskStatus.Failure;
            }

            var result = false;
            
            if (ActiveStatus.IsNullOrEmpty())
            {
                switch (Status)
                {
                    case Status_.OnGround:
                        result = figureData_.TargetFigure.OnGround;
                        break;
                    case Status_.IsBoss:
                        result = figureData_.TargetFigure.IsBoss;
                        break;
                }
            }
            else
            {
                result = figureData_.TargetFigure.Status.HasStatusActive(ActiveStatus);
            }

            return result ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
