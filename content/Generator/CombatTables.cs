// The combat jobs' master rows: an enemy (140001), the player's attack skill, and the rows the AI, party plan,
// summon, cut-in, collabo and short-event jobs read; the enemies' bite, the chest trap's bolt, the grab and rally
// skills, the finisher, the party's strike and the knight's talk (the floors' objects are in content/tmx/dungeon_b1.xml and b2.xml).
using System.Linq;
using Game;
using Master;

public static partial class Program
{
    static partial void CombatTables()
    {
        // Enemies: a slime (one life, 30 health), a guard slime that is born with a last-stand status (it survives a
        // lethal blow once, at 1 health), a slime mother that calls a slime into her party when she is born, and the slime
        // king, a boss (100 health) whose plan gauge FigurePlanInfo times.
        Write("Combat", "FigureTemplate", new[]
        {
            combatEnemy(140001, "Slime", "Slime"),
            combatEnemy(140002, "Guard slime", "GuardSlime"),
            combatEnemy(140003, "Slime mother", "SlimeMother"),
            combatBoss(140004, "Slime king", "SlimeKing"),
            combatEnemy(100038, "Red dragon", "RedDragon"), // the one the dragon's pitfall takes (floor 3, content/tmx/dungeon_b3b.xml)
        });
        // The slime king's body breaks at 20 damage to it (the hits that reach its hurt box, e.g. a fire bolt): its crown falls
        // (CombatCrownFall), and it picks it up again (CombatCrownPickUp, its tree plays it): their animations' frame events
        // (the host's model "Figure/SlimeKing") drop the crown and burst its jelly, and take the crown back and gather the jelly.
        Write("Combat", "FigureBodyPartsInfo", new[] { new FigureBodyPartsInfo { Id = "SlimeKing", PartsKey = "Body", DamageRate = 1f, Health = 20, OnBreakPartsActionSkillId = "CombatCrownFall" } });
        Write("Combat", "FigurePlanInfo", new[] { new FigurePlanInfo { Id = "SlimeKing", PlanKey = "", ActiveFrame = 600 } });
        // A blow on a slime shows the hit effect "EffectPrefab/CombatHitSpark" (FigureSkillHitEffect), sized by the blow.
        Write("Combat", "FigureAvatar", new[]
        {
            new FigureAvatar { Id = 140001, AvatarKey = "Slime", ModelScale = 1f, DamagedEffect = "CombatHitSpark", DamagedEffectScale = 1f },
            new FigureAvatar { Id = 140002, AvatarKey = "GuardSlime", Model = "Slime", ModelScale = 1f, DamagedEffect = "CombatHitSpark", DamagedEffectScale = 1f },
            new FigureAvatar { Id = 140003, AvatarKey = "SlimeMother", Model = "Slime", ModelScale = 1.5f, DamagedEffect = "CombatHitSpark", DamagedEffectScale = 1.5f },
            new FigureAvatar { Id = 140004, AvatarKey = "SlimeKing", ModelScale = 2f, DamagedEffect = "CombatHitSpark", DamagedEffectScale = 2f },
            new FigureAvatar { Id = 100038, AvatarKey = "RedDragon", Model = "Goblin", ModelScale = 2f, DamagedEffect = "CombatHitSpark", DamagedEffectScale = 2f },
        });
        // Slimes (and the red dragon) are hostile to figures without a param id (the boot's player and party), as goblins are.
        Write("Combat", "FigureEnemyRelation", new[] { "Slime", "GuardSlime", "SlimeMother", "SlimeKing", "RedDragon" }
            .Select(id => new FigureEnemyRelation { Id = id, EnemyRelation = { new EnemyRelation { ParamId = "", Hostility = true } } }));
        Write("Combat", "FigureReaction", new[]
        {
            new FigureReaction { Id = "GuardSlime", ReactionKey = "Born", ActionSkillId = "CombatLastStand" },
            new FigureReaction { Id = "SlimeMother", ReactionKey = "Born", ActionSkillId = "CombatCallSlime" },
        });
        // Slimes are hostile to figures without a param id (the boot's player and party): a slime that sees one makes it its enemy.
        Write("Combat", "FigureEnemyRelation", new[] { "Slime", "GuardSlime", "SlimeMother", "SlimeKing", "RedDragon" }
            .Select(id => new FigureEnemyRelation { Id = id, EnemyRelation = { new EnemyRelation { ParamId = "", Hostility = true } } }));
        // Search ranges: the slime's, and "Default", which FigureTemplate.SearchInfo falls back to for figures without
        // param ids (the boot's player and party, who alert others when they enter a fight).
        Write("Combat", "FigureSearchInfo", new[]
        {
            new FigureSearchInfo { Id = "Default", NormalSearchRange = 8f, NormalSearchAngle = 120f, InfightSearchRange = 12f, InfightSearchAngle = 360f, AlertRangeWhenInfight = 6f, AlertReceiveRange = 10f },
            new FigureSearchInfo { Id = "Slime", NormalSearchRange = 6f, NormalSearchAngle = 120f, InfightSearchRange = 10f, InfightSearchAngle = 360f, AlertRangeWhenInfight = 6f, AlertReceiveRange = 10f },
        });

        // The player's slash (the sword's weapon action) hits the target directly for 2 damage and the attacker's attack (the
        // hit's owner, Scope Hit: the short sword's 10, the long sword's 14) and, with the sword's hit box
        // (on from frame 4 to 14), whatever else it touches, the target once (HitInvincibleFrame); the fire slash adds 40 to
        // its fire stack (100 burns).
        // The guard slime's last stand keeps it from dying once; the mother's call summons a slime; the rally is a cut-in;
        // the grab starts a carry (CollaboInfo below) that the throw ends.
        Write("Combat", "ActionSkillTemplate", new[]
        {
            combatSwordSlash(combatSlash("CombatSlash", new SkillEventCode { Type = SkillEventType.Damage, Amount = 2, Pow = 1f, Scope = new ScopeParam { Type = ScopeType.Hit } },
                new SkillEventCode { Type = SkillEventType.AddPlanTask, Id = 7401 })),
            combatSlash("CombatFireSlash", new SkillEventCode { Type = SkillEventType.DebuffDamage, DmgElem = SkillElement.Fire, Amount = 40 }),
            new ActionSkillTemplate
            {
                Id = "CombatLastStand", Name = "Last stand", ActionFrame = 1,
                PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.SetStatus, Status = { "CombatLastStand" } } },
            },
            new ActionSkillTemplate
            {
                Id = "CombatCallSlime", Name = "Call slime", ActionFrame = 1,
                PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.Summon, Id = 140001, Attr = SkillEventAttribute.FromParty } },
            },
            new ActionSkillTemplate { Id = "CombatRally", Name = "Rally", ActionFrame = 10, PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.Cutin, Key = "CombatRally" } } },
            combatSlash("CombatGrab", new SkillEventCode { Type = SkillEventType.Collabo, Key = "CombatCarry" }, new SkillEventCode { Type = SkillEventType.Collabo, Key = "CombatCarry" }),
            new ActionSkillTemplate { Id = "CombatCarryHold", Name = "Carry", ActionFrame = 10 },
            new ActionSkillTemplate { Id = "CombatThrow", Name = "Throw", ActionFrame = 10, PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.CollaboEnd } },
                ActionCond = { new ActionCondCode { Type = ActionCondCode.Types.FrameType.Any, Option = { new ActionExtraCond { Type = ActionExtraCond.Types.CondType.IfStatus, Key = "CollaboOwner" } } } } },
            new ActionSkillTemplate { Id = "CombatThrown", Name = "Thrown", ActionFrame = 10, PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.Damage, Amount = 10 } } },
            // The enemies' attack (their behaviour trees play it): a bite on their target for 2 and the biter's attack (its
            // fangs' 18, less the bitten one's defense: 15 through the leather armor, halved by the ward).
            combatSlash("CombatBite", new SkillEventCode { Type = SkillEventType.Damage, Amount = 2, Pow = 1f, Scope = new ScopeParam { Type = ScopeType.Hit } }),
            // The bolt of a chest's trap (its RangeSkillCreator fires "RangeSkillPrefab/FireBolt"): 20 to whoever it hits, once.
            new ActionSkillTemplate { Id = "CombatBoltTrap", Name = "Bolt trap", ActionFrame = 1, HitScopePatternIds = { "CombatAlive" }, HitInvincibleFrame = 30,
                OnHitSkillEvents = { new SkillEventCode { Type = SkillEventType.Damage, Amount = 20 } } },
            // The rock the dragon's falling-rock trap drops ("RangeSkillPrefab/FallingRock"): 25 to whoever it hits, once.
            new ActionSkillTemplate { Id = "CombatFallingRock", Name = "Falling rock", ActionFrame = 1, HitScopePatternIds = { "CombatAlive" }, HitInvincibleFrame = 30,
                OnHitSkillEvents = { new SkillEventCode { Type = SkillEventType.Damage, Amount = 25 } } },
            new ActionSkillTemplate { Id = "CombatCrownFall", Name = "Crown fall", ActionFrame = 40, Animation = "CrownFall" },
            new ActionSkillTemplate { Id = "CombatCrownPickUp", Name = "Crown pick-up", ActionFrame = 40, Animation = "CrownPickUp" },
            // The party's (their trees play it on the player's target): a blow for half the striker's attack (Scope Hit, as the
            // slash: 5 with the short sword each member holds).
            combatSlash("CombatStrike", new SkillEventCode { Type = SkillEventType.Damage, Pow = 0.5f, Scope = new ScopeParam { Type = ScopeType.Hit } }),
            // The party plan's blow (the party's trees play it on the boss once the plan fires): the striker's attack (10), and the plan ends.
            new ActionSkillTemplate { Id = "CombatSlimeHuntBlow", Name = "Slime hunt blow", ActionFrame = 20, RecoveryFrame = 10, HitScopePatternIds = { "CombatAlive" },
                PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.DirectAttack }, new SkillEventCode { Type = SkillEventType.EndPartyPlan } },
                OnHitSkillEvents = { new SkillEventCode { Type = SkillEventType.Damage, Pow = 1f, Scope = new ScopeParam { Type = ScopeType.Hit } } } },
            // The finisher (short event below): a blow (its hit "CombatFinisherHit") for 5 whose hit starts the short event; the
            // event's finishing blow, 10 and the attacker's attack (20 with the short sword). The finisher's own on-hit events
            // are none: the mage whose finisher the player uses (the party action) receives them and takes its cooldown only.
            new ActionSkillTemplate { Id = "CombatFinisher", Name = "CombatFinisher", ActionFrame = 20, RecoveryFrame = 10,
                PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.DirectAttack, SkillId = "CombatFinisherHit" } } },
            new ActionSkillTemplate { Id = "CombatFinisherHit", Name = "CombatFinisher", HitScopePatternIds = { "CombatAlive" }, OnHitSkillEvents = { new SkillEventCode { Type = SkillEventType.Damage, Amount = 5 } },
                OnHitPlaySkillEvents = { new SkillEventCode { Type = SkillEventType.ShortEvent, Key = "CombatFinisher" } } },
            new ActionSkillTemplate { Id = "CombatFinisherBlow", Name = "Finishing blow", HitScopePatternIds = { "CombatAlive" },
                OnHitSkillEvents = { new SkillEventCode { Type = SkillEventType.Damage, Amount = 10, Pow = 1f, Scope = new ScopeParam { Type = ScopeType.Hit } } } },
        });
        // The grab skill's action (its skill tree node's): the skill button grabs, and while carrying (CollaboOwner) throws.
        Write("Combat", "CombatAction", new[] { new CombatAction { Id = "Combat_GrabThrow", ActionKey = ":Auto", Input = ActionInputType.Push, CommonAction = { "CombatThrow", "CombatGrab" } } });
        // The carry: the grabbed figure is the partner of the grabbing one until the throw ends it, and takes 10 from the fall.
        Write("Combat", "CollaboInfo", new[] { new CollaboInfo { CollaboKey = "CombatCarry", PartName = "CarryFormation", OwnerStartActionSkillId = "CombatCarryHold", PartnerEndActionSkillId = "CombatThrown" } });
        // The player's rally shows a cut-in banner: "<avatar key><key>", here the player's "AdventurerCombatRally".
        Write("Combat", "CutinEvent", new[] { new CutinEvent { Id = "AdventurerCombatRally", Category = CutinEvent.Types.Category.Info, CutinKey = "CombatBanner", MessageText = "Rally!", WaitFrame = 30 } });
        // The statuses the code sets by name on a hit and a near death (the flow's rows hold "Death"), the fire debuff, the
        // last stand, and the collabo roles (they last until the collabo ends).
        Write("Combat", "StatusTemplate", new[]
        {
            combatStatus("Dying"), combatStatus("NoItemDrop"), combatStatus("LeaveFromWorldOnDeath"),
            combatStatus("Invincible", StatusAttributeType.Invincible), combatStatus("DamageInvalid", StatusAttributeType.DamageInvalid),
            combatStatus("Burning"), combatStatus("CombatLastStand", StatusAttributeType.AvoidDeath),
            combatStatus("CollaboOwner"), combatStatus("CollaboPartner"),
        });
        // The party plan against a boss: the code starts plan 1004; its one task is two hits of the player's slash during the
        // plan (the count starts over with each plan).
        Write("Combat", "PartyPlanInfo", new[] { new PartyPlanInfo { Id = 1004, PlanKey = "CombatSlimeHunt", Name = "Slime hunt", RequiredPlanTaskIds = { 7401 } } });
        Write("Combat", "PlanTask", new[] { new PlanTask { Id = 7401, Title = "Strike twice", KeyCountDatabaseId = "CombatPlanStrike", RequiredCount = 2, MaxCompleteCount = 1 } });
        Write("Combat", "KeyAmountDatabaseTemplate", new[] { new KeyAmountDatabaseTemplate { Key = "CombatPlanStrike", ResetCond = KeyAmountRecord.Types.ResetCond.OnPartyPlanStart } });
        // Its buttons on the battle map (game actions take pad input only): Select starts the plan, the left stick press sets it off.
        Write("Combat", "InputKeyBinding", new[]
        {
            new InputKeyBinding { Id = "CombatPlanKey", Path = "<Gamepad>/select", ActionType = "Button" },
            new InputKeyBinding { Id = "CombatIgnitionKey", Path = "<Gamepad>/leftStickPress", ActionType = "Button" },
        });
        Write("Combat", "InputKeyMapping", new[]
        {
            new InputKeyMapping { Id = "Battle", Layer = "Battle", ActionName = "StartPartyPlan", BindingTypeId = "CombatPlanKey", CustomAction = "StartPartyPlan" },
            new InputKeyMapping { Id = "Battle", Layer = "Battle", ActionName = "PartyPlanIgnition", BindingTypeId = "CombatIgnitionKey", CustomAction = "PartyPlanIgnition" },
        });
        // The thinking patterns: the slimes' tree is "AiBehaviorTree/SlimeTree", the party's "AiBehaviorTree/AllyTree" (the
        // host builds both); the trees read the distances (InitAttackableDistance: how near it strikes from).
        Write("Combat", "AiThinkingPatternTable", new[]
        {
            new AiThinkingPatternTable { Id = "Slime", Name = "Slime", CloseDistance = 1.5f, AttackableDistance = 2f, LostTargetDistance = 12f, WalkToTargetDistance = 6f },
            new AiThinkingPatternTable { Id = "Ally", Name = "Ally", CloseDistance = 2f, AttackableDistance = 2f, LostTargetDistance = 15f, WalkToTargetDistance = 6f },
        });
        // The short event: the finisher (7305, the mage's attack skill, which the party's pad action plays for the player)
        // strikes the player's target, whose hit starts the short event "CombatFinisher" with it as the partner; its timeline
        // "ShortEvent/001_CombatFinisher" (built by the host) turns the player to the partner, hits it with the finishing blow
        // and ends the event.
        Write("Combat", "ShortEventInfo", new[] { new ShortEventInfo { ShortEventKey = "CombatFinisher", AssetName = "001_CombatFinisher", IsLookAtPartner = true, ActionSkillId = "CombatFinisherBlow" } });
        // The rally, the grab and the finisher, skills in the figures' slots (FigureSkillInfo); the rally cools down for 5 s.
        Write("Combat", "ItemTemplate", new[]
        {
            new ItemTemplate { Id = 7303, Name = "Rally", ItemType = ItemType.SupportTech, DefaultMaxCount = 1, Desc = "Rallies the party.", Rarity = 1 },
            new ItemTemplate { Id = 7304, Name = "Grab", ItemType = ItemType.AttackTech, DefaultMaxCount = 1, Desc = "Grabs a foe, then throws it.", Rarity = 1 },
            new ItemTemplate { Id = 7305, Name = "Finisher", ItemType = ItemType.AttackTech, DefaultMaxCount = 1, Desc = "Strikes, then finishes the foe.", Rarity = 1 },
            new ItemTemplate { Id = 8101, Name = "Fangs", ItemType = ItemType.Weapon, DefaultMaxCount = 1 },
        });
        // The attack the blows count (Scope Hit): the enemies bite with their fangs (18), the party and the tavern folk the
        // board offers strike with the short sword (10) the player starts with (InventoryData.AddStartingItem: the template's row).
        Write("Combat", "EquipmentParam", new[] { new EquipmentParam { Id = 8101, EquipmentType = EquipmentType.RightHand, StandardAttack = 18 } });
        Write("Combat", "FigureInventory", new[] { (8101, new[] { 130001, 140001, 140002, 140003, 140004, 100038 }), (8003, new[] { 100002, 100012, 100013, 100053, 100066, 100067 }) }
            .SelectMany(w => w.Item2.Select(id => new FigureInventory { Id = id, EquipmentItemIds = { w.Item1, 9002, 9003, 9004, 9005, 9006 } })));
        Write("Combat", "SkillTreeNode", new[]
        {
            new SkillTreeNode { Id = 7303, Name = "Rally", ActionSkillId = "CombatRally", CooldownFrame = 300 },
            new SkillTreeNode { Id = 7304, Name = "Grab", ActionSkillId = "CombatGrab", CombatActionId = "Combat_GrabThrow" },
            new SkillTreeNode { Id = 7305, Name = "Finisher", ActionSkillId = "CombatFinisher", CooldownFrame = 120 },
        });
        // The knight's talk (Combat.tsv's c01_tricks, story c01; floor 1's event trigger gives it to him) teaches him the
        // shield bash (its GetItem), in place of the attack skill he holds if he agrees.
        Write("Combat", "StoryInfo", new[] { new StoryInfo { Id = "c01", Title = "Tricks of the trade", Type = StoryInfo.Types.Type.Common } });
        Write("Combat", "StoryNodeInfo", new[] { new StoryNodeInfo { Id = "c01_001", Title = "Taught" } });
        // Skills hit living enemies of their owner only (a hit box also touches its owner and the owner's party).
        // A floor trap (RangeSkillCreator's default scope) goes off for a living figure.
        Write("Combat", "ScopePattern", new[]
        {
            new ScopePattern { Id = "CombatAlive", ScopeCode1 = { new ScopeCode { Type = ScopeCodeType.IsAlive }, new ScopeCode { Type = ScopeCodeType.IsEnemy } } },
            new ScopePattern { Id = "ActivateFloorTrap", ScopeCode1 = { new ScopeCode { Type = ScopeCodeType.IsAlive } } },
        });
        // A medium hitback, for every figure ("Default"; the figure debug menu's 被ダメ方向 deals one from the direction
        // chosen): the body bends 10 degrees with the blow and straightens again (FigureDamageTilt); it moves no one.
        Write("Combat", "FigureHitbackInfo", new[] { new FigureHitbackInfo { Id = "Default", HitbackLevel = HitbackLevel.Medium, BendAngle = 10f,
            TiltWaitMoveSeconds = 0.1f, TiltWaitStandBySeconds = 0.1f, TiltWaitReturnSeconds = 0.2f } });
    }

    static FigureTemplate combatEnemy(int id, string name, string param) => new FigureTemplate
    {
        Id = id, Name = name, AvatarId = id, DefaultFigureType = FigureType.Monster, RegionType = FigureRegionType.MonsterRegion,
        BaseParamId = param, AiTreeId = "Slime", Life = 1, Health = 30, Vigour = 5, Endurance = 5, Strength = 5, Dexterity = 5, Agility = 5,
        Intelligence = 5, Wisdom = 5, WalkSpeed = 2f, TurnAroundDegree = 360f,
    };

    static FigureTemplate combatBoss(int id, string name, string param)
    {
        var boss = combatEnemy(id, name, param);
        boss.DefaultFigureType |= FigureType.Boss;
        boss.CustomParamId = param;
        boss.Health = 100;
        return boss;
    }

    /// <summary>An attack on the target: onHit is what the target takes, onHitOwner what follows for the attacker.</summary>
    static ActionSkillTemplate combatSlash(string id, SkillEventCode onHit, SkillEventCode onHitOwner = null)
    {
        var skill = new ActionSkillTemplate
        {
            Id = id, Name = id, ActionFrame = 20, RecoveryFrame = 10, HitScopePatternIds = { "CombatAlive" },
            PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.DirectAttack } },
            OnHitSkillEvents = { onHit },
        };
        if (onHitOwner != null) skill.OnHitPlaySkillEvents.Add(onHitOwner);
        return skill;
    }

    /// <summary>The sword's slash: its hit box "Weapon" (Equipment/Sword) is on from frame 4 to 14; a figure it hits once; its trail.</summary>
    static ActionSkillTemplate combatSwordSlash(ActionSkillTemplate skill)
    {
        skill.HitInvincibleFrame = 30;
        // Its animation "Action.Slash" (the host's figure models) starts and ends the sword's trail by frame events, with
        // the trail's settings "SlashSpawnerProfile/SwordTrail".
        (skill.Animation, skill.WeaponEffectId) = ("Slash", "SwordTrail");
        skill.PlaySkillEvents.Add(new SkillEventCode { Type = SkillEventType.SetActiveHitBox, Key = "Weapon", StartF = 4 });
        skill.PlaySkillEvents.Add(new SkillEventCode { Type = SkillEventType.SetActiveHitBox, Key = "Weapon", StartF = 14, Active = BoolParam.False });
        // Its effect (EffectTables' preset "EffectSlashTrail") shows at the figure, and its meshes carry the material
        // "Material/EffectGlow", until frame 15.
        skill.PlaySkillEvents.AddRange(new[]
        {
            new SkillEventCode { Type = SkillEventType.Effect, Key = "EffectSlashTrail" },
            new SkillEventCode { Type = SkillEventType.RemoveEffect, Key = "EffectSlashTrail", StartF = 15 },
            new SkillEventCode { Type = SkillEventType.AddMat, Key = "EffectGlow" },
            new SkillEventCode { Type = SkillEventType.RemoveMat, Key = "EffectGlow", StartF = 15 },
        });
        return skill;
    }

    static StatusTemplate combatStatus(string id, params StatusAttributeType[] attributes)
    {
        var s = new StatusTemplate { Id = id, Name = id };
        if (id.StartsWith("Collabo")) s.CancelCondition.Add(EventCondType.OnCollaboEnd);
        s.Attribute.AddRange(attributes);
        return s;
    }
}
