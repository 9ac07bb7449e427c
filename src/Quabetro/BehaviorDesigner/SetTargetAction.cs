/*
 * Picks the figure's target on each update, by nearest angle or by nearest distance through the
 * view model, and always succeeds; a mode outside the switch leaves the target unchanged.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
  // タスクの説明文
  [TaskDescription("ターゲットをロックオンする.\nsuccess: 常に.")]
  public class SetTargetAction : ActionBase
  {
    /// <summary> ターゲットの更新モード </summary>
    public SetTargetModes SetTargetMode;

    public override TaskStatus OnUpdate()
    {
      switch (SetTargetMode)
      {
          case SetTargetModes.NearAngle:
              figureViewModel_.SetTargetByNearAngle();
              break;
          case SetTargetModes.NearDistance:
              figureViewModel_.SetTargetByNearestEnemy();
              break;
      }

      return TaskStatus.Success;
    }

    public enum SetTargetModes
    {
      NearAngle,
      NearDistance,
    }
  }
}
