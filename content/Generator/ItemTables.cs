// The master data of the item, equipment, shop, cooking and party jobs (F, G, H, I): skill trees, drops, amulets.
using Master;

public static partial class Program
{
    static partial void ItemTables()
    {
        // SkillTreeNode.None: the node of an empty skill slot (item 0).
        Write("Item", "SkillTreeNode", new[] { new SkillTreeNode { Id = 0, Name = "None" } });

        // Player.OperationMode.None (the camp and the drop choice take the player's control away): a map that only holds the stick.
        Write("Item", "InputMapDefaultLayer", new[] { new InputMapDefaultLayer { Id = "None", Layers = { "None" } } });
        // The UI map's north button (the party page removes a member with it).
        Write("Item", "InputKeyBinding", new[] { new InputKeyBinding { Id = "UiNorth", Path = "<Gamepad>/buttonNorth", ActionType = "Button" } });
        Write("Item", "InputKeyMapping", new[] { new InputKeyMapping { Id = "None", Layer = "None", ActionName = "Move", BindingTypeId = "LeftStick" },
            new InputKeyMapping { Id = "UI", ActionName = "OnNorth", BindingTypeId = "UiNorth", CustomAction = "OnNorthButtonClick" } });
    }
}
