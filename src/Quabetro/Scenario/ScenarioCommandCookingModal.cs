using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// 料理コマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// CookingModal   3001
    ///			ex: 3001
    ///			おいしい白米
    /// ===OUTPUT===
    /// [CookingModal key="3001"]
    /// ```
    /// </remarks>
    public class ScenarioCommandCookingModal : AdvCommand
    {
        public const string PARAM_FOOD = "Food";

        public int KeyItemId { get; private set; }
        
        /// <summary>
        /// Arg1 must parse as an int; it becomes the key item ID, e.g. 3001.
        /// </summary>
        public ScenarioCommandCookingModal(StringGridRow row) : base(row)
        {
            KeyItemId = ParseCell<int>(AdvColumnName.Arg1);
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void DoCommand(AdvEngine engine) { }
    }
}
