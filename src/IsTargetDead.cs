/*
 * A condition task that succeeds when the figure has no target or its target is dead, and fails
 * while a live target is held.
 */
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.BehaviorDesigner;

[TaskDescription("ターゲットが死んでいるか.\nsuccess: 死んでいる.\nFailure: 生きている.")]
public class IsTargetDead : ConditionalBase
{
    public bool NeedWaitExecutingSkill = false;
    public bool NeedExitExecutingSkill = false;

    public override TaskStatus OnUpdate()
    {
        if (!figureData_.IsTargeting || figureData_.TargetFigure.IsDeath)
        {
            // During a skill, exit takes priority, giving Failure; otherwise waiting gives
            // Running. With neither flag set, the task falls through to Success.
            if (blackBoard_.IsExecutingSkill)
            {
                if (NeedExitExecutingSkill)
                {
                    // 即座に終了
                    return TaskStatus.Failure;
                }
                else if (NeedWaitExecutingSkill)
                {
                    // 終了するまで待機する
                    return TaskStatus.Running;
                }
            }
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
