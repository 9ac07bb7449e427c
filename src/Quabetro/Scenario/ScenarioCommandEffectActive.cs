/*
 * Reads an effect preset id from Arg2 and an optional frame delay from Arg3 on top of the base
 * actor command; DelayFrame stays 0 when Arg3 isn't an int.
 */
using Utage;

namespace Quabetro.Scenario
{
    public class ScenarioCommandEffectActive : ScenarioActorCommand
    {
        public string EffectPresetId { get; private set; } = string.Empty;
        public int DelayFrame { get; private set; } = 0;

        public ScenarioCommandEffectActive(StringGridRow row) : base(row)
        {
            EffectPresetId = ParseCell<string>(AdvColumnName.Arg2);

            // 任意パラメータ
            if (TryParseCell(AdvColumnName.Arg3, out int delayFrame))
            {
                this.DelayFrame = delayFrame;
            }
        }
    }
}
