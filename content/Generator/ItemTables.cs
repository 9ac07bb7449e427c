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

        // Amulets (drops to choose from), each held giving its passive status, and a skill the knight (100002) alone can
        // learn: a scenario's GetItem teaches it (GameManager.ReplaceActiveSkill).
        Write("Item", "ItemTemplate", new[]
        {
            new ItemTemplate { Id = 7511, Name = "Amulet of vigour", ItemType = ItemType.Amulet, DefaultMaxCount = 1, Rarity = 2, Desc = "Health +10.", Passive = "ItemVigour" },
            new ItemTemplate { Id = 7512, Name = "Amulet of guard", ItemType = ItemType.Amulet, DefaultMaxCount = 1, Rarity = 2, Desc = "Defense +5.", Passive = "ItemGuard" },
            new ItemTemplate { Id = 7513, Name = "Amulet of haste", ItemType = ItemType.Amulet, DefaultMaxCount = 1, Rarity = 2, Desc = "Moves 20% faster.", Passive = "ItemHaste" },
            new ItemTemplate { Id = 7514, Name = "Amulet of wits", ItemType = ItemType.Amulet, DefaultMaxCount = 1, Rarity = 2, Desc = "Skills cool down 20% sooner.", Passive = "ItemWits" },
            new ItemTemplate { Id = 7521, Name = "Shield bash", ItemType = ItemType.AttackTech, DefaultMaxCount = 1, Rarity = 2, Desc = "Bashes with the shield." },
            new ItemTemplate { Id = 1004, Name = "大回復瓶", ItemType = ItemType.Potion, DefaultMaxCount = 3, UseConsumeCount = 1, ActionSkillIdOnUse = "Item_DrinkLarge", Desc = "Heals much health.", Rarity = 2, SalePrice = 10 },
            new ItemTemplate { Id = 8009, Name = "Long sword", ItemType = ItemType.Weapon, DefaultMaxCount = 1, Desc = "A longer, heavier sword.", Rarity = 2, SalePrice = 20 },
            new ItemTemplate { Id = 8010, Name = "Chain mail", ItemType = ItemType.Armor, DefaultMaxCount = 1, Desc = "Linked rings of iron.", Rarity = 2, SalePrice = 20 },
            // An amulet of rarity 1 and one of rarity 3 (the figure debug menu's drop tests drop one of each), and a passive
            // skill (the menu's パッシブ付与 lists those a figure may take) for the passive slot: vigour while it is set.
            new ItemTemplate { Id = 7515, Name = "Charm of vigour", ItemType = ItemType.Amulet, DefaultMaxCount = 1, Rarity = 1, Desc = "Health +10.", Passive = "ItemVigour" },
            new ItemTemplate { Id = 7516, Name = "Talisman of guard", ItemType = ItemType.Amulet, DefaultMaxCount = 1, Rarity = 3, Desc = "Defense +5.", Passive = "ItemGuard" },
            new ItemTemplate { Id = 7531, Name = "Stout heart", ItemType = ItemType.PassiveItem, DefaultMaxCount = 1, Rarity = 1, Desc = "Health +10." },
        });
        Write("Item", "StatusTemplate", new (string Id, string Name, ChangeParam Param)[]
        {
            ("ItemVigour", "Vigour", new ChangeParam { Type = ChangeParamType.HealthUp, Amount = 10 }),
            ("ItemGuard", "Guard", new ChangeParam { Type = ChangeParamType.DefenseUp, Amount = 5 }),
            ("ItemHaste", "Haste", new ChangeParam { Type = ChangeParamType.MoveSpeedUp, Rate = 0.2f }),
            ("ItemWits", "Wits", new ChangeParam { Type = ChangeParamType.CooldownRate, Rate = 0.8f }),
        }.Select(p => new StatusTemplate { Id = p.Id, Name = p.Name, DisplayName = p.Name, Params = { p.Param } }));
        Write("Item", "SkillTreeNode", new[] { new SkillTreeNode { Id = 7521, Name = "Shield bash" },
            new SkillTreeNode { Id = 7531, Name = "Stout heart", Passive = "ItemVigour" } });
        // Who may take a skill (the figure debug menu's スキル変更 and パッシブ付与 list these, for a slot of the skill's type: the
        // player's slots take any skill, so not his): the shield bash the knight, the skills each member holds (FigureSkillInfo)
        // that member, the passive skill the party's members.
        Write("Item", "FigureExclusiveItem", new[] { new FigureExclusiveItem { Id = 7521, FigureTemplateIds = { 100002 }, Available = { true } } }
            .Concat(new (int Id, int[] Figures)[]
            {
                (7301, new[] { 100002, 100013, 100053, 100066, 100067 }), (7302, new[] { 100002, 100012, 100013, 100053, 100066, 100067 }),
                (7305, new[] { 100012 }), (7531, new[] { 100002, 100012, 100013 }),
            }.Select(e => new FigureExclusiveItem { Id = e.Id, FigureTemplateIds = e.Figures.ToList(), Available = e.Figures.Select(_ => true).ToList() })));

        // A treasure chest is opened by the player's interaction (Control's gimmick act), within 2 m.
        Write("Item", "InteractionInfo", new[] { new InteractionInfo { Key = "OpenTreasureBox", DisplayName = "開ける", LimitDistance = 2f, ActionSkillId = "Control_ActGimmick" } });

        // Drops (and the first floor's chest): lott 7501 drops a potion and 10 gold; lott 7511 offers amulets (a set each). The
        // third floor's choice drop offers set 7510's three amulets, each held one swapped for another of lott 7511.
        Write("Item", "DropItemSet", new[] { new DropItemSet { Id = 7501, ItemIds = { 1003, 6101 }, MinNums = { 0, 10 }, MaxNums = { 0, 10 } },
                new DropItemSet { Id = 7502, ItemIds = { 1004 }, MinNums = { 0 }, MaxNums = { 0 } },
                new DropItemSet { Id = 7510, ItemIds = { 7511, 7512, 7513 }, MinNums = { 0, 0, 0 }, MaxNums = { 0, 0, 0 } } }
            .Concat(new[] { 7511, 7512, 7513, 7514 }.Select(id => new DropItemSet { Id = id, ItemIds = { id }, MinNums = { 0 }, MaxNums = { 0 } })));
        Write("Item", "DropItemLott", new[]
        {
            new DropItemLott { Id = 7501, Name = "Potion and gold", ItemIds = { 7501 }, ItemProbs = { 1 } },
            new DropItemLott { Id = 7511, Name = "Amulets", ItemIds = { 7511, 7512, 7513, 7514 }, ItemProbs = { 1, 1, 1, 1 } },
            new DropItemLott { Id = 7502, Name = "Large potion", ItemIds = { 7502 }, ItemProbs = { 1 } },
        });

        // A second potion for the item slot (it takes every potion; the d-pad's left and right pick one): the large potion,
        // found in the third floor's chest (lott 7502), drunk for twice the potion's health.
        Write("Item", "ActionSkillTemplate", new[] { new ActionSkillTemplate { Id = "Item_DrinkLarge", Name = "Drink deep", ActionFrame = 20,
            PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.Heal, Amount = 60, Attr = SkillEventAttribute.IsPotion },
                new SkillEventCode { Type = SkillEventType.PlayVoice, Key = "Drink" } } } }); // the drinker's voice "<avatar>_Drink"
        // A second weapon and armour for the rack (EquipmentSettingPage lists these ids), which the trader sells; the long
        // sword takes the short sword's actions and model.
        Write("Item", "EquipmentParam", new[]
        {
            new EquipmentParam { Id = 8009, EquipmentType = EquipmentType.RightHand, StandardAttack = 14, CombatActionIds = { "Control_Sword" }, Model = "Sword" },
            new EquipmentParam { Id = 8010, EquipmentType = EquipmentType.ChestArmor, StandardDefense = 8 },
        });
        Write("Item", "ShopItem", new[]
        {
            new ShopItem { Id = 1, Name = "Long sword", ItemId = 8009, Price = 40, MaxUnit = 1 },
            new ShopItem { Id = 1, Name = "Chain mail", ItemId = 8010, Price = 40, MaxUnit = 1 },
        });
    }
}
