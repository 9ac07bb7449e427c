/*
 * Reads a CreateActor row into an actor key, a facing direction, a distance and an optional
 * inventory id; DoCommand does nothing, so these properties carry the row's data to other code.
 */
using System;
using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// 生成コマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// CreateActor	4001
    /// OutputScreen
    /// ```
    /// </remarks>
    public class ScenarioCommandCreateActor : AdvCommand
    {
        public string ActorKey { get; private set; } = String.Empty;
        public Game.Directions Direction { get; private set; } = Game.Directions.Center;
        public float Distance { get; private set; } = 3f;
        public int InventoryId { get; private set; } = 0;

        public ScenarioCommandCreateActor(StringGridRow row) : base(row)
        {
            ActorKey = ParseCell<string>(AdvColumnName.Arg1);
            
            var direction = ParseCell<string>(AdvColumnName.Arg2);
            // ParseDirection throws on anything but Front, Back, Left or Right, so the Center
            // default never survives construction; the sheet name plus the type name label the
            // error.
            this.Direction = ScenarioCommandManager.ParseDirection(direction, $"{row.Grid.SheetName}{GetType()}");
            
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
