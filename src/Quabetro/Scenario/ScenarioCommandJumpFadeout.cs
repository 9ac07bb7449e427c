using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// ジャンプして目を閉じる
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// JumpFadeout	player
    /// ```
    /// </remarks>
    public class ScenarioCommandJumpFadeout : ScenarioActorCommand
    {
        /// <summary>
        /// Only the actor read by the base class is needed, e.g. player.
        /// </summary>
        public ScenarioCommandJumpFadeout(StringGridRow row) : base(row)
        {
        }
    }
}
