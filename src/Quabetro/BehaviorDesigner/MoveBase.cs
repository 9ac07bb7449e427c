/*
 * Runs a per-tick movement state machine for behavior-tree move tasks. OnStart applies the
 * rotation flag and enters Start, where the subclass's statusStart either ends the task or sets a
 * destination and switches to CalcPath. CalcPath waits for the pathfinder, then enables the agent
 * and switches to Move, which ends on arrival or once within EndReachedDis. Stop keeps halting the
 * agent and returns Success once the figure stops moving. OnEnd and a pause both run the same
 * cleanup.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using Quabetro.BehaviorDesigner;
using Quabetro.Middleware;
using Pathfinding;
using UnityEngine;
using UnityEngine.AI;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace Quabetro.BehaviorDesigner
{
    [TaskCategory("Quabetro/Move")]
    [TaskDescription("他の経路探索タスクのベース.\n" + "success: 常に.")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/MoveIcon.png")]
    public abstract class MoveBase : ActionBase
    {
        /// <summary>
        /// None is the state before OnStart; OnUpdate's default branch leaves the task Running
        /// while in it.
        /// </summary>
        protected enum States
        {
            None,
            Start,
            CalcPath,
            Move,
            Stop
        }

        [Header("回転するか")]
        public bool IsRotate = true;

        [Header("移動スピードのブースト")]
        public float SpeedBoost = 1f;

        [Header("走るか")]
        public bool IsRun = false;

        [Header("何mまで近づいたら到着したと見なすか")]
        public SharedFloat EndReachedDis = 0.2f;

        private States state_ = States.None;

        protected abstract Vector3 calcDestination();

        protected abstract void statusStart();

        /// <summary>
        /// When true on the first Start tick, the task goes straight to Stop without calling
        /// statusStart, so it still succeeds once the figure has stopped.
        /// </summary>
        protected virtual bool startAbortCond => false;

        protected void setStatus(States newStatus)
        {
            state_ = newStatus;
        }

        public override void OnStart()
        {
            figureAi_.MoveController.EnableRotation = IsRotate;
            setStatus(States.Start);
        }

        public override TaskStatus OnUpdate()
        {
            // Every branch keeps Running except Stop after the figure has stopped, so Success is
            // the only other result.
            var status = TaskStatus.Running;
            switch (state_)
            {
                case States.Start:
                    if (startAbortCond)
                    {
                        setStatus(States.Stop);
                    }
                    else
                    {
                        statusStart();
                    }
                    break;
                case States.CalcPath:
                    statusCalcPath();
                    break;
                case States.Move:
                    figureAi_.BlackBoard.IsMoving = true;
                    statusMove();
                    break;
                case States.Stop:
                    stop();
                    // stop is called on every Stop tick, not just once, until the figure reports
                    // it is no longer moving.
                    if (figureViewModel_.Figure.IsMoving == false)
                    {
                        figureAi_.BlackBoard.IsMoving = false;
                        status = TaskStatus.Success;
                    }
                    break;
                default:
                    break;
            }

            return status;
        }

        protected virtual void statusCalcPath()
        {
            // The path is still being computed, so the arrival flag and remaining distance are not
            // valid yet; try again next tick.
            if (navigationAi_.pathPending)
            {
                return;
            }

            if (arrived_)
            {
                end();
                return;
            }

            activateNavigationAi(EndReachedDis.Value, SpeedBoost, IsRun);
            setStatus(States.Move);
        }

        protected virtual void statusMove()
        {
            // Either the pathfinder's own arrival flag or the remaining distance dropping to
            // EndReachedDis ends the move; with EndReachedDis 0.2 and 0.15 m left, the task stops.
            if (arrived_)
            {
                end();
                return;
            }

            // 終了条件をチェック
            if (navigationAi_.remainingDistance <= EndReachedDis.Value)
            {
                end();
                return;
            }
        }

        /// <summary>
        /// Halts the agent and switches to Stop; Success comes only on a later tick, once the
        /// figure has stopped.
        /// </summary>
        protected void end()
        {
            stop();
            setStatus(States.Stop);
        }

        protected void activateNavigationAi(float endReachedDistance = 0.01f, float speedBoost = 1f, bool IsRun = false)
        {
             navigationAi_.isStopped = false;
             // The floor keeps the reach distance positive: an EndReachedDis of 0 becomes 0.01,
             // while 0.5 stays 0.5.
             navigationAi_.endReachedDistance = Mathf.Max(0.01f, endReachedDistance);
            figureAi_.MoveController.SpeedBoost= speedBoost;
            figureAi_.MoveController.SetRun(IsRun);
        }

        public override void OnEnd()
        {
            FinalizeTask();
        }

        public override void OnPause(bool pause)
        {
            if (pause)
            {
                FinalizeTask();
            }
        }

        /// <summary>
        /// Shared by OnEnd and pause: it halts the agent, leaves Stop as the state, turns running
        /// off and clears both blackboard move flags.
        /// </summary>
        private void FinalizeTask()
        {
            end();
            figureAi_.MoveController.SetRun(false);
            blackBoard_.IsTargetInChangeableMoving = false;
            blackBoard_.IsMoving = false;
        }

        /// <summary>
        /// The Transform overload hands the controller a target to follow; the Vector3 overload
        /// gives it a fixed point.
        /// </summary>
        protected void setDestination(Transform target)
        {
            figureAi_.MoveController.SetTarget(target);
        }
        
        protected void setDestination(Vector3 target)
        {
            figureAi_.MoveController.SetDestination(target);
        }

        protected void stop()
        {
            figureAi_.MoveController.StopAgent();
        }

        /// <summary>
        /// True once the pathfinder reports it has reached the end of its current path.
        /// </summary>
        protected bool arrived_ => navigationAi_.reachedEndOfPath;
    }
}
