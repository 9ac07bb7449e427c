/*
 * Sets the blackboard run counter under Key back to zero and always succeeds; a key that is not in
 * the dictionary is not added.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("実行回数制限の回数をリストする. \n")]
    [TaskName("実行制限リスト")]
    public class ProcessLimitReset : ActionBase
    {
        public string Key;

        public override TaskStatus OnUpdate()
        {
            if (blackBoard_.ProcessCountDic.ContainsKey(Key))
            {
                blackBoard_.ProcessCountDic[Key] = 0;
            }
            return TaskStatus.Success;
        }
    }
}
