/*
 * Action that halts the owner's navigation agent and then waits until the figure stops moving.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskCategory("Quabetro/Move")]
    [TaskDescription("移動停止" + "Success: 停止." + "Running: 停止中.")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/MoveIcon.png")]
    [TaskName("移動停止")]
    public class StopMove : ActionBase
    {
        private enum Status
        {
            None,
            WaitStop
        }

        private Status status_;

        [Tooltip("急停止するか")]
        public bool SuddonStop;

        private bool suddonStopBak_;

        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override void OnStart()
        {
            status_ = Status.None;
        }

        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override TaskStatus OnUpdate()
        {
            // Two steps: the first update calls StopAgent and returns Running. Every later update
            // returns Running while the figure still reports IsMoving, and Success once it does
            // not. OnStart resets to None, so each run issues a fresh stop.
            switch (status_)
            {
                case Status.None:
                {
                    figureAi_.MoveController.StopAgent();
                    status_ = Status.WaitStop;
                    return TaskStatus.Running;
                }

                case Status.WaitStop:
                    return figureViewModel_.Figure.IsMoving ? TaskStatus.Running : TaskStatus.Success;
                default:
                    // Only reachable if status_ holds a value outside the enum's two members.
                    throw new Exception(String.Format("[{0}: 不正な状態です({1}).", "StopMove", status_));
            }
        }
    }
}
