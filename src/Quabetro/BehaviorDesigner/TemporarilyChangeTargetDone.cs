/*
 * Action that switches the target back to the id stored in the tree variable OriginalTargetId when
 * it starts, and then always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.Ai;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// TemporarilyChangeTargetで記憶していたターゲットに戻す
    /// </summary>
    [TaskDescription("TemporarilyChangeTargetで記憶していた相手をロックオンする.\nsuccess: 常に.")]
    public class TemporarilyChangeTargetDone : ActionBase
    {
        public override void OnStart() // node内処理を実行する前に呼ばれる(別のノードからの戻りの際、返りのOnUpdata前に呼ばれる)
        {
            // The variable must hold an int, or the unboxing cast throws.
            figureViewModel_.UpdateTarget((int)Owner.GetVariable("OriginalTargetId").GetValue(), false);
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
