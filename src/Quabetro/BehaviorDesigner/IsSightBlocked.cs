/*
 * Condition that resolves the Target figure and inverts the owner's visibility check on it, so a
 * target the owner cannot see gives Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using static FigureAi;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 視野がブロックされたか?
    /// 視野がブロックされたかどうかを確認する。\n内部は射線で判定して、レイヤーが「Wall」を設置したオブジェクトだけ射線をブロックされる。
    /// # IsSightBlocked
    /// </summary>
    [TaskName("視野がブロックされたか?")]
    [TaskDescription("視野がブロックされたかどうかを判定する。\n 内部は射線で判定して、レイヤーが「Wall」を設置したオブジェクトだけ射線をブロックされる。")]
    public class IsSightBlocked : ConditionalBase
    {
        [Header("対象")]
        public TargetType Target;
        
        public override TaskStatus OnUpdate()
        {
            var figure = figureAi_.GetFigure(Target);
            // An unresolved target returns Failure, so a missing figure is never reported as
            // blocked.
            if (figure == null) { return TaskStatus.Failure; }

            var visible = figureData_.IsVisibleFigureId(figure.FigureId, true);

            // The result is inverted: visible means not blocked (Failure), and not visible means
            // blocked (Success).
            return visible ? TaskStatus.Failure : TaskStatus.Success;
        }
    }
}
