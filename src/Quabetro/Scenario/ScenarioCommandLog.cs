using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// ログコマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// Log
    ///			ex: 
    /// ```
    /// </remarks>
    public class ScenarioCommandLog : AdvCommand
    {
        public string Log { get; private set; }

        /// <summary>
        /// The text is read from Arg9, not Arg1.
        /// </summary>
        public ScenarioCommandLog(StringGridRow row) : base(row)
        {
            Log = ParseCell<string>(AdvColumnName.Arg9);
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void DoCommand(AdvEngine engine) { }
    }
}
