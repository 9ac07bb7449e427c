/*
 * Writes the chosen MutexTypes into the blackboard and succeeds on its first update; writing
 * UnLock lets a waiting Nerve task finish.
 */
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.BehaviorDesigner;
using Game;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("思考停止状態を解除する" + "Success: 常に")]
    [TaskName("身体を自由にする")]
    public class Mutex : ActionBase
    {
        public Nerve.MutexTypes Status;

        public override TaskStatus OnUpdate()
        {
            blackBoard_.Mutex = Status;
            return TaskStatus.Success;
        }
    }
}
