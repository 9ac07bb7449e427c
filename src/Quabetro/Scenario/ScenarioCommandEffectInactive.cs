using Utage;

namespace Quabetro.Scenario
{
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// EffectInactive	ticket	*sc008_001	0
    ///			ex: EffectInactive
    ///				EffectInactive	ticket
    ///				EffectInactive	ticket	*sc008_001
    ///				EffectInactive	ticket	*sc008_001	1
    /// ```
    /// </remarks>
    public class ScenarioCommandEffectInactive : ScenarioActorCommand
    {
        public string Key { get; private set; } = string.Empty;
        public int DelayFrame { get; private set; } = 0;

        /// <summary>
        /// Arg2 is the effect key; Arg3, when present, is the delay in frames.
        /// </summary>
        public ScenarioCommandEffectInactive(StringGridRow row) : base(row)
        {
            Key = ParseCell<string>(AdvColumnName.Arg2);

            // 任意パラメータ
            if (TryParseCell(AdvColumnName.Arg3, out int delayFrame))
            {
                this.DelayFrame = delayFrame;
            }
        }
    }
}
