/*
 * Condition that compares the plan gauge's ValueRatio with Value using the operator chosen in
 * Compare, and succeeds when the comparison holds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 作戦の進捗ゲージの状態判断
    /// 作戦進行ゲージの割合を指定した値と比較する
    /// # PlanRatioIs
    /// </summary>
    [TaskName("作戦の進捗ゲージの状態判断")]
    [TaskDescription("指定した値との比較" +
    "Success: 条件を満たす." +
    "Failure: 条件を満していない.")]
    public class PlanRatioIs : ConditionalBase
    {
        /// <summary>
        /// The inspector labels give Less and Greater as the inclusive forms (≦, ≧) and LessThan
        /// and GreaterThan as the strict ones (&lt;, &gt;).
        /// </summary>
        public enum Symbol_
        {
            [InspectorName("≦")] Less,
            [InspectorName("<")] LessThan,
            [InspectorName("=")] Equal,
            [InspectorName(">")] GreaterThan,
            [InspectorName("≧")] Greater,
        }
        
        [Tooltip("比較の仕方")]
        public Symbol_ Compare;
        
        [Tooltip("比較する値")]
        public float Value;

        public override TaskStatus OnUpdate()
        {
            float ratio = figureData_.PlanGauge.ValueRatio;
            var isOk = false;

            // A Compare value outside the five cases leaves isOk false, which gives Failure.
            switch (Compare)
            {
                case Symbol_.Less:
                    isOk = ratio.Isless(Value);
                    break;
                case Symbol_.LessThan:
                    isOk = ratio.IslessThan(Value);
                    break;
                case Symbol_.Equal:
                    // float.Equals is an exact match with no tolerance. A ratio of 0.5000001 does
                    // not equal a Value of 0.5.
                    isOk = ratio.Equals(Value);
                    break;
                case Symbol_.GreaterThan:
                    isOk = ratio.IsGreaterThan(Value);
                    break;
                case Symbol_.Greater:
                    isOk = ratio.IsGreater(Value);
                    break;
            }

            return isOk ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
