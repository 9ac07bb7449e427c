using Utage;

namespace Quabetro.Scenario
{
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// ResetIdle	ticket
    ///			ex: ResetIdle
    ///				ResetIdle	ticket
    ///				ResetIdle	ticket	*sc008_001
    ///				ResetIdle	ticket	*sc008_001	1
    /// ```
    /// </remarks>
    public class ScenarioCommandResetIdle : ScenarioActorCommand
    {
        /// <summary>
        /// Only the actor read by the base class is needed.
        /// </summary>
        public ScenarioCommandResetIdle(StringGridRow row) : base(row)
        {
        }
    }
}
