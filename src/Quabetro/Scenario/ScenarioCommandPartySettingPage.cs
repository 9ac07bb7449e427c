using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// パーティー設定ページ表示コマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// PartySettingPage
    ///			ex: PartySettingPage
    /// ```
    /// </remarks>
    public class ScenarioCommandPartySettingPage : AdvCommand
    {
        /// <summary>
        /// Takes no arguments; the command only opens the page.
        /// </summary>
        public ScenarioCommandPartySettingPage(StringGridRow row) : base(row) { }

        /// <summary>
        /// 実行
        /// </summary>
        public override void DoCommand(AdvEngine engine) { }
    }
}
