// The floor flow's master rows: the input maps of the two end screens, which switch the player's action map by
// operation mode (TdInputSystem): GameClear (the stairs' "ToBeContinue" overlay) and GameOver (the death screen).
using System.Linq;
using Game;
using Master;

public static partial class Program
{
    static partial void FlowTables()
    {
        // The pad's buttons of the boot's bindings (the player's actions ignore the keyboard unless
        // TdInputActionManager.IsInputKeyboardAndMouse). On ToBeContinue: decide returns to the tavern, start
        // restarts the floor. On game over: start retries at the last camp, cancel returns to the tavern.
        var maps = new (string Map, string Action, string Binding, string Custom)[]
        {
            ("GameClear", "ReturnToTavern", "South", "ReturnToTavern"), ("GameClear", "Restart", "Start", "Restart"),
            ("GameOver", "RetryLastCamp", "Start", "RetryLastCamp"), ("GameOver", "ReturnToTavern", "East", "ReturnToTavern"),
        };
        Write("Flow", "InputKeyMapping", maps.Select(m => new InputKeyMapping { Id = m.Map, Layer = m.Map, ActionName = m.Action, BindingTypeId = m.Binding, CustomAction = m.Custom }));
        // The debt a retry at the last camp lends when the gold is short (KeyItem.DEBT_ITEM_TEMPLATE_ID, an id the code fixes).
        Write("Flow", "ItemTemplate", new[] { new ItemTemplate { Id = 6103, Name = "Debt", ItemType = ItemType.KeyItem, DefaultMaxCount = 99999 } });
        // The status a dead figure carries (FigureModel.Death; IsDeath reads it) until it revives.
        Write("Flow", "StatusTemplate", new[] { new StatusTemplate { Id = "Death", Name = "Death", CancelCondition = { EventCondType.OnRevive } } });
        Write("Flow", "InputMapDefaultLayer", maps.Select(m => m.Map).Distinct().Select(m => new InputMapDefaultLayer { Id = m, Layers = { m } }));
    }
}
