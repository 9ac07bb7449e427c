// Stand-in for the Behavior Designer stock composites and decorator the host's trees use (Sequence, Selector, Repeater).
namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>Runs its children in order until one ends with the status that ends it (EndsOn), or all have run.</summary>
    public abstract class InOrderComposite : Composite
    {
        int currentChildIndex;
        TaskStatus executionStatus = TaskStatus.Inactive;

        protected abstract TaskStatus EndsOn { get; }

        public override int CurrentChildIndex() => currentChildIndex;
        public override bool CanExecute() => currentChildIndex < children.Count && executionStatus != EndsOn;

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            currentChildIndex++;
            executionStatus = childStatus;
        }

        public override void OnConditionalAbort(int childIndex)
        {
            currentChildIndex = childIndex;
            executionStatus = TaskStatus.Inactive;
        }

        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
            currentChildIndex = 0;
        }
    }

    /// <summary>Runs its children in order while they succeed: fails with the first that fails, succeeds when all have.</summary>
    [TaskDescription("The sequence task is similar to an \"and\" operation.")]
    public class Sequence : InOrderComposite
    {
        protected override TaskStatus EndsOn => TaskStatus.Failure;
    }

    /// <summary>Runs its children in order until one succeeds: succeeds with it, fails when all have failed.</summary>
    [TaskDescription("The selector task is similar to an \"or\" operation.")]
    public class Selector : InOrderComposite
    {
        protected override TaskStatus EndsOn => TaskStatus.Success;
    }

    /// <summary>Runs its child count times (or forever), stopping early on a failure if endOnFailure; returns the child's last status.</summary>
    [TaskDescription("The repeater task will repeat execution of its child task until the child task has been run a specified number of times.")]
    public class Repeater : Decorator
    {
        public SharedInt count = 1;
        public SharedBool repeatForever;
        public SharedBool endOnFailure;

        int executionCount;
        TaskStatus executionStatus = TaskStatus.Inactive;

        public override bool CanExecute() =>
            (repeatForever.Value || executionCount < count.Value) && (!endOnFailure.Value || executionStatus != TaskStatus.Failure);

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionCount++;
            executionStatus = childStatus;
        }

        public override void OnEnd()
        {
            executionCount = 0;
            executionStatus = TaskStatus.Inactive;
        }
    }
}
