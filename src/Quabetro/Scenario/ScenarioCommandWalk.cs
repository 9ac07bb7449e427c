/*
 * Walk command for an actor: Arg2 names the animation, Arg3 the direction, and an optional Arg4 a
 * fixed time. The fade-in and fade-out commands extend this class and reuse its parsing.
 */
using Cysharp.Threading.Tasks;
using Game;
using UnityEngine;
using UnityEngine.InputSystem;
using Utage;
using static Quabetro.Scenario.ScenarioPlayer;
using static UnityEngine.GraphicsBuffer;

namespace Quabetro.Scenario
{
    public class ScenarioCommandWalk : ScenarioActorCommand
    {
        /// <summary>
        /// 時間固定処理の判定
        /// </summary>
        public bool IsFixedTime => this.FixedTime > 0f;

        public string Animation { get; private set; } = string.Empty;
        public Directions Directions { get; private set; } = Directions.Center;

        public float FixedTime { get; private set; } = 0f;

        public ScenarioCommandWalk(StringGridRow row) : base(row)
        {
            this.Animation = this.ParseCell<string>(AdvColumnName.Arg2);
            var directionArg = this.ParseCell<string>(AdvColumnName.Arg3);
            // The context passed for error reporting is the sheet name joined directly to the
            // runtime type name, so a subclass row reports its own type.
            this.Directions = ScenarioCommandManager.ParseDirection(directionArg, $"{row.Grid.SheetName}{this.GetType()}");

            // 時間固定処理
            if (TryParseCell<float>(AdvColumnName.Arg4, out var outFloatVal))
            {
                // IsFixedTime is true only above 0: an Arg4 of 1.5 turns it on, while 0 or a
                // negative value leaves it off.
                this.FixedTime = outFloatVal;
            }
        }

        public override void DoCommand(AdvEngine engine)
        {
        }
    }
}
