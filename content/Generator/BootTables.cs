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
        Write("BasicRule", "ActionConfig", new[] { new ActionConfig { VelocityMultiplier = 1f } });
        Write("BasicRule", "CookingSystemConfig", new[] { new CookingSystemConfig
        {
            // Cooking asks for the main ingredient, then the sub-ingredient and the seasoning, then the dish.
            SelectStep =
            {
                new CookingSystemConfig.Types.SelectStep { ElementType = CookingElement.Types.Type.MainIngredient },
                new CookingSystemConfig.Types.SelectStep { ElementType = CookingElement.Types.Type.SubIngredient, CanBack = true },
                new CookingSystemConfig.Types.SelectStep { ElementType = CookingElement.Types.Type.Seasoning, CanBack = true },
                new CookingSystemConfig.Types.SelectStep { StepType = CookingSystemConfig.Types.StepType.Dish, ElementType = CookingElement.Types.Type.Dish, CanBack = true },
            },
            // Meal ranks by unbalance (max - min nutrition): 100 and over rank 0, 50 and over rank 1, else 2 (the first threshold reached).
            StatusRiseRateThreshold = { 100f, 50f, 0f }, StatusRiseRateUpPreferenceValue = 1, DisplayAccumulationNutritionCount = 3,
            FoodEffectiveSe = "161_Rare", // a meal taking effect on the party (a skill handed over) chimes as the cooking modal's growth panels do
        } });
        // A hit effect's scale by the blow's damage rate: under 0.5 small, under 1.5 as is, else large.
        Write("BasicRule", "EffectConfig", new[] { new EffectConfig { DamageEffectScaleDamageRateThreshold = { 0.5f, 1.5f }, DamageEffectScaleDamageRateMultiplier = { 0.8f, 1f, 1.5f } } });
        Write("BasicRule", "FigureConfig", new[] { new FigureConfig
        {
            StatsLimit = 99, // stats are clamped to 0..StatsLimit (0 kept every stat at 0, so meals could not raise them)
            DefaultMaxStamina = 100, DefaultInfightFrame = 600, // a fight lasts 10 s after the last blow (0: it ends at once, and the target with it)
            DashAvoidanceThreshold = 0.2f, // a release of the roll button within 0.2 s rolls (0: only a release in the same instant)
            ContinuousEnemySearchFrame = 180, // an enemy once seen stays searched for 3 s (0: never searched)
            DebuffSettings = { new DebuffSetting { Elem = SkillElement.Fire, ActiveFrame = 300 } }, // a full fire stack burns for 5 s
            DefaultDeathSe = "071_HumanDown", // a figure without a death sound of its own (FigureAvatar.DeathSe) falls with this
        } });
        Write("BasicRule", "InputConfig", new[] { new InputConfig { LeftStickThreshold = 0.04f, RightStickThreshold = 0.04f } });
        // Every figure also holds an empty debt entry: leaving the dungeon empties each figure's debt (KeyItem.EmptyDebt).
        // Item 0 (an empty entry) is not listed in the inventory.
        Write("BasicRule", "Inventory", new[] { new BasicRule.Inventory { DefaultItemMaxCount = 99, NotDisplayOnUiItems = { 0 }, DefaultItems = bare.Select(b => new DefaultItemData { ItemTemplateId = b.Id, Num = 1 })
            .Append(new DefaultItemData { ItemTemplateId = 6103, Num = 0 }).ToList() } });
        // Lock-on: the nearest enemy ahead scores highest; a right-stick push past half switches target, once per 10 frames.
        Write("BasicRule", "LockTargetConfig", new[] { new LockTargetConfig { DistanceWeight = 1f, AngleWeight = 1f, Tolerance = 0.5f, CoolDownFrame = 10, AutoLockOnMaxRange = 8f, LockOnMaxRange = 12f } });
        // Retrying at the last camp costs gold (paid, or lent as debt item 6103).
        Write("BasicRule", "MapConfig", new[] { new MapConfig { DefaultLostItemOnRetry = { ItemTemplateId = 6101, Amount = 50 } } });
        Write("BasicRule", "PlayerConfig", new[] { new PlayerConfig
        {
            // The player enters every map with some gold, a camping set and an ingredient (the shop and camp jobs), and an
            // empty debt and potion entries (KeyItem reads them; the camp compares the potions before and after cooking).
            DungeonStartingItems = { new DefaultItemData { ItemTemplateId = 6101, Num = 100 }, new DefaultItemData { ItemTemplateId = 1011, Num = 1 }, new DefaultItemData { ItemTemplateId = 3001, Num = 1 },
                new DefaultItemData { ItemTemplateId = 6103, Num = 0 }, new DefaultItemData { ItemTemplateId = 1003, Num = 0 },
                new DefaultItemData { ItemTemplateId = 1004, Num = 0 } }, // a second potion entry: the item slot's d-pad has a next and a previous
            ShowGetItemType = { ItemType.Potion, ItemType.Weapon, ItemType.Armor, ItemType.KeyIngredient, ItemType.Food },
            TargetClearDistance = 20f, // the player loses a target farther than this (0 would refuse every target)
            InteractionDistance = 2f, // how far the player finds an interaction (0: only what it touches)
        } });
        // The volumes the audio system starts with (AudioSystem.ReadyLibrary; the debug menu's 音量 rows mute and restore them).
        Write("BasicRule", "Sound", new[] { new Sound { MasterVolume = 1f, BgmVolume = 0.8f, SeVolume = 0.9f, VoiceVolume = 1f } });
        Write("BasicRule", "SpecialItemMessageConfig", new[] { new SpecialItemMessageConfig() });
        // The pickup sound per item rarity (RarityRank: none, common … legendary); "None" is silent. A drop's sound and
        // effect per rarity (no effect: no art is shipped).
        var drops = Enumerable.Range(0, 6).Select(_ => new World.Types.DropInfo { Se = "030_DropItem" });
        Write("BasicRule", "World", new[] { new World { ItemPickupSeByRarity = { "None", "040_GetItem", "040_GetItem", "041_GetRareItem", "041_GetRareItem", "041_GetRareItem" },
            ItemDropByRarity = drops.ToList(), AmuletDropByRarity = drops.ToList() } });

        // The player 100001, the party 100002, 100012, 100013, and the tavern folk Home.Initialize creates. One life each: a
        // figure's further lives are revives, which need health to come back while it is down (no HealingPower here), so
        // the player's death is the game over (LifeStatus: the retry or the tavern).
        var figures = new (int Id, string Name)[]
        {
            (100001, "Adventurer"), (100002, "Knight"), (100012, "Mage"), (100013, "Thief"),
            (100053, "Barkeeper"), (100066, "Cook"), (100067, "Merchant"),
        };
        Write("Boot", "FigureTemplate", figures.Select(f => new FigureTemplate
        {
            Id = f.Id, Name = f.Name, CustomParamId = f.Name, AvatarId = f.Id, RegionType = FigureRegionType.PlayerRegion, DefaultFigureType = FigureType.Humanoid,
            Life = 1, Health = 100, Vigour = 10, Endurance = 10, Strength = 10, Dexterity = 10, Agility = 10, Intelligence = 10, Wisdom = 10,
            WalkSpeed = 3f, TurnAroundDegree = 360f,
            AiTreeId = f.Id is 100001 or 100002 or 100012 or 100013 ? "Ally" : "", // the party's thinking pattern (CombatTables.cs)
        }));
        Write("Boot", "FigureAvatar", figures.Select(f => new FigureAvatar { Id = f.Id, AvatarKey = f.Name, ModelScale = 1f }));

        Write("Boot", "ItemTemplate", new[]
        {
            // ItemBox's empty entry; a key item, so that leaving the dungeon keeps it (InventoryData.DiscardDungeonItems).
            new ItemTemplate { Id = 0, Name = "None", ItemType = ItemType.KeyItem },
            new ItemTemplate { Id = 1003, Name = "回復瓶", ItemType = ItemType.Potion, DefaultMaxCount = 5, UseConsumeCount = 1, ActionSkillIdOnUse = "Control_Drink", Desc = "Heals some health.", Rarity = 1, SalePrice = 4 },
            new ItemTemplate { Id = 8003, Name = "Short sword", ItemType = ItemType.Weapon, DefaultMaxCount = 1, Desc = "A plain sword.", Rarity = 1 },
            new ItemTemplate { Id = 8006, Name = "Leather armor", ItemType = ItemType.Armor, DefaultMaxCount = 1, Desc = "Plain armor.", Rarity = 1 },
            new ItemTemplate { Id = 6101, Name = "Gold", ItemType = ItemType.KeyItem, DefaultMaxCount = 99999 },
            new ItemTemplate { Id = 1011, Name = "Camping set", ItemType = ItemType.KeyItem, DefaultMaxCount = 1, Desc = "Sets up a camp to cook at.", ActionSkillIdOnUse = "UseCampingSet" },
            new ItemTemplate { Id = 3001, Name = "Meat", ItemType = ItemType.KeyIngredient, DefaultMaxCount = 9, PurchasePrice = 20 },
            // The herb and the salt are of rarity 1 and 3: the figure debug menu's drop tests drop an ingredient of each.
            new ItemTemplate { Id = 3101, Name = "Herb", ItemType = ItemType.SubIngredient, DefaultMaxCount = 9, PurchasePrice = 5, Rarity = 1 },
            new ItemTemplate { Id = 3201, Name = "Salt", ItemType = ItemType.Seasoning, DefaultMaxCount = 9, PurchasePrice = 5, Rarity = 3 },
            new ItemTemplate { Id = 3301, Name = "Stew", ItemType = ItemType.Food, DefaultMaxCount = 9, Desc = "Meat stewed with herbs." },
        }.Concat(bare.Select(b => new ItemTemplate { Id = b.Id, Name = b.Name, ItemType = b.Item, DefaultMaxCount = 1 })));
        Write("Boot", "EquipmentParam", new[]
        {
            new EquipmentParam { Id = 8003, EquipmentType = EquipmentType.RightHand, StandardAttack = 10, CombatActionIds = { "Control_Sword" }, Model = "Sword" },
            new EquipmentParam { Id = 8006, EquipmentType = EquipmentType.ChestArmor, StandardDefense = 5 },
        }.Concat(bare.Select(b => new EquipmentParam { Id = b.Id, EquipmentType = b.Slot, CombatActionIds = b.Id == 9001 ? new() { "Control_Hand" } : new() })));

        // Shop: lott 1 always picks shop 1, which sells potions and ingredients for gold (6101).
        Write("Boot", "ShopLott", new[] { new ShopLott { Id = 1, Name = "Tavern trader", ShopIds = { 1 }, ShopProbs = { 1 } } });
        Write("Boot", "ShopItem", new[]
        {
            new ShopItem { Id = 1, Name = "回復瓶", ItemId = 1003, Price = 10, MaxUnit = 5 },
            new ShopItem { Id = 1, Name = "Meat", ItemId = 3001, MaxUnit = 3 },
            new ShopItem { Id = 1, Name = "Herb", ItemId = 3101, MaxUnit = 3 },
        });

        // Cooking: the ingredients' nutrition and how the player and the party like them, meat with herbs makes a stew, and the stew's recipe card.
        Write("Boot", "CookingElement", new[]
        {
            new CookingElement { Id = 3001, ElementType = CookingElement.Types.Type.MainIngredient, Protein = 30, Fat = 20, Category = "Meat", FigureIds = { 100001, 100002, 100012, 100013 }, PreferenceValue = { 1, 2, 0, 1 } },
            new CookingElement { Id = 3101, ElementType = CookingElement.Types.Type.SubIngredient, Vitamin = 20, Mineral = 10, Category = "Herb", FigureIds = { 100001, 100002, 100012, 100013 }, PreferenceValue = { 0, 0, 2, 0 } },
            new CookingElement { Id = 3201, ElementType = CookingElement.Types.Type.Seasoning, Mineral = 10, Category = "Salt", FigureIds = { 100001, 100002, 100012, 100013 }, PreferenceValue = { 0, 0, 0, 0 } },
            new CookingElement { Id = 3301, ElementType = CookingElement.Types.Type.Dish, Carbohydrates = 10, Cookery = "Stew", FigureIds = { 100001, 100002, 100012, 100013 }, PreferenceValue = { 1, 1, 1, 1 } },
        });
        Write("Boot", "DishRecipe", new[] { new DishRecipe { MainIngredientId = 3001, SubIngredientId = 3101, Dish_1 = 3301, Dish_2 = 3302 } }); // or a hunter's stew (CookingTables)
        Write("Boot", "ItemRecipe", new[] { new ItemRecipe { Id = 1, CreateItemId = 3301, CreateType = ItemRecipe.Types.CreateType.CampCooking,
            DetailIngredient = { new ItemRecipe.Types.DetailIngredient { Name = "Meat", RequireDesc = "1" }, new ItemRecipe.Types.DetailIngredient { Name = "Herb", RequireDesc = "1" } } } });
        Write("Boot", "CookingStatusRiseRate", System.Enum.GetValues<CookingStatusRiseRate.Types.Status>()
            .Select(st => new CookingStatusRiseRate { ApplyScope = "Default", StatusName = st, RankValue = { 1f, 2f, 3f } }));

        // Story: one main story that starts with a new game, with its first node.
        Write("Boot", "StoryInfo", new[] { new StoryInfo { Id = "s01", Title = "The first descent", Type = StoryInfo.Types.Type.Main, DefaultStart = true } });
        Write("Boot", "StoryNodeInfo", new[] { new StoryNodeInfo { Id = "s01_001", Title = "Into the dungeon" } });

        // Using the camping set is an action that acts on the campfire (the camp point) within 5 m.
        Write("Boot", "ActionSkillTemplate", new[] { new ActionSkillTemplate { Id = "UseCampingSet", Name = "Camp", ActionFrame = 30, RecoveryFrame = 10,
            PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.ActGimmick, Key = "Campfire", Range = 5 } } } });
        // Game-progression counters (KeyAmountRecord) fall back to the "Default" key: never reset.
        Write("Boot", "KeyAmountDatabaseTemplate", new[] { new KeyAmountDatabaseTemplate { Key = "Default" } });

        // The statuses the code sets by name: the system markers and F1's debug invincibility.
        Write("Boot", "StatusTemplate", new[] { "System:Player", "System:PlayerPartyMember", "System:Boss", "System:Elite" }
            .Select(id => new StatusTemplate { Id = id, Name = id })
            .Append(new StatusTemplate { Id = "DebugStatus001", Name = "[デバッグ]無敵", Attribute = { StatusAttributeType.Invincible } }));

        // Input: the bindings (control paths), TdInputSystem's maps (battle: move, open the menu) and TdUiInputSystem's
        // UI map (decide, cancel, d-pad, start), on keyboard and gamepad.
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
        // One action map per Player.OperationMode the jobs enter; its default layer is named like the map. Menus and
        // dialogs take their keys from the UI map; the menu map only holds the stick.
        var modes = new (string Map, string Action, string Binding, string Custom)[]
        {
            ("Battle", "Move", "LeftStick", "LeftStick"), ("Battle", "MoveKey", "Wasd", "LeftStick"),
            ("Battle", "OpenMenu", "Start", "OpenMenu"), ("Battle", "OpenMenuKey", "Escape", "OpenMenu"),
            ("Menu", "Move", "LeftStick", ""),
            ("Talk", "NextMessage", "South", "NextMessage"), ("Talk", "NextMessageKey", "Enter", "NextMessage"), ("Talk", "SkipMessage", "Start", "SkipMessage"),
            ("GamePause", "Move", "LeftStick", ""),
            ("Death", "Revive", "South", "Revive"), ("Death", "ReviveKey", "Enter", "Revive"),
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
        Write("Boot", "InputKeyMapping", modes.Select(m => new InputKeyMapping { Id = m.Map, Layer = m.Map, ActionName = m.Action, BindingTypeId = m.Binding, CustomAction = m.Custom })
            .Concat(ui.Select(m => new InputKeyMapping { Id = "UI", ActionName = m.Action, BindingTypeId = m.Binding, CustomAction = m.Custom })));
        Write("Boot", "InputMapDefaultLayer", modes.Select(m => m.Map).Distinct().Select(m => new InputMapDefaultLayer { Id = m, Layers = { m } }));

        // The home (tavern) is a prefab map ("Dungeon/Tavern"), one stage, no floor after it.
        Write("Boot", "MapTemplate", new[] { new MapTemplate { Id = 10999, Name = "Tavern", Prefab = "Tavern", StartStageId = 10999, CustomPresetId = 10999 } });
        // Per party slot (player first): no extra starting inventory, no stats preset.
        Write("Boot", "MapCustomPreset", new[] { new MapCustomPreset { Id = 10999, InventoryIds = { 0, 0, 0, 0 }, DefaultStatsIds = { "", "", "", "" } } });
        Write("Boot", "InitialNutrition", new[] { new InitialNutrition { Id = 1, Carbohydrates = 50, Vitamin = 50, Fat = 50, Protein = 50, Mineral = 50 } });
        Write("Boot", "MapStage", new[] { new MapStage { Id = 10999 } });
    }
}
