using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// フェードイン & アウトコマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// FadeInOut	300
    /// ```
    /// </remarks>
    public class ScenarioCommandFadeInOut : AdvCommand
    {
        public int ActiveFrame { get; private set; }

        /// <summary>
        /// Arg1 is required and is the frame count, e.g. 300.
        /// </summary>
        public ScenarioCommandFadeInOut(StringGridRow row) : base(row)
        {
            ActiveFrame = ParseCell<int>(AdvColumnName.Arg1);
        }

        // コマンドの実行
        // ReSharper disable once MemberCanBeMadeStatic.Global
        public override void DoCommand(AdvEngine engine) { }
    }
}
