/*
 * An action that writes either Value or a random integer into a shared behavior-tree variable and
 * always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.BehaviorDesigner;
using UnityEngine;

public class UpdateSharedInt : ActionBase
{
    public SharedInt Variable;
    public int Value;
    public bool IsRandom;
    public int MaxValue;
    public int MinValue;

    public override TaskStatus OnUpdate()
    {
        // Integer Random.Range excludes MaxValue, so 1 and 4 give 1, 2 or 3, and equal bounds give
        // MinValue.
        var value = IsRandom ?
            Random.Range(MinValue, MaxValue) :
            Value;

        Variable.Value = value;
        return TaskStatus.Success;
    }
}
