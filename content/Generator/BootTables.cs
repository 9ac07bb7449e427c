// The master data of the boot and the home map 10999: the BasicRule configs, the player and party, items, input, shop, cooking and story rows.
using System.Linq;
using BasicRule;
using Game;
using Master;

public static partial class Program
{
    static partial void BootTables()
    {
        // The bare equipment every figure holds (EquipmentData's empty slots, given through Inventory.DefaultItems).
        var bare = new (int Id, string Name, ItemType Item, EquipmentType Slot)[]
        {
            (9001, "Bare right hand", ItemType.Weapon, EquipmentType.RightHand), (9002, "Bare left hand", ItemType.Shield, EquipmentType.LeftHand),
            (9003, "No helm", ItemType.Armor, EquipmentType.Helm), (9004, "No gauntlets", ItemType.Armor, EquipmentType.Gauntlet),
            (9005, "No chest armor", ItemType.Armor, EquipmentType.ChestArmor), (9006, "No leg armor", ItemType.Armor, EquipmentType.LegArmor),
        };
        Write("BasicRule", "ActionConfig", new[] { new ActionConfig() });
        Write("BasicRule", "CookingSystemConfig", new[] { new CookingSystemConfig() });
        Write("BasicRule", "EffectConfig", new[] { new EffectConfig() });
        Write("BasicRule", "FigureConfig", new[] { new FigureConfig { DefaultMaxStamina = 100 } });
        Write("BasicRule", "InputConfig", new[] { new InputConfig { LeftStickThreshold = 0.04f, RightStickThreshold = 0.04f } });
        Write("BasicRule", "Inventory", new[] { new BasicRule.Inventory { DefaultItemMaxCount = 99, DefaultItems = bare.Select(b => new DefaultItemData { ItemTemplateId = b.Id, Num = 1 }).ToList() } });
        Write("BasicRule", "LockTargetConfig", new[] { new LockTargetConfig() });
        Write("BasicRule", "MapConfig", new[] { new MapConfig() });
        Write("BasicRule", "PlayerConfig", new[] { new PlayerConfig() });
        Write("BasicRule", "Sound", new[] { new Sound() });
        Write("BasicRule", "SpecialItemMessageConfig", new[] { new SpecialItemMessageConfig() });
        Write("BasicRule", "World", new[] { new World() });

        // The player 100001, the party 100002, 100012, 100013, and the tavern folk Home.Initialize creates.
        var figures = new (int Id, string Name)[]
        {
            (100001, "Adventurer"), (100002, "Knight"), (100012, "Mage"), (100013, "Thief"),
            (100053, "Barkeeper"), (100066, "Cook"), (100067, "Merchant"),
        };
        Write("Boot", "FigureTemplate", figures.Select(f => new FigureTemplate
        {
            Id = f.Id, Name = f.Name, AvatarId = f.Id, RegionType = FigureRegionType.PlayerRegion,
            Life = 3, Health = 100, Vigour = 10, Endurance = 10, Strength = 10, Dexterity = 10, Agility = 10, Intelligence = 10, Wisdom = 10,
            WalkSpeed = 3f, TurnAroundDegree = 360f,
        }));
        Write("Boot", "FigureAvatar", figures.Select(f => new FigureAvatar { Id = f.Id, AvatarKey = f.Name, ModelScale = 1f }));

        Write("Boot", "ItemTemplate", new[]
        {
            new ItemTemplate { Id = 0, Name = "None" }, // ItemBox's empty entry
            new ItemTemplate { Id = 1003, Name = "回復瓶", ItemType = ItemType.Potion, DefaultMaxCount = 5, UseConsumeCount = 1, Desc = "Heals some health.", Rarity = 1 },
            new ItemTemplate { Id = 8003, Name = "Short sword", ItemType = ItemType.Weapon, DefaultMaxCount = 1, Desc = "A plain sword.", Rarity = 1 },
            new ItemTemplate { Id = 8006, Name = "Leather armor", ItemType = ItemType.Armor, DefaultMaxCount = 1, Desc = "Plain armor.", Rarity = 1 },
        }.Concat(bare.Select(b => new ItemTemplate { Id = b.Id, Name = b.Name, ItemType = b.Item, DefaultMaxCount = 1 })));
        Write("Boot", "EquipmentParam", new[]
        {
            new EquipmentParam { Id = 8003, EquipmentType = EquipmentType.RightHand, StandardAttack = 10 },
            new EquipmentParam { Id = 8006, EquipmentType = EquipmentType.ChestArmor, StandardDefense = 5 },
        }.Concat(bare.Select(b => new EquipmentParam { Id = b.Id, EquipmentType = b.Slot })));

        // The statuses the code sets by name: the system markers and F1's debug invincibility.
        Write("Boot", "StatusTemplate", new[] { "System:Player", "System:PlayerPartyMember", "System:Boss", "System:Elite" }
            .Select(id => new StatusTemplate { Id = id, Name = id })
            .Append(new StatusTemplate { Id = "DebugStatus001", Name = "[デバッグ]無敵", Attribute = { StatusAttributeType.Invincible } }));

        // Input: the bindings (control paths), the battle map (TdInputSystem: move, open the menu) and the UI map
        // (TdUiInputSystem: decide, cancel, d-pad, start), each on keyboard and gamepad.
        var paths = new (string Id, string Path, string Type)[]
        {
            ("LeftStick", "<Gamepad>/leftStick", "Value"), ("Wasd", "wasdKeyboard", "Value"),
            ("South", "<Gamepad>/buttonSouth", "Button"), ("East", "<Gamepad>/buttonEast", "Button"), ("Start", "<Gamepad>/start", "Button"),
            ("DpadUp", "<Gamepad>/dpad/up", "Button"), ("DpadDown", "<Gamepad>/dpad/down", "Button"),
            ("DpadLeft", "<Gamepad>/dpad/left", "Button"), ("DpadRight", "<Gamepad>/dpad/right", "Button"),
            ("Enter", "<Keyboard>/enter", "Button"), ("Escape", "<Keyboard>/escape", "Button"),
            ("UpArrow", "<Keyboard>/upArrow", "Button"), ("DownArrow", "<Keyboard>/downArrow", "Button"),
            ("LeftArrow", "<Keyboard>/leftArrow", "Button"), ("RightArrow", "<Keyboard>/rightArrow", "Button"),
        };
        Write("Boot", "InputKeyBinding", paths.Select(p => new InputKeyBinding { Id = p.Id, Path = p.Path, ActionType = p.Type }));
        var battle = new (string Action, string Binding, string Custom)[]
        {
            ("Move", "LeftStick", "LeftStick"), ("MoveKey", "Wasd", "LeftStick"), ("OpenMenu", "Start", "OpenMenu"), ("OpenMenuKey", "Escape", "OpenMenu"),
        };
        var ui = new (string Action, string Binding, string Custom)[]
        {
            ("OnSouth", "South", "OnSouthButtonClick"), ("OnSouthKey", "Enter", "OnSouthButtonClick"),
            ("OnEast", "East", "OnEastButtonClick"), ("OnEastKey", "Escape", "OnEastButtonClick"), ("OnStart", "Start", "OnStartButton"),
            ("OnDpadUp", "DpadUp", "OnDpadUpButton"), ("OnDpadUpKey", "UpArrow", "OnDpadUpButton"),
            ("OnDpadDown", "DpadDown", "OnDpadDownButton"), ("OnDpadDownKey", "DownArrow", "OnDpadDownButton"),
            ("OnDpadLeft", "DpadLeft", "OnDpadLeftButton"), ("OnDpadLeftKey", "LeftArrow", "OnDpadLeftButton"),
            ("OnDpadRight", "DpadRight", "OnDpadRightButton"), ("OnDpadRightKey", "RightArrow", "OnDpadRightButton"),
        };
        Write("Boot", "InputKeyMapping", battle.Select(m => new InputKeyMapping { Id = "Battle", Layer = "Field", ActionName = m.Action, BindingTypeId = m.Binding, CustomAction = m.Custom })
            .Concat(ui.Select(m => new InputKeyMapping { Id = "UI", ActionName = m.Action, BindingTypeId = m.Binding, CustomAction = m.Custom })));
        Write("Boot", "InputMapDefaultLayer", new[] { new InputMapDefaultLayer { Id = "Battle", Layers = { "Field" } } });

        // The home (tavern) is a prefab map ("Dungeon/Tavern"), one stage, no floor after it.
        Write("Boot", "MapTemplate", new[] { new MapTemplate { Id = 10999, Name = "Tavern", Prefab = "Tavern", StartStageId = 10999, CustomPresetId = 10999 } });
        // Per party slot (player first): no extra starting inventory, no stats preset.
        Write("Boot", "MapCustomPreset", new[] { new MapCustomPreset { Id = 10999, InventoryIds = { 0, 0, 0, 0 }, DefaultStatsIds = { "", "", "", "" } } });
        Write("Boot", "InitialNutrition", new[] { new InitialNutrition { Id = 1, Carbohydrates = 50, Vitamin = 50, Fat = 50, Protein = 50, Mineral = 50 } });
        Write("Boot", "MapStage", new[] { new MapStage { Id = 10999 } });
    }
}
