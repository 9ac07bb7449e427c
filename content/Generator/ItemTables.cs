// The master data of the item, equipment, shop, cooking and party jobs (F, G, H, I): drops, amulets, a skill to learn.
using System.Linq;
using Game;
using Master;

public static partial class Program
{
    static partial void ItemTables()
    {
        // Player.OperationMode.None (the camp and the drop choice take the player's control away): a map that only holds the stick.
        Write("Item", "InputMapDefaultLayer", new[] { new InputMapDefaultLayer { Id = "None", Layers = { "None" } } });
        // The UI map's north button (the party page removes a member with it) and right shoulder (the member screen shows
        // the next member); the bindings are Control's.
        Write("Item", "InputKeyMapping", new[] { new InputKeyMapping { Id = "None", Layer = "None", ActionName = "Move", BindingTypeId = "LeftStick" },
            new InputKeyMapping { Id = "UI", ActionName = "OnNorth", BindingTypeId = "North", CustomAction = "OnNorthButtonClick" },
            new InputKeyMapping { Id = "UI", ActionName = "OnRShoulder", BindingTypeId = "RightShoulder", CustomAction = "OnRShoulderButtonClick" } });

        // Amulets (drops to choose from), and a skill the knight (100002) alone can learn: a scenario's GetItem teaches it
        // (GameManager.ReplaceActiveSkill).
        Write("Item", "ItemTemplate", new[]
        {
            new ItemTemplate { Id = 7511, Name = "Amulet of vigour", ItemType = ItemType.Amulet, DefaultMaxCount = 1, Rarity = 2, Desc = "Vigour +1." },
            new ItemTemplate { Id = 7512, Name = "Amulet of guard", ItemType = ItemType.Amulet, DefaultMaxCount = 1, Rarity = 2, Desc = "Endurance +1." },
            new ItemTemplate { Id = 7513, Name = "Amulet of haste", ItemType = ItemType.Amulet, DefaultMaxCount = 1, Rarity = 2, Desc = "Agility +1." },
            new ItemTemplate { Id = 7514, Name = "Amulet of wits", ItemType = ItemType.Amulet, DefaultMaxCount = 1, Rarity = 2, Desc = "Wisdom +1." },
            new ItemTemplate { Id = 7521, Name = "Shield bash", ItemType = ItemType.AttackTech, DefaultMaxCount = 1, Rarity = 2, Desc = "Bashes with the shield." },
        });
        Write("Item", "SkillTreeNode", new[] { new SkillTreeNode { Id = 7521, Name = "Shield bash" } });
        Write("Item", "FigureExclusiveItem", new[] { new FigureExclusiveItem { Id = 7521, FigureTemplateIds = { 100002 }, Available = { true } } });

        // A treasure chest is opened by the player's interaction (Control's gimmick act), within 2 m.
        Write("Item", "InteractionInfo", new[] { new InteractionInfo { Key = "OpenTreasureBox", DisplayName = "開ける", LimitDistance = 2f, ActionSkillId = "Control_ActGimmick" } });

        // Drops (and the first floor's chest): lott 7501 drops a potion and 10 gold; lott 7511 offers amulets (a set each).
        Write("Item", "DropItemSet", new[] { new DropItemSet { Id = 7501, ItemIds = { 1003, 6101 }, MinNums = { 0, 10 }, MaxNums = { 0, 10 } } }
            .Concat(new[] { 7511, 7512, 7513, 7514 }.Select(id => new DropItemSet { Id = id, ItemIds = { id }, MinNums = { 0 }, MaxNums = { 0 } })));
        Write("Item", "DropItemLott", new[]
        {
            new DropItemLott { Id = 7501, Name = "Potion and gold", ItemIds = { 7501 }, ItemProbs = { 1 } },
            new DropItemLott { Id = 7511, Name = "Amulets", ItemIds = { 7511, 7512, 7513, 7514 }, ItemProbs = { 1, 1, 1, 1 } },
        });
    }
}
