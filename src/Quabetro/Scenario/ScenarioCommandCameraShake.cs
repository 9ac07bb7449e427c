/*
 * Scenario command holding camera shake settings. ActiveFrame is required from Arg1. Power
 * defaults to 0.3, DelayFrame to 0 and IsWait to false unless their cells parse. DoCommand does
 * nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Utage;

namespace Quabetro.Scenario
{
    public class ScenarioCommandCameraShake : AdvCommand
    {
        private const string WAIT = "Wait";

        public int ActiveFrame { get; private set; }
        public float Power { get; private set; } = 0.3f;
        public int DelayFrame { get; private set; } = 0;
        public bool IsWait { get; private set; } = false;

        public ScenarioCommandCameraShake(StringGridRow row) : base(row)
        {
            // ActiveFrame uses ParseCell, while the other settings use TryParseCell and keep their
            // defaults when absent.
            ActiveFrame = ParseCell<int>(AdvColumnName.Arg1);

            if (TryParseCell(AdvColumnName.Arg2, out float power))
            {
                Power = power;
            }

            if (TryParseCell(AdvColumnName.Arg3, out int delayFrame))
            {
                DelayFrame = delayFrame;
            }

            if (TryParseCell(AdvColumnName.WaitType, out string wait))
            {
                // Any wait-type text containing "Wait" turns waiting on.
                IsWait = wait.Contains(WAIT);
            }
        }

        public override void DoCommand(AdvEngine engine)
        {
        }
    }

}
