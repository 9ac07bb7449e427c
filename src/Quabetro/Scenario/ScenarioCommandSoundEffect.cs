/*
 * Sound effect command that reads a required sound Key from Arg1 and an optional delay in frames
 * from Arg2 when it is built.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using Utage;
using Zenject;

namespace Quabetro.Scenario
{
    public class ScenarioCommandSoundEffect : AdvCommand
    {
        /// <summary>
        /// サウンドキー
        /// </summary>
        public string Key { get; private set; } = string.Empty;

        /// <summary>
        /// 遅延フレーム数
        /// </summary>
        public int DelayFrame { get; private set; } = 0;

        public ScenarioCommandSoundEffect(StringGridRow row) : base(row)
        {
            this.Key = this.ParseCell<string>(AdvColumnName.Arg1);

            // 遅延フレーム数
            if (TryParseCell<int>(AdvColumnName.Arg2, out var outDelayFrame))
            {
                // DelayFrame keeps its default of 0 whenever TryParseCell fails for Arg2, whether
                // the cell is absent or not an integer.
                this.DelayFrame = outDelayFrame;
            }
        }

        public override void DoCommand(AdvEngine engine)
        {
        }
    }
}
