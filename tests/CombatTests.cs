using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Command;
using Game;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The combat features, each driven from the home map the way the program reaches it.
[Collection("Engine")]
public class CombatTests
{
    /// <summary>Creates a figure a step in front of the player through the board, as the game's summons do (SummonAction).</summary>
    static IReadOnlyFigureModel summon(int templateId, float dx = 1f, int groupId = 0)
    {
        var player = GameMaster.ReadField.Player;
        var cmd = new CreateFigureCommand { FigureTemplateId = templateId, RegionType = FigureRegionType.MonsterRegion, GroupId = groupId };
        cmd.Position.Set(new QuabetroVector3(player.Position.X + dx, player.Position.Y, player.Position.Z));
        var res = GameMaster.GameBoard.CreateFigure(cmd);
        Play.Until(() => false, 5); // the figure's object is built and its first frame runs (its Born reaction)
        return GameMaster.ReadField.GetFigure(res.FigureId);
    }

    static GameObject view(IReadOnlyFigureModel figure) => Object.FindObjectOfType<GameBoard>().GetFigure(figure.Id).Transform.gameObject;

    static IFigureViewModel viewModel(IReadOnlyFigureModel figure) => GameMaster.GameDebug.FigureViewModels[figure.Id];

    /// <summary>The player targets the figure and performs the action skill (FigureViewModel.Action), then the action plays out.</summary>
    static void attack(IReadOnlyFigureModel target, string actionSkillId)
    {
        var player = viewModel(GameMaster.ReadField.Player);
        player.UpdateTarget(target.Id);
        player.Action(actionSkillId);
        Play.Until(() => false, 40);
    }

    // The player's slashes take a summoned slime's health (its damage numbers show over it) and kill it; the board
    // announces the death.
    [Fact]
    public void PlayerSlashesKillASlime()
    {
        Play.Home(ai: false); // the party stands by: only the player's blows land
        var slime = summon(140001);
        var deaths = new List<int>();
        using var _ = GameMaster.FigureAll.OnDeath.Subscribe(res => deaths.Add(res.FigureId));

        attack(slime, "CombatSlash");
        Assert.Equal(18, slime.HealthGauge.Value);
        Assert.False(slime.IsDeath);
        Assert.True(Play.Until(() => GameScene.Screen().Contains("figure Slime\n  12"), 120)); // its damage number floats over it
        attack(slime, "CombatSlash");
        attack(slime, "CombatSlash");
        Assert.True(slime.IsDeath);
        Assert.Equal(0, slime.Life);
        Assert.Equal(new[] { slime.Id }, deaths);

        // A dead figure is out of the skill's scope: another slash does nothing.
        attack(slime, "CombatSlash");
        Assert.Equal(new[] { slime.Id }, deaths);
    }

    // Debuff rule: each fire slash adds to the fire stack; the burn comes only when the stack is full.
    [Fact]
    public void FireStackBurnsOnlyWhenFull()
    {
        Play.Home(ai: false); // the party stands by: only the player's blows land
        var slime = summon(140001);
        attack(slime, "CombatFireSlash");
        attack(slime, "CombatFireSlash");
        Assert.InRange(slime.GetStackGauge(SkillElement.Fire).Value, 41, 80); // two hits of 40, less the stack's slow decay
        Assert.False(slime.Status.HasStatusActive("Burning"));
        attack(slime, "CombatFireSlash");
        Assert.True(slime.Status.HasStatusActive("Burning"));
        Assert.Equal(30, slime.HealthGauge.Value); // a stack is no damage
    }

    // Avoid-death rule: the guard slime's last stand (its Born reaction) leaves it at 1 health after a lethal blow, dying
    // and invincible for 90 frames; once that wears off, the next blow kills it.
    [Fact]
    public void LastStandSparesItsBearerOnce()
    {
        Play.Home();
        var guard = summon(140002);
        Assert.True(guard.Status.HasStatusActive("CombatLastStand"));
        attack(guard, "CombatSlash");
        attack(guard, "CombatSlash");
        attack(guard, "CombatSlash"); // 36 damage against 30 health
        Assert.Equal(1, guard.HealthGauge.Value);
        Assert.True(guard.IsDying);
        Assert.False(guard.IsDeath);
        attack(guard, "CombatSlash"); // still invincible
        Assert.False(guard.IsDeath);
        Play.Until(() => false, 90);
        attack(guard, "CombatSlash");
        Assert.True(guard.IsDeath);
    }

    // A slime's AI loads the tree its thinking pattern names ("AiBehaviorTree/SlimeTree", which the host builds) and
    // hands the figure's events on to it: a blow from the player records where it came from and sends Damaged and
    // DamagedByPlayer to the tree.
    [Fact]
    public void SlimeAiTakesItsTreeAndHearsThePlayersBlow()
    {
        Play.Home(ai: false); // the party stands by: only the player's blows land
        var slime = summon(140001);
        var ai = view(slime).GetComponent<FigureAi>();
        var tree = ai.GetComponent<BehaviorTree>();
        Assert.Equal("SlimeTree", tree.ExternalBehavior.name);
        var heard = new List<string>();
        foreach (var e in new[] { "Damaged", "DamagedByPlayer" }) tree.RegisterEvent(e, () => heard.Add(e));

        ai.BlackBoard.BeHitDirection = Directions.Center;
        attack(slime, "CombatSlash");
        Assert.Equal(new[] { "Damaged", "DamagedByPlayer" }, heard);
        Assert.NotEqual(Directions.Center, ai.BlackBoard.BeHitDirection);
    }

    // A slime mother (of a map group, as figure markers place them) has her Born reaction summon a slime into her
    // party through the board; when the player strikes, the
    // player's fight alerts the figures within range (a slime 2 m away hears it, one 20 m away does not).
    [Fact]
    public void MotherSummonsASlimeAndAFightAlertsTheFiguresNearby()
    {
        Play.Home();
        var before = GameMaster.ReadField.Figures.Count();
        var mother = summon(140003, groupId: 14);
        var child = GameMaster.ReadField.Figures.Single(f => f.TemplateId == 140001);
        Assert.Equal(before + 2, GameMaster.ReadField.Figures.Count());
        Assert.Equal(mother.PartyId, child.PartyId);
        Assert.True(mother.GetFigureWithScope(ScopeType.SummonFigure, out var summoned, sortType: ScopeSortType.NearDist));
        Assert.Equal(child.Id, summoned.Id);

        var far = summon(140001, 20f);
        var heard = new List<int>();
        foreach (var f in new[] { child, far })
            view(f).GetComponent<BehaviorTree>().RegisterEvent("AlertSignal", () => heard.Add(f.Id));
        attack(mother, "CombatSlash");
        Assert.Contains(child.Id, heard);
        Assert.DoesNotContain(far.Id, heard);
    }

    // Select (StartPartyPlan) starts the party plan only while a boss is on the field and no plan runs; the left stick
    // press (PartyPlanIgnition) sets it off only once its task (two slashes during the plan) is done, then tells the party.
    // The plan view's banner shows the task's line, counting the slashes, until the plan ends.
    [Fact]
    public void PartyPlanStartsAgainstABossAndFiresWhenItsTaskIsDone()
    {
        Play.Home();
        var party = GameMaster.ReadField.Player.Party;
        var fired = new List<FinishPartyPlanResponse>();
        using var _ = GameMaster.FigureAll.OnFinishPartyPlan.Subscribe(fired.Add);
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/select");
        Play.Until(() => false, 3);
        Assert.False(party.PartyPlanInProgress); // no boss

        var king = summon(140004);
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/select");
        Play.Until(() => false, 3);
        Assert.True(party.PartyPlanInProgress);
        Assert.Equal("CombatSlimeHunt", party.PlanInfo.PlanKey);
        Assert.True(Play.Until(() => GameScene.Screen().Contains("Strike twice 0/2"), 30));

        attack(king, "CombatSlash");
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/select"); // refused while a plan runs: the strike still counts
        Play.Until(() => false, 3);
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/leftStickPress");
        Play.Until(() => false, 3);
        Assert.False(party.PartyPlanFinished); // one strike of two
        Assert.Contains("Strike twice 1/2", GameScene.Screen());
        attack(king, "CombatSlash");
        Assert.True(party.PartyPlanCompleted);
        Assert.Contains("Strike twice 2/2", GameScene.Screen());
        Assert.Equal("Completed", Object.FindObjectOfType<TaskItem>().GetComponentInChildren<UIPlayableEx>().CurrentState);
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/leftStickPress");
        Play.Until(() => false, 3);
        Assert.True(party.PartyPlanFinished);
        Assert.Equal("CombatSlimeHuntComplete", Assert.Single(fired).PartyPlanKey);
        Assert.True(Play.Until(() => !GameScene.Screen().Contains("Strike twice"), 300));
    }

    // The knight (whose card the plan view shows) falls for good during the plan: his card turns dead, and when the plan
    // ends the banner goes without waiting for the card's end animation.
    [Fact]
    public void ThePlansBannerGoesWhenThePlanEndsAfterTheKnightFell()
    {
        Play.Home(ai: false);
        summon(140004);
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/select");
        Assert.True(Play.Until(() => GameScene.Screen().Contains("Strike twice 0/2"), 30));
        var knight = GameMaster.ReadField.Player.Party.Members.Single(m => m.TemplateId == 100002);
        var deaths = new List<int>();
        using var _ = GameMaster.FigureAll.OnDeath.Subscribe(res => deaths.Add(res.FigureId));
        ((FigureModel)knight).Kill(loseLife: true);
        Assert.True(Play.Until(() => deaths.Contains(knight.Id), 60));
        Assert.True(GameMaster.Player.EndPartyPlan());
        Assert.True(Play.Until(() => !GameScene.Screen().Contains("Strike twice"), 300));
    }

    // The player's rally (a Cutin skill event) has the game master show the cut-in "AdventurerCombatRally"; the resident
    // CutinEventView builds its banner with the message, and releases it when it has played.
    [Fact]
    public void RallyShowsItsCutinBanner()
    {
        Play.Home();
        var cutins = Object.FindObjectOfType<CutinEventView>().transform;
        viewModel(GameMaster.ReadField.Player).Action("CombatRally");
        Assert.True(Play.Until(() => cutins.Find("AdventurerCombatRally") is Transform b && b.gameObject.activeSelf, 60));
        Assert.Equal("Rally!", cutins.Find("AdventurerCombatRally").GetComponent<SingleCutinMoment>().MessageText.text);
        Assert.True(Play.Until(() => !cutins.Find("AdventurerCombatRally"), 120));
    }

    // The player's grab hits a slime and starts a carry (CollaboInfo "CombatCarry"): a session with the player as
    // owner and the slime as partner, both marked; the throw ends it, clears the marks, and the slime takes the fall.
    [Fact]
    public void GrabCarriesASlimeUntilTheThrow()
    {
        Play.Home(ai: false); // the party stands by: only the player's blows land
        var player = GameMaster.ReadField.Player;
        var slime = summon(140001);
        attack(slime, "CombatGrab");
        Assert.True(GameMaster.ReadField.TryGetCollaboSession(slime.Id, out var session));
        Assert.True(session.Active);
        Assert.Equal((player.Id, slime.Id), (session.FigureInfo.OwnerId, session.FigureInfo.PartnerId));
        Assert.True(player.Status.HasStatusActive("CollaboOwner"));
        Assert.True(slime.Status.HasStatusActive("CollaboPartner"));

        viewModel(player).Action("CombatThrow");
        Play.Until(() => false, 40);
        Assert.False(session.Active);
        Assert.False(player.Status.HasStatusActive("CollaboOwner"));
        Assert.False(slime.Status.HasStatusActive("CollaboPartner"));
        Assert.Equal(20, slime.HealthGauge.Value);
    }

    static IReadOnlyFigureModel Player => GameMaster.ReadField.Player;

    /// <summary>The figure of that template the floor placed (its Tiled object).</summary>
    static IReadOnlyFigureModel Placed(int templateId) => GameMaster.ReadField.Figures.Single(f => f.TemplateId == templateId);

    static void Press(string path, int frames = 40)
    {
        InputSystem.Press(path);
        EngineLoop.RunFrames(frames);
    }

    /// <summary>The left stick held at (x, y) for the frames (3 m a second), then let go.</summary>
    static void Walk(float x, float y, int frames)
    {
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(x, y), frames);
        EngineLoop.RunFrames(frames + 10);
    }

    static int Count(int templateId) => Player.Inventory.ItemBox.Items.Where(v => v.TemplateId == templateId).Sum(v => v.Count);

    /// <summary>F9 (a debug key) takes the party down to the next floor.</summary>
    static void NextFloor()
    {
        var floor = GameMaster.Instance;
        Input.Press(KeyCode.F9);
        Assert.True(Play.Until(() => GameMaster.Instance != floor && GameMaster.Instance.GameStarted, 1200));
        EngineLoop.RunFrames(10);
    }

    // Floor 1's goblin (a Tiled figure with drop lot 7501) stands by the start; the right stick locks on to it and the
    // west button's sword slash (CombatSlash, 12 a blow) kills it in four; its drop lies where it fell (scattered round it):
    // the player walks to each, by a wall or by the chest, and south picks it up.
    [Fact]
    public void ThePlayerLocksOnToTheGoblinSlashesItToDeathAndPicksUpItsDrop()
    {
        Play.Dungeon(ai: false);
        UnityEngine.Random.InitState(4); // where the drops land is drawn at random: a draw whose drops lie one by the wall, one at the chest
        var goblin = Placed(130001);
        EngineLoop.RunFrames(10);
        Press("<Gamepad>/rightStickPress", 5);
        Assert.Equal(goblin.Id, Player.TargetFigureId.Value);
        Press("<Gamepad>/buttonWest");
        Assert.Equal(28, goblin.HealthGauge.Value);
        Press("<Gamepad>/buttonWest");
        Press("<Gamepad>/buttonWest");
        Press("<Gamepad>/buttonWest");
        Assert.True(goblin.IsDeath);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip && s.clip.name == "071_HumanDown"); // FigureConfig's death sound
        Assert.True(Play.Until(() => Object.FindObjectsOfType<DropItemGimmick>().Length == 2, 180));
        EngineLoop.RunFrames(60); // they bounce, then lie still

        pickUpEveryDrop();
    }

    /// <summary>
    /// The player walks toward each drop lying about (the stick at it, a few frames at a time) until it is what his interaction
    /// finds, and south picks it up: the lot 7501 (10 gold and a potion) is in the bag, whether a drop lies by a wall or by the chest.
    /// </summary>
    static void pickUpEveryDrop()
    {
        var (gold, potions) = (Count(6101), Count(1003));
        for (var n = 0; n < 2 && Object.FindObjectsOfType<DropItemGimmick>().FirstOrDefault() is DropItemGimmick drop; n++)
        {
            for (var i = 0; i < 100 && Player.InteractionContext.InteractionKey != "PickUpItem"; i++)
            {
                InputSystem.Press("<Gamepad>/leftStick", new Vector2(drop.transform.position.x - Player.Position.X, drop.transform.position.z - Player.Position.Z).normalized, 3);
                EngineLoop.RunFrames(3);
            }
            Assert.True(Player.InteractionContext.InteractionKey == "PickUpItem", $"the drop at {drop.transform.position}");
            Press("<Gamepad>/buttonSouth", 60);
        }
        Assert.Empty(Object.FindObjectsOfType<DropItemGimmick>());
        Assert.Equal((gold + 10, potions + 1), (Count(6101), Count(1003)));
    }

    // Floor 1's barrel (a Tiled Barrel, a breakable with lot 7501) stands a step west of the start; the player turns to
    // it and one slash of the sword's hit box breaks it: it is gone, its lot dropped, which the player picks up.
    [Fact]
    public void OneSlashBreaksTheBarrelWhichDropsItsLot()
    {
        Play.Dungeon();
        UnityEngine.Random.InitState(1); // a draw whose drops lie by the walls, one west, one north
        Assert.Single(Object.FindObjectsOfType<BreakableObject>(), b => !b.GetComponentInParent<FallTrapGimmick>());
        Walk(-1f, 0f, 3);
        Press("<Gamepad>/buttonWest");
        Assert.Empty(Object.FindObjectsOfType<BreakableObject>().Where(b => !b.GetComponentInParent<FallTrapGimmick>()));
        Assert.True(Play.Until(() => Object.FindObjectsOfType<DropItemGimmick>().Length == 2, 180));
        EngineLoop.RunFrames(60);
        pickUpEveryDrop();
    }

    // The north button plays the skill slot's Fire bolt: a bolt (RangeSkillPrefab "FireBolt") flies at the locked-on
    // goblin, which walks up to bite, and hits it once for 20, adding 40 to its fire stack.
    [Fact]
    public void TheFireBoltFromThePadHitsTheLockedOnGoblin()
    {
        Play.Dungeon();
        var goblin = Placed(130001);
        var hits = new List<int>();
        using var _ = GameMaster.FigureAll.OnDamage.Where(d => d.FigureId == goblin.Id && d.OwnerFigureId == Player.Id).Subscribe(d => hits.Add(d.Damage));
        EngineLoop.RunFrames(10);
        Press("<Gamepad>/rightStickPress", 5);
        Press("<Gamepad>/buttonNorth", 60);
        Assert.Equal(new[] { 20 }, hits);
        Assert.InRange(goblin.GetStackGauge(SkillElement.Fire).Value, 30, 40);
        Assert.Empty(Object.FindObjectsOfType<Views.ActionSkill.ActionSkill.RangeSkillModule.RangeSkillEx>());
    }

    // Floor 2 holds the slime king, a boss: the boss view shows it, and Select starts the party plan against it; the
    // player walks towards it, locks on, and two of the sword's slashes on it fulfil the plan's task.
    [Fact]
    public void TheSecondFloorsBossShowsAndItsPartyPlanRuns()
    {
        Play.Dungeon(ai: false);
        NextFloor();
        var king = Placed(140004);
        var view = Object.FindObjectsOfType<BossInfoView>().Single(); // shown
        Assert.Equal("Slime king", view.BossName.text);
        Press("<Gamepad>/select", 3);
        Assert.True(Player.Party.PartyPlanInProgress);
        Play.Walk(new Vector2(3.5f, -2.5f), new Vector2(6f, -2.5f)); // along the open north row, towards the king
        Press("<Gamepad>/rightStickPress", 5);
        Assert.Equal(king.Id, Player.TargetFigureId.Value);
        Press("<Gamepad>/buttonWest");
        Press("<Gamepad>/buttonWest");
        Assert.True(Player.Party.PartyPlanCompleted);
    }

    // Floor 2's chests hold traps: the one south of the start fires its bolt trap (a RangeSkillCreator's fire bolt) at
    // the player who opens it; the one west of the start springs its TeleportTrap, sending the player to the floor's
    // far corner (the chest's MovePoint). The AI is off: the floor's slimes would walk up and hem the player in.
    [Fact]
    public void TheSecondFloorsChestTrapsShootAndTeleport()
    {
        Play.Dungeon(ai: false);
        NextFloor();
        Play.Walk(new Vector2(4.5f, -5.6f));
        Assert.Equal("OpenTreasureBox", Player.InteractionContext.InteractionKey);
        Press("<Gamepad>/buttonSouth", 120);
        Assert.InRange(Player.HealthGauge.Value, 1, 99);

        Play.Walk(new Vector2(3.4f, -3.5f));
        Assert.Equal("OpenTreasureBox", Player.InteractionContext.InteractionKey);
        Press("<Gamepad>/buttonSouth", 240);
        Assert.True(Player.Position.X > 7f, $"the player stands at {Player.Position.X}, {Player.Position.Z}");
    }

    // Floor 1's event trigger (a step north-west of the start) gives the knight a talk; south talks to him: his
    // scenario's GetItem teaches him the shield bash, and ReplaceItemModal asks to put it in place of his attack skill.
    [Fact]
    public void TheKnightsTalkTeachesHimASkillInPlaceOfHisOwnIfTheModalAgrees()
    {
        Play.Dungeon();
        var knight = Home.Info.Figures.First(f => f.TemplateId == 100002);
        Play.Walk(new Vector2(2.7f, -2.7f), new Vector2(3.5f, -3.5f));
        Assert.Equal("TalkToFigure", Player.InteractionContext.InteractionKey);
        Press("<Gamepad>/buttonSouth", 20);
        Press("<Gamepad>/buttonSouth", 60); // his line
        Assert.True(Browser.Instance.Modals.Any(m => m is ItemDescModal)); // スキルを入手しました
        Press("<Gamepad>/buttonEast", 30);
        Assert.True(Play.Until(() => Browser.Instance.Modals.Any(m => m is ReplaceItemModal), 60));
        Assert.Contains("Shield bash", GameScene.Screen());
        Press("<Gamepad>/buttonSouth", 30); // yes
        Assert.Equal(7521, knight.Inventory.SkillSlot.AttackSkill.TemplateId);
        EngineLoop.RunFrames(200); // スキル「Shield bash」を習得しました (3 s)
        Press("<Gamepad>/buttonSouth", 30); // his last line
        Assert.True(Play.Until(() => !GameManager.Ui.ScenarioPlayer.IsPlaying, 60));
    }

    // The player's third skill slot holds the grab: the north button grabs the locked-on goblin (a carry), and
    // again throws it (10 from the fall); the fourth holds the rally, whose cut-in banner shows.
    [Fact]
    public void TheSkillSlotsGrabAndThrowTheGoblinAndRally()
    {
        Play.Dungeon(ai: false);
        var goblin = Placed(130001);
        EngineLoop.RunFrames(10);
        Press("<Gamepad>/rightStickPress", 5);
        Press("<Gamepad>/dpad/up", 5);
        Press("<Gamepad>/dpad/up", 5);
        Assert.Equal(7304, Player.Inventory.SkillSlot.CurrentSkill.TemplateId);
        Press("<Gamepad>/buttonNorth");
        Assert.True(GameMaster.ReadField.TryGetCollaboSession(goblin.Id, out var carry) && carry.Active);
        Press("<Gamepad>/buttonNorth");
        Assert.False(carry.Active);
        Assert.Equal(30, goblin.HealthGauge.Value);

        var cutins = Object.FindObjectOfType<CutinEventView>().transform;
        Press("<Gamepad>/dpad/up", 5);
        Press("<Gamepad>/buttonNorth", 1);
        Assert.True(Play.Until(() => cutins.Find("AdventurerCombatRally"), 60));
    }

    // An enemy's attack (CombatBite, which the enemies' behaviour trees play) hurts the player it targets.
    [Fact]
    public void AnEnemysBiteHurtsThePlayer()
    {
        Play.Home();
        var slime = viewModel(summon(140001));
        slime.UpdateTarget(Player.Id);
        slime.Action("CombatBite");
        Play.Until(() => false, 40);
        Assert.InRange(Player.HealthGauge.Value, 1, 99);
    }
}

