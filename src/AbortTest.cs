/*
 * A Behavior Designer action that stays Running forever and logs only when the tree ends it.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Test")]
public class AbortTest : Action
{
    public override void OnStart()
    {
    }

    public override TaskStatus OnUpdate()
    {
        return TaskStatus.Running;
    }

    public override void OnEnd()
    {
        UnityEngine.Debug.Log("OnEnd");
    }
}
