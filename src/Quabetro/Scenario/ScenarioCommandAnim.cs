/*
 * Turns a scenario row into a list of animation states from cells Arg2 to Arg5, plus an optional
 * wait flag from Arg6. DoCommand does nothing, so States and IsWait are this command's only
 * output.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Utage;

namespace Quabetro.Scenario
{

    public class ScenarioCommandAnim : ScenarioActorCommand
    {
        /// <summary>
        /// IsFixed and FixedTime are set only when the cell had the form "name:time".
        /// </summary>
        public struct State
        {
            public string Name;
            public bool IsFixed;
            public float FixedTime;
        }

        private const char STAGE_SPLIT_CHAR = ':';

        public State[] States { get;private set; }
        public bool IsWait { get; private set; } = false;

        public ScenarioCommandAnim(StringGridRow row) : base(row)
        {
            var states = new List<State>();
            // Walks the consecutive enum values Arg2 to Arg5. Cells that TryParseCell rejects are
            // skipped, so States can hold fewer than four entries, in column order.
            for (var col = AdvColumnName.Arg2; col <= AdvColumnName.Arg5; ++col)
            {
                if (TryParseCell(col, out string name))
                {
                    var state = new State();
                    if (name.Contains(STAGE_SPLIT_CHAR))
                    {
                        state.IsFixed = true;
                        // "Run:0.5" gives Name "Run" and FixedTime 0.5. Only the first two parts
                        // are read, so "a:1:2" uses "1".
                        var names = name.Split(STAGE_SPLIT_CHAR);
                        state.Name = names[0];
                        // Parsed with the invariant culture, so the decimal separator is always '.'.
                        if (float.TryParse(names[1], NumberStyles.Float, CultureInfo.InvariantCulture, out state.FixedTime) == false)
                        {
                            // A bad time aborts parsing of the whole row. The exception names the
                            // sheet and grid.
                            throw new ScenarioPlayer.ScenarioException(row.Grid.SheetName + " " +row.Grid.Name + " " + names[1] + " は数字じゃない");
                        }
                    }
                    else
                    {
                        state.IsFixed = false;
                        state.Name = name;
                    }
                    states.Add(state);
                }
            }
            States = states.ToArray();

            // IsWait stays false when Arg6 is missing or unparsable.
            if (TryParseCell(AdvColumnName.Arg6, out bool isWait))
            {
                IsWait = isWait;
            }
        }

        public override void DoCommand(AdvEngine engine)
        {
        }
    }
}
