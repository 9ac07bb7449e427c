/*
 * Reads a LoadMap row's Arg1 as an integer map template id for other code to read; DoCommand does
 * nothing, and construction replaces the 0 default.
 */
using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// マップ読込コマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// LoadMap	2003
    ///		ex: 2003
    /// ```
    /// </remarks>
    public class ScenarioCommandLoadMap : AdvCommand
    {
        public int MapTemplateId { get; private set; } = 0;

        public ScenarioCommandLoadMap(StringGridRow row) : base(row)
        {
            MapTemplateId = ParseCell<int>(AdvColumnName.Arg1);
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void DoCommand(AdvEngine engine) { }
    }
}
