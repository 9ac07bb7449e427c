/*
 * Task that only carries a ScenarioLabel value and defines no start or update behavior of its own.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("シナリオを更新")]
    [TaskName("シナリオを更新")]
    public class UpdateScenarioInfo : ActionBase
    {
        /// <summary>
        /// 実行するシナリオラベル
        /// </summary>
        public string ScenarioLabel;
    }
}
