// The master data of the control jobs: the rest of the pad's bindings and the battle map's actions (run, roll, attack,
// skill, targeting, item and skill slots, party actions, pause, interact), with the rows those actions read.
using System.Linq;
using Game;
using Master;

public static partial class Program
{
    static partial void ControlTables()
    {
        // The pad's other controls (the boot holds the stick, face buttons south/east, start, the d-pad and a few keys; the
        // combat branch select and the left stick press, for the party plan).
        // The right trigger is a hold (0.3 s): a tap rolls, a hold runs (DashAndRolling).
        var paths = new (string Id, string Path, string Type, float Hold)[]
        {
            ("West", "<Gamepad>/buttonWest", "Button", 0), ("North", "<Gamepad>/buttonNorth", "Button", 0),
            ("LeftShoulder", "<Gamepad>/leftShoulder", "Button", 0), ("RightShoulder", "<Gamepad>/rightShoulder", "Button", 0),
            ("LeftTrigger", "<Gamepad>/leftTrigger", "Button", 0), ("RightTrigger", "<Gamepad>/rightTrigger", "Button", 0.3f),
            ("RightStick", "<Gamepad>/rightStick", "Value", 0), ("RightStickPress", "<Gamepad>/rightStickPress", "Button", 0),
            ("Space", "<Keyboard>/space", "Button", 0), ("LeftShift", "<Keyboard>/leftShift", "Button", 0), ("KeyE", "<Keyboard>/e", "Button", 0),
            ("KeyQ", "<Keyboard>/q", "Button", 0), ("KeyF", "<Keyboard>/f", "Button", 0), ("Tab", "<Keyboard>/tab", "Button", 0),
        };
        Write("Control", "InputKeyBinding", paths.Select(p => new InputKeyBinding { Id = p.Id, Path = p.Path, ActionType = p.Type, PerformedThreshold = p.Hold }));

        // Battle: pad and keys (keys reach the actions only when TdInputActionManager.IsInputKeyboardAndMouse is on).
        // Holding the left shoulder turns the "Party" layer on: the right stick then picks a member's skill, south uses it.
        var battle = new (string Layer, string Action, string Binding, string Custom, string Key)[]
        {
            ("Battle", "Dash", "LeftTrigger", "Dash", ""), ("Battle", "DashKey", "LeftShift", "Dash", ""),
            ("Battle", "Roll", "RightTrigger", "DashAndRolling", ""), ("Battle", "RollKey", "Space", "DashAndRolling", ""),
            ("Battle", "Attack", "West", "", "WeaponAction"),
            ("Battle", "Skill", "North", "", "CommonSkillAction"), ("Battle", "SkillKey", "KeyE", "", "CommonSkillAction"),
            ("Battle", "UseItem", "DpadDown", "", "UseItemSlot"), ("Battle", "UseItemKey", "KeyQ", "", "UseItemSlot"),
            ("Battle", "NextItem", "DpadRight", "NextItemSlot", ""), ("Battle", "PrevItem", "DpadLeft", "PrevItemSlot", ""),
            ("Battle", "NextSkill", "DpadUp", "NextSkillSlot", ""),
            ("Battle", "Target", "RightStickPress", "ToggleTarget", ""), ("Battle", "TargetKey", "Tab", "ToggleTarget", ""),
            ("Battle", "SwitchTarget", "RightStick", "RightStick", ""),
            ("Battle", "Interact", "South", "Decide", "Interaction"), ("Battle", "InteractKey", "KeyF", "Decide", "Interaction"),
            ("Battle", "Pause", "RightShoulder", "GamePauseStart", ""),
            ("Battle", "PartyAction", "LeftShoulder", "SwitchSpecialActionKeybindByParty", ""),
            ("Party", "SelectMember", "RightStick", "SelectPartySpecialAction", ""), ("Party", "UseMemberSkill", "South", "UsePartySpecialAction", ""),
            // Holding the left trigger also turns the "Camera" layer on: the right stick turns the camera, its press turns it
            // back, d-pad right turns it a step, d-pad up reverses the turning.
            ("Battle", "CameraAction", "LeftTrigger", "", ""),
            ("Camera", "RotateCamera", "RightStick", "RotateCamera", ""), ("Camera", "RotateCameraReset", "RightStickPress", "RotateCameraReset", ""),
            ("Camera", "FixedRightRotateCamera", "DpadRight", "FixedRightRotateCamera", ""), ("Camera", "CameraRotateReversal", "DpadUp", "CameraRotateReversal", ""),
        };
        Write("Control", "InputKeyMapping", battle.Select(m => new InputKeyMapping
        {
            Id = "Battle", Layer = m.Layer, ActionName = m.Action, BindingTypeId = m.Binding, CustomAction = m.Custom, ActionKey = m.Key,
            Operation = m.Action == "PartyAction" ? new() { new InputOperationCode { Type = InputOperationType.EnableLayerByHold, Layers = { "Party" } } }
                : m.Action == "CameraAction" ? new() { new InputOperationCode { Type = InputOperationType.EnableLayerByHold, Layers = { "Camera" } } } : new(),
        }).Append(new InputKeyMapping { Id = "GamePause", Layer = "GamePause", ActionName = "Resume", BindingTypeId = "RightShoulder", CustomAction = "GamePauseEnd" })
            // The UI map's triggers, left stick and its press (Combat's binding) and west button: the map page zooms, pans, recentres
            // and shows its debug icons with them.
            .Concat(new (string Action, string Binding, string Custom)[]
            {
                ("OnLTrigger", "LeftTrigger", "OnLTriggerButtonClick"), ("OnRTrigger", "RightTrigger", "OnRTriggerButtonClick"),
                ("OnLeftStick", "LeftStick", "OnLeftStickMove"), ("OnLeftStickPress", "CombatIgnitionKey", "OnLeftStickPress"), ("OnWest", "West", "OnWestButtonClick"),
            }.Select(m => new InputKeyMapping { Id = "UI", ActionName = m.Action, BindingTypeId = m.Binding, CustomAction = m.Custom })));

        // Weapon actions: the sword (8003) slashes on "WeaponAction", drinks from the item slot on "UseItemSlot", rolls on
        // "AvoidanceAction" (DashAndRolling) and acts on the gimmick in reach on "Interaction". The skill
        // slot's item acts on "CommonSkillAction" through the code's default style "UseActionSkillInSkillSlot" (":Auto" takes
        // the context's key), which plays the slot's skill; its cooldown is the skill tree node's. "None" is CombatActionData's
        // fallback node.
        Write("Control", "CombatAction", new[]
        {
            new CombatAction { Id = "None", ActionKey = "None" },
            new CombatAction { Id = "Control_Sword", ActionKey = "WeaponAction", Input = ActionInputType.Push, Action1 = { "CombatSlash" } },
            new CombatAction { Id = "Control_Sword", ActionKey = "UseItemSlot", Input = ActionInputType.Push, Action1 = { "Control_UseItemSlot" } },
            new CombatAction { Id = "Control_Sword", ActionKey = "AvoidanceAction", Input = ActionInputType.Push, Action1 = { "Control_Roll" } },
            new CombatAction { Id = "Control_Sword", ActionKey = "Interaction", Input = ActionInputType.Push, Action1 = { "Control_Interact" } },
            new CombatAction { Id = "UseActionSkillInSkillSlot", ActionKey = ":Auto", Input = ActionInputType.Push, Action1 = { "Control_UseSkillSlot" } },
            // Bare hands (9001, the weapon slot with the sword off) drink, roll and interact as the sword does.
            new CombatAction { Id = "Control_Hand", ActionKey = "UseItemSlot", Input = ActionInputType.Push, Action1 = { "Control_UseItemSlot" } },
            new CombatAction { Id = "Control_Hand", ActionKey = "AvoidanceAction", Input = ActionInputType.Push, Action1 = { "Control_Roll" } },
            new CombatAction { Id = "Control_Hand", ActionKey = "Interaction", Input = ActionInputType.Push, Action1 = { "Control_Interact" } },
        });
        Write("Control", "ActionSkillTemplate", new[]
        {
            new ActionSkillTemplate { Id = "Control_Slash", Name = "Slash", ActionFrame = 20, RecoveryFrame = 10 },
            new ActionSkillTemplate { Id = "Control_UseItemSlot", Name = "Use item", ActionFrame = 10, PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.UseItemSlot } } },
            new ActionSkillTemplate { Id = "Control_UseSkillSlot", Name = "Use skill", ActionFrame = 1, SkillAttribute = SkillAttributeType.IfCooldownSlotEmpty, PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.UseActionSlot } } },
            new ActionSkillTemplate { Id = "Control_Roll", Name = "Roll", ActionFrame = 20, SkillAttribute = SkillAttributeType.AvoidanceAction,
                PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.Move, Dir = Directions.InputDir, Dist = 3f, ActiveF = 15 } } },
            // Only with an interaction found (FigureInteractionSensor): the interaction's own action (InteractionInfo) plays;
            // for "Checking" the gimmick of that interaction key acts.
            new ActionSkillTemplate { Id = "Control_Interact", Name = "Interact", ActionFrame = 1,
                ActionCond = { new ActionCondCode { Type = ActionCondCode.Types.FrameType.Any, Option = { new ActionExtraCond { Type = ActionExtraCond.Types.CondType.IfInteraction } } } },
                PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.Interaction } } },
            new ActionSkillTemplate { Id = "Control_ActGimmick", Name = "Act on gimmick", ActionFrame = 10, PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.ActGimmick } } },
            // The way to another map (InteractionInfo "MoveMap"): Id 0 goes to the map of the interaction found (its EntityInfo.MapId).
            new ActionSkillTemplate { Id = "Control_MoveMap", Name = "Move map", ActionFrame = 1, PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.MoveMap } } },
            new ActionSkillTemplate { Id = "Control_Drink", Name = "Drink", ActionFrame = 20, PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.Heal, Amount = 30, Attr = SkillEventAttribute.IsPotion } } },
            // The fire bolt fires "RangeSkillPrefab/FireBolt" (at the target, if any), its hit "Control_FireBoltHit": 20 to whom
            // it hits and 40 to the fire stack, once. The bolt's own on-hit events are none: a member whose bolt the player
            // uses (the party action) receives them (FigureViewModel.onReceiveUseActiveSkill), and takes its cooldown only.
            new ActionSkillTemplate { Id = "Control_FireBolt", Name = "Fire bolt", ActionFrame = 30, RecoveryFrame = 10,
                PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.RangeSkill, Key = "FireBolt", SkillId = "Control_FireBoltHit", Dist = 0.5f, StartF = 10, ActiveF = 120 } } },
            new ActionSkillTemplate { Id = "Control_FireBoltHit", Name = "Fire bolt", HitScopePatternIds = { "CombatAlive" }, HitInvincibleFrame = 30,
                OnHitSkillEvents = { new SkillEventCode { Type = SkillEventType.Damage, Amount = 20, Pow = 1f }, new SkillEventCode { Type = SkillEventType.DebuffDamage, DmgElem = SkillElement.Fire, Amount = 40 } } },
            // The ward: a 6 m sphere round its user for 5 frames (FigureHitBox's "Sphere"), from frame 10, gives each living
            // member of the user's party it touches, the user too, "Control_Warded" for 10 s (a member whose ward the player
            // uses, the party action, receives it as well).
            new ActionSkillTemplate { Id = "Control_Ward", Name = "Ward", ActionFrame = 30, RecoveryFrame = 10, HitScopePatternIds = { "ControlParty" }, HitInvincibleFrame = 30,
                PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.RangeSkill, Key = "Sphere", Range = 6f, StartF = 10, ActiveF = 5 } },
                OnHitSkillEvents = { new SkillEventCode { Type = SkillEventType.SetStatus, Status = { "Control_Warded" }, ActiveF = 600 } } },
        });
        Write("Control", "ScopePattern", new[] { new ScopePattern { Id = "ControlParty", ScopeCode1 = { new ScopeCode { Type = ScopeCodeType.IsAlive }, new ScopeCode { Type = ScopeCodeType.SameParty } } } });
        // The interactions the map objects carry (InteractionEntity.Type): each acts on its gimmick, but MoveMap, which leaves the map.
        Write("Control", "InteractionInfo", new (string Key, string Name)[]
        {
            ("Checking", "調べる"), ("OpenShop", "買い物"), ("ChangeEquipment", "装備変更"), ("PartySetting", "パーティ編成"), ("Campfire", "キャンプ"),
            ("MoveToNextFloor", "降りる"), ("DrinkWater", "水を飲む"), ("PickUpItem", "拾う"), ("MoveMap", "移動"),
            ("Climb", "登る"), // the ladder and the climbable step (content/tmx/dungeon_b3a)
        }.Select(i => new InteractionInfo { Key = i.Key, DisplayName = i.Name, LimitDistance = 2f, ActionSkillId = i.Key == "MoveMap" ? "Control_MoveMap" : "Control_ActGimmick" }));
        // A goblin to target (C4), hostile to the player's side (it searches with the combat branch's "Default" range); it
        // thinks as the slimes do (their thinking pattern, CombatTables.cs: it walks up to its target and bites).
        Write("Control", "FigureTemplate", new[] { new FigureTemplate
        {
            Id = 130001, Name = "Goblin", AvatarId = 130001, DefaultFigureType = FigureType.Monster, RegionType = FigureRegionType.MonsterRegion,
            BaseParamId = "Goblin", AiTreeId = "Slime", Life = 1, Health = 40, Vigour = 5, Endurance = 5, Strength = 5, Dexterity = 5, Agility = 5, Intelligence = 5, Wisdom = 5,
            WalkSpeed = 2f, TurnAroundDegree = 360f,
        } });
        Write("Control", "FigureAvatar", new[] { new FigureAvatar { Id = 130001, AvatarKey = "Goblin", ModelScale = 1f } });
        // Goblins are hostile to figures without a param id (the boot's player and party).
        Write("Control", "FigureEnemyRelation", new[] { new FigureEnemyRelation { Id = "Goblin", EnemyRelation = { new EnemyRelation { ParamId = "", Hostility = true } } } });
        // Running (Dash, DashAndRolling held) doubles the walking speed.
        // A figure acting on a gimmick holds "GimmickEvent" (FigureViewModel.GimmickEventStart).
        Write("Control", "StatusTemplate", new[]
        {
            new StatusTemplate { Id = "Run", Name = "Run", Params = { new ChangeParam { Type = ChangeParamType.MoveSpeedRate, Rate = 2f } } },
            new StatusTemplate { Id = "GimmickEvent", Name = "GimmickEvent" },
            // The ward's guard: half the damage taken.
            new StatusTemplate { Id = "Control_Warded", Name = "Ward", DisplayName = "Ward", Params = { new ChangeParam { Type = ChangeParamType.HurtDamageRate, Rate = 0.5f } } },
            // One on a ladder (LadderGimmick's extra key) floats: gravity leaves him while the ladder moves him.
            new StatusTemplate { Id = "GimmickEvent_Ladder", Name = "GimmickEvent_Ladder", Attribute = { StatusAttributeType.Levitation } },
        });
        // Two skills (attack and support) for the player's four slots and each party member's typed slots; node 0 is the
        // empty item's (the weapon's skill item when it has none).
        Write("Control", "ItemTemplate", new[]
        {
            new ItemTemplate { Id = 7301, Name = "Fire bolt", ItemType = ItemType.AttackTech, DefaultMaxCount = 1, Desc = "Hurls a bolt of fire.", Rarity = 1 },
            new ItemTemplate { Id = 7302, Name = "Ward", ItemType = ItemType.SupportTech, DefaultMaxCount = 1, Desc = "Guards the party.", Rarity = 1 },
        });
        Write("Control", "SkillTreeNode", new[]
        {
            new SkillTreeNode { Id = 0 },
            new SkillTreeNode { Id = 7301, Name = "Fire bolt", ActionSkillId = "Control_FireBolt", CooldownFrame = 120 },
            new SkillTreeNode { Id = 7302, Name = "Ward", ActionSkillId = "Control_Ward", CooldownFrame = 60 },
        });
        // The player enters a map holding the short sword (and the leather armor) that Home.Initialize gives.
        Write("Control", "FigureInventory", new[] { new FigureInventory { Id = 100001, EquipmentItemIds = { 8003, 9002, 9003, 9004, 8006, 9006 } } });
        // The player's third and fourth slots hold the grab and the rally; the mage's attack skill is the finisher (7305),
        // whose hit plays a short event (CombatTables). The tavern folk the party board offers (100053, 100066, 100067)
        // hold the members' two; the goblin and the slime the fire bolt (their skill-set debug tree casts it).
        Write("Control", "FigureSkillInfo", new[] { 100001, 100002, 100012, 100013, 100053, 100066, 100067 }.Select(id => new FigureSkillInfo { Id = id, SkillItemTemplateIds = id == 100001 ? new() { 7301, 7302, 7304, 7303 } : new() { id == 100012 ? 7305 : 7301, 7302 } })
            .Concat(new[] { 130001, 140001 }.Select(id => new FigureSkillInfo { Id = id, SkillItemTemplateIds = { 7301 } })));
    }
}
