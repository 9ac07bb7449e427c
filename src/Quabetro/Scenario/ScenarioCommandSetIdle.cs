/*
 * Idle-state command for an actor: the base class reads the actor from Arg1, and an optional Arg2
 * sets State, which otherwise stays an empty string.
 */
using Cysharp.Threading.Tasks;
using Game;
using Utage;
using static Quabetro.Scenario.ScenarioPlayer;

namespace Quabetro.Scenario
{
    public class ScenarioCommandSetIdle : ScenarioActorCommand
    {
        /// <summary>
        /// 待機状態の指定
        /// </summary>
        public string State { get; private set; } = string.Empty;

        public ScenarioCommandSetIdle(StringGridRow row) : base(row)
        {
            // 待機状態の復旧
            if (TryParseCell<string>(AdvColumnName.Arg2, out var state))
            {
                State = state;
            }
        }
    }
}
