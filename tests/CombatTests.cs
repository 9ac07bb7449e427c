using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Command;
using Game;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using Xunit;

// The combat jobs (jobs.md D, E), each driven from the home map the way the program reaches it.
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

    // E1: the player's slashes take a summoned slime's health (its damage numbers show over it) and kill it; the board
    // announces the death.
    [Fact]
    public void PlayerSlashesKillASlime()
    {
        Play.Home();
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
        Play.Home();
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

    // D1: a slime's AI loads the tree its thinking pattern names ("AiBehaviorTree/SlimeTree"; no tree asset is shipped, so
    // the loader's blank one) and hands the figure's events on to it: a blow from the player records where it came from and
    // sends Damaged and DamagedByPlayer to the tree.
    [Fact]
    public void SlimeAiTakesItsTreeAndHearsThePlayersBlow()
    {
        Play.Home();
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

    // D3: a slime mother (of a map group, as figure markers place them) has her Born reaction summon a slime into her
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
        Assert.Equal(new[] { child.Id }, heard);
    }

    // D2: Select (StartPartyPlan) starts the party plan only while a boss is on the field and no plan runs; the left stick
    // press (PartyPlanIgnition) sets it off only once its task (two slashes during the plan) is done, then tells the party.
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

        attack(king, "CombatSlash");
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/select"); // refused while a plan runs: the strike still counts
        Play.Until(() => false, 3);
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/leftStickPress");
        Play.Until(() => false, 3);
        Assert.False(party.PartyPlanFinished); // one strike of two
        attack(king, "CombatSlash");
        Assert.True(party.PartyPlanCompleted);
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/leftStickPress");
        Play.Until(() => false, 3);
        Assert.True(party.PartyPlanFinished);
        Assert.Equal("CombatSlimeHuntComplete", Assert.Single(fired).PartyPlanKey);
    }

    // E5: the player's rally (a Cutin skill event) has the game master show the cut-in "AdventurerCombatRally"; the resident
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

    // E4: the player's grab hits a slime and starts a carry (CollaboInfo "CombatCarry"): a session with the player as
    // owner and the slime as partner, both marked; the throw ends it, clears the marks, and the slime takes the fall.
    [Fact]
    public void GrabCarriesASlimeUntilTheThrow()
    {
        Play.Home();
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
}
