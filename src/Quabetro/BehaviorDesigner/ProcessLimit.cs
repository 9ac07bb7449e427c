/*
 * Decorator that caps how often its child runs, counting starts under Key in the blackboard's
 * ProcessCountDic, so tasks that share a key on one blackboard share one count. With Limit 2, the
 * third OnStart raises the count to 3, which exceeds 2, so the child is blocked and
 * OverLimitStatus is reported.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskName("実行回数制限")]
    [TaskDescription("実行回数制限. \n")]
    public class ProcessLimit : DecoratorBase
    {
        public string Key;
        public int Limit;
        public TaskStatus OverLimitStatus = TaskStatus.Success;
        
        private TaskStatus executionStatus = TaskStatus.Inactive;

        private bool isOverLimit() => blackBoard_.ProcessCountDic[Key] > Limit;

        public override void OnStart()
        {
            if (blackBoard_.ProcessCountDic.ContainsKey(Key) == false)
            {
                blackBoard_.ProcessCountDic.Add(Key, 0);
            }

            blackBoard_.ProcessCountDic[Key] += 1;
        }

        public override bool CanExecute()
        {
            // A child that is already Running keeps going even past the limit; a new run needs the
            // count within the limit and no result recorded since OnEnd.
            return (isOverLimit() == false &&
                   executionStatus == TaskStatus.Inactive) ||
                   executionStatus == TaskStatus.Running;
        }

        public override TaskStatus OverrideStatus(TaskStatus status)
        {
            if (isOverLimit())
            {
                return OverLimitStatus;
            }
            
            return status;
        }
        
        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionStatus = childStatus;
        }

        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
        }
    }
}
