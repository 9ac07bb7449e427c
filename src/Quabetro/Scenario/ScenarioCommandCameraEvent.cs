/*
 * Scenario command whose Arg1 must name an actor with an "Act:" prefix. It stores that actor key
 * and fails at parse time otherwise, so Types.None never survives construction. DoCommand does
 * nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Utage;

namespace Quabetro.Scenario
{
    public class ScenarioCommandCameraEvent : AdvCommand
    {
        public enum Types
        {
            None,
            ActorKey,
        }

        private const string PREFIX_ACT = "Act:";

        public Types Type { get; private set; } = Types.None;
        public string ActorKey { get; private set; } = string.Empty;

        public ScenarioCommandCameraEvent(StringGridRow row) : base(row)
        {
            var strMode = ParseCell<string>(AdvColumnName.Arg1);
            // This tests whether the prefix appears anywhere, but Substring cuts the first four
            // characters. "Act:Hero" yields "Hero", while "xAct:Hero" passes the test and yields
            // ":Hero".
            if (strMode.Contains(PREFIX_ACT))
            {
                Type = Types.ActorKey;
                ActorKey = strMode.Substring(PREFIX_ACT.Length);
            }
            else
            {
                throw new ScenarioPlayer.ScenarioException(row.ToStringOfFileSheetLine() + " 不正なタイプ: " + strMode); 
            }
        }

        public override void DoCommand(AdvEngine engine)
        {
        }
    }

}
