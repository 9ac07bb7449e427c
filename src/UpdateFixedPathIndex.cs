/*
 * An action that moves the blackboard's patrol index either forward in order or to a random other
 * point. It fails when no patrol points are set and otherwise returns Success.
 */
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.BehaviorDesigner;
using System;
using System.Collections.Generic;
using UnityEngine;

[TaskName("ルート索引を更新")]
public class UpdateFixedPathIndex : ActionBase
{
    public enum UpdateMode
    {
        Increase,
        Random
    }

    public UpdateMode Mode = UpdateMode.Increase;

    public override TaskStatus OnUpdate()
    {
        if (blackBoard_.PatrolPoints == null || blackBoard_.PatrolPoints.PatrolPoints.IsZero())
        {
            return TaskStatus.Failure;
        }

        switch (Mode)
        {
            case UpdateMode.Increase:
                // Going past the last point sends FinishFixedPath and leaves the index unchanged,
                // yet still returns Success; for example, 3 points at index 2 give nextIndex 3,
                // which equals length.
                int length = blackBoard_.PatrolPoints.PatrolPoints.Length;
                int nextIndex = blackBoard_.FixedPathIndex + 1;
                if (nextIndex == length)
                {
                    Owner.SendEvent("FinishFixedPath");
                    break;
                }
                // The clamp keeps a stored index that was out of range inside 0..length-1; for
                // example, index 5 of 3 points becomes 2.
                blackBoard_.FixedPathIndex = Mathf.Clamp(nextIndex, 0, length - 1);
                break;
            case UpdateMode.Random:
                int len = blackBoard_.PatrolPoints.PatrolPoints.Length;
                // Every index except the current one, so the next point differs whenever the route
                // has another; a single-point route keeps its only point.
                var indices = new List<int>();
                for (var i = 0; i < len; i++)
                {
                    if (i == blackBoard_.FixedPathIndex)
                    {
                        continue;
                    }
                    indices.Add(i);
                }
                if (indices.Count == 0)
                {
                    break;
                }
                // Integer Random.Range excludes its upper bound, so every entry in indices can be
                // drawn.
                var index = indices[UnityEngine.Random.Range(0, indices.Count)];
                blackBoard_.FixedPathIndex = index;
                break;
            default:
                // Reached only for values outside the two enum members.
                throw new ArgumentOutOfRangeException();
        }

        return TaskStatus.Success;
    }
}
