/*
 * Starts a move toward a fixed point. The subclass's destination ends the task at once when IsZero
 * holds for it or when it already lies within EndReachedDis. Otherwise the destination is set on
 * the move controller and the task waits in CalcPath.
 */
using BehaviorDesigner.Runtime.Tasks;
using Game;
using Pathfinding;
using UnityEngine;
using Task = BehaviorDesigner.Runtime.Tasks.Task;
using Vector3 = UnityEngine.Vector3;
using Quabetro.Middleware;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("指定座標へ移動する.\n" + "Success: 移動完了.\n" + "Running: 移動中.")]
    [TaskName("指定座標へ移動")]
    public abstract class MoveToPosition : MoveBase
    {
        protected override void statusStart()
        {
            var destination = calcDestination();
            if (destination.IsZero() || (destination - transform.position).magnitude <= EndReachedDis.Value)
            {
                end();
                return;
            }
            setDestination( destination);
            setStatus(MoveToPosition.States.CalcPath);
        }
    }
}
