using Utage;

namespace Quabetro.Scenario
{
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// MatAdd	ticket	*sc008_001	0
    ///			ex: MatAdd
    ///				MatAdd	ticket
    ///				MatAdd	ticket	*sc008_001
    ///				MatAdd	ticket	*sc008_001	1
    /// ```
    /// </remarks>
    public class ScenarioCommandMatAdd : ScenarioActorCommand
    {
        public string Name { get; private set; } = string.Empty;
        public int DelayFrame { get; private set; } = 0;

        /// <summary>
        /// Arg2 is the material name; Arg3 is an optional delay in frames.
        /// </summary>
        public ScenarioCommandMatAdd(StringGridRow row) : base(row)
        {
            Name = ParseCell<string>(AdvColumnName.Arg2);

            // 任意パラメータ
            if (TryParseCell(AdvColumnName.Arg3, out int delayFrame))
            {
                this.DelayFrame = delayFrame;
            }
        }
    }
}
