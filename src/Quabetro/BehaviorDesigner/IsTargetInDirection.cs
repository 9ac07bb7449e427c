/*
 * Condition that locates the configured target figure and turns its offset from the owner into one
 * of four directions relative to the owning figure's forward. It succeeds when that direction
 * equals InDirection. A missing target gives Failure.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Game;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 指定した方向に特定の対象がいるか？
    /// 
    /// # IsTargetInDirection
    /// </summary>
    [TaskName("対象が指定方向にいるか？")]
    [TaskDescription("対象が指定方向にいるか.\nSuccess: 指定方向と一致する.\nFailure: 指定方向と違う.")]
    public class IsTargetInDirection : ConditionalBase
    {
        public FigureAi.TargetType targetType_ = FigureAi.TargetType.Player;

        [Tooltip("指定方向")]
        public Directions InDirection;
        /// <summary>
        /// These values are compared as ints with the result of Game.Direction.GetFourDirection, so
        /// each one must equal the matching direction value there.
        /// </summary>
        public enum Directions 
        {
            Center    = 0,    // 中央（上下左右全部にtrueの時）
            Front     = 0x1,  // 前
            Right     = 0x1_0, // 右
            Back      = 0x1_00, // 後ろ
            Left      = 0x1_000, // 左
        }

        public override TaskStatus OnUpdate()
        {
            if (getTargetPos(out var targetPos))
            {
                var diff = targetPos - transform.position; // 方向ベクトルを計算
                // Facing comes from figureData_.Forward, while the offset uses the owner's
                // transform position.
                var dir = Game.Direction.GetFourDirection(figureData_.Forward, new Game.QuabetroVector3(diff)); // 敵がどっち方向か調べる

                return ((int)dir == (int)InDirection) ? TaskStatus.Success : TaskStatus.Failure;
            }

            return TaskStatus.Failure;
        }

        private bool getTargetPos(out Vector3 pos)
        {
            var figure = figureAi_.GetFigure(targetType_);
            if (figure == null)
            {
                // pos is set only to satisfy the out parameter. OnUpdate ignores it when false is
                // returned.
                pos = Vector3.zero;
                return false;
            }

            pos = figure.Transform.position;
            return true;
        }
    }
}
