/*
 * Scenario actor command that only carries a signal key, read from the Arg2 cell when the row is
 * parsed.
 */
using Game;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Utage;

namespace Quabetro.Scenario
{
    public class ScenarioCommandAiSignal : ScenarioActorCommand
    {
        public string SignalKey { get; private set; } = string.Empty;

        public ScenarioCommandAiSignal(StringGridRow row) : base(row)
        {
            SignalKey = ParseCell<string>(AdvColumnName.Arg2);
        }
    }

}
