/*
 * Same shape as CreateActor but with a numeric figure id in Arg1: Arg2 becomes a direction, Arg3 a
 * float distance, and Arg9 an optional inventory id that stays 0 when absent.
 */
using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// 生成コマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// CreateFigure	8789
    /// OutputScreen
    ///		ex: 4001
    ///			Opener
    ///			3.0
    /// ```
    /// </remarks>
    public class ScenarioCommandCreateFigure : AdvCommand
    {
        public int FigureId { get; private set; } = 0;
        public Game.Directions Direction { get; private set; } = Game.Directions.Center;
        public float Distance { get; private set; } = 3f;
        public int InventoryId { get; private set; } = 0;

        public ScenarioCommandCreateFigure(StringGridRow row) : base(row)
        {
            FigureId = ParseCell<int>(AdvColumnName.Arg1);
            var direction = ParseCell<string>(AdvColumnName.Arg2);
            // ParseDirection swaps Front and Back, so Front gives Game.Directions.Back; any word
            // other than the four throws.
            Direction = ScenarioCommandManager.ParseDirection(direction, $"{row.Grid.SheetName}{GetType()}");
            Distance = ParseCell<float>(AdvColumnName.Arg3);

            // 追加: インベントリID
            if (TryParseCell(AdvColumnName.Arg9, out int inventoryId))
                this.InventoryId = inventoryId;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void DoCommand(AdvEngine engine) { }
    }
}
