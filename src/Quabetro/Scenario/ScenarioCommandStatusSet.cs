/*
 * Status-setting command for an actor: after the base class reads the actor from Arg1, Arg2 gives
 * the required status template ID and Arg3 an optional duration in frames.
 */
using Cysharp.Threading.Tasks;
using Game;
using UnityEngine;
using Utage;
using Zenject;
using static Quabetro.Scenario.ScenarioPlayer;

namespace Quabetro.Scenario
{
    public class ScenarioCommandStatusSet : ScenarioActorCommand
    {
        /// <summary>
        /// ステータステンプレートID
        /// </summary>
        public string StatusTemplateId { get; private set; } = string.Empty;

        /// <summary>
        /// ステータスの持続時間
        /// </summary>
        public int ActiveFrame { get; private set; } = 0;

        public ScenarioCommandStatusSet(StringGridRow row) : base(row)
        {
            this.StatusTemplateId = this.ParseCell<string>(AdvColumnName.Arg2);
            // ActiveFrame keeps its default of 0 when Arg3 does not parse as an integer.
            if(TryParseCell<int>(AdvColumnName.Arg3, out int activeFrame))
            {
                this.ActiveFrame = activeFrame;
            }
        }
    }
}
