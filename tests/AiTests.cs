using System.Collections.Generic;
using System.Linq;
using Game;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The engines that run from the data the host builds: the figures' behaviour trees and a short event's timeline, on floors 1
// and 2 of the dungeon, driven with the pad.
[Collection("Engine")]
public class AiTests
{
    static IReadOnlyFigureModel Player => GameMaster.ReadField.Player;

    /// <summary>A slime made on the floor through the board, as a summon makes it (SummonAction).</summary>
    static IReadOnlyFigureModel Slime(float x, float z)
    {
        var cmd = new Command.CreateFigureCommand { FigureTemplateId = 140001, RegionType = FigureRegionType.MonsterRegion };
        cmd.Position.Set(new QuabetroVector3(x, 0f, z));
        return GameMaster.ReadField.GetFigure(GameMaster.GameBoard.CreateFigure(cmd).FigureId);
    }

    /// <summary>The AI of a slime made 2 m beside the player on the home map, with the figures' AI off, for one of its tree's tasks.</summary>
    static FigureAi StandingSlimeAi()
    {
        Play.Home(ai: false);
        var slime = Slime(Player.Position.X + 2f, Player.Position.Z);
        EngineLoop.RunFrames(5);
        return Object.FindObjectOfType<GameBoard>().GetFigure(slime.Id).Transform.GetComponent<FigureAi>();
    }

    static float Distance(IReadOnlyFigureModel a, IReadOnlyFigureModel b) => Vector3.Distance(a.Position.ToUnity(), b.Position.ToUnity());

    static void Walk(float x, float y, int frames)
    {
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(x, y), frames);
        EngineLoop.RunFrames(frames);
    }

    // A slime 2.8 m from the player sees him, walks up to him and bites (SlimeTree; the fight alerts the goblin by the
    // start, which comes too); the ward (d-pad up, north) halves the biter's attack in the bites that follow; the right
    // stick locks on to the nearest foe and the party strike the player's target until it dies, the player striking none
    // (AllyTree); the lock passes to the other foe and the button lets go; the player walks off south through the gap with
    // the stick and the party follow.
    [Fact]
    public void ASlimeBitesThePlayerAndThePartyKillHisTargetAndFollowHim()
    {
        Play.Dungeon();
        var slime = Slime(Player.Position.X + 2f, Player.Position.Z - 2f);
        var bites = new List<(int Owner, int Damage)>();
        using var _ = GameMaster.FigureAll.OnDamage.Where(d => d.FigureId == Player.Id).Subscribe(d => bites.Add((d.OwnerFigureId, d.Damage)));
        Assert.True(Play.Until(() => bites.Any(b => b.Owner == slime.Id), 300));
        Assert.True(Distance(slime, Player) < 1.5f);
        var unwarded = bites[0].Damage;
        InputSystem.Press("<Gamepad>/dpad/up");
        EngineLoop.RunFrames(2);
        InputSystem.Press("<Gamepad>/buttonNorth");
        Assert.True(Play.Until(() => Player.Status.HasStatusActive("Control_Warded"), 60));
        var n = bites.Count;
        Assert.True(Play.Until(() => bites.Count > n, 300));
        Assert.True(bites[n].Damage < unwarded);

        InputSystem.Press("<Gamepad>/rightStickPress", 5);
        EngineLoop.RunFrames(5);
        Assert.True(Player.IsTargeting);
        var target = GameMaster.ReadField.GetFigure(Player.TargetFigureId.Value);
        Assert.True(Play.Until(() => target.IsDeath, 600));

        Assert.True(Player.IsTargeting);
        InputSystem.Press("<Gamepad>/rightStickPress", 5);
        EngineLoop.RunFrames(5);
        Assert.False(Player.IsTargeting);
        Walk(0.7f, -0.7f, 30);
        Walk(0f, -1f, 40);
        var party = Player.PartyMembers.ToArray();
        Assert.All(party, m => Assert.True(Distance(m, Player) > 2f));
        Assert.True(Play.Until(() => party.All(m => Distance(m, Player) < 1.5f), 300));
    }

    // Floor 1's range alarm signals the figures within 5 m when the player walks into it: the signal's key ("Alarm")
    // reaches a slime's tree as its tactics command, which sends it to where the alarm rang (from the far side of the
    // stairs, whose cells hold no ground: it walks round them).
    [Fact]
    public void TheFloorsAlarmSendsASlimeInRangeToIt()
    {
        Play.Dungeon();
        var alarm = Object.FindObjectsOfType<AlarmTrap>().Single().transform.position;
        var slime = Slime(alarm.x + 2f, alarm.z - 2.5f);
        EngineLoop.RunFrames(30);
        var ai = Object.FindObjectOfType<GameBoard>().GetFigure(slime.Id).Transform.GetComponent<FigureAi>();
        Assert.Equal("", ai.BlackBoard.Tactics.Current);

        Walk(0.7f, -0.7f, 30);
        Walk(1f, 0f, 60);
        Assert.Equal("alarm", ai.BlackBoard.Tactics.Current);
        Assert.True(Play.Until(() => Vector3.Distance(slime.Position.ToUnity(), alarm) < 0.5f, 400));
    }

    // A slime's patrol step to a random other point of its route, on a route of one point, keeps that point and succeeds.
    [Fact]
    public void ARandomPatrolStepOnAOnePointRouteKeepsItsPoint()
    {
        var ai = StandingSlimeAi();
        ai.BlackBoard.PatrolPoints = new GameObject("route").AddComponent<PatrolWay>();
        ai.BlackBoard.PatrolPoints.SetPoint(ai.transform);
        var step = new UpdateFixedPathIndex { Mode = UpdateFixedPathIndex.UpdateMode.Random, Owner = ai.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>(), GameObject = ai.gameObject };
        step.OnAwake();
        Assert.Equal(BehaviorDesigner.Runtime.Tasks.TaskStatus.Success, step.OnUpdate());
        Assert.Equal(0, ai.BlackBoard.FixedPathIndex);
    }

    // A slime's turn to its front left ends facing between ahead and its left, not its right.
    [Fact]
    public void ATurnToTheFrontLeftFacesLeftOfAhead()
    {
        var ai = StandingSlimeAi();
        var (ahead, left) = (ai.transform.forward, -ai.transform.right);
        var turn = new Quabetro.BehaviorDesigner.RotateToTarget { Direction = Quabetro.BehaviorDesigner.RotateToTarget.Directions.FrontLeft, MaxAngle = 1f, RotateDegree = 90f, Owner = ai.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>(), GameObject = ai.gameObject, Transform = ai.transform };
        turn.OnAwake();
        turn.OnStart();
        turn.OnUpdate();
        Assert.Equal(45f, Vector3.Angle(ahead, ai.transform.forward), 1);
        Assert.Equal(45f, Vector3.Angle(left, ai.transform.forward), 1);
    }

    // The mage's attack skill is the finisher: with the shoulder held, the stick to the right (the second member's attack)
    // and south play it for the player on his locked-on target (a slime beside him, or a nearer foe); its hit (5) starts the
    // short event "CombatFinisher" with the target as partner, whose timeline's signals hit it with the finishing blow (20)
    // and end the event for all in it; the mage takes its cooldown only.
    [Fact]
    public void TheMagesFinisherFromThePadPlaysItsShortEventToTheEnd()
    {
        Play.Dungeon();
        Slime(Player.Position.X + 1.5f, Player.Position.Z);
        EngineLoop.RunFrames(10);
        InputSystem.Press("<Gamepad>/rightStickPress", 5);
        EngineLoop.RunFrames(5);
        var partner = GameMaster.ReadField.GetFigure(Player.TargetFigureId.Value);
        var health = partner.HealthGauge.Value;
        var mage = Player.PartyMembers.Single(m => m.TemplateId == 100012);
        var mageHealth = mage.HealthGauge.Value;
        var ends = new List<int>();
        using var _ = GameMaster.FigureAll.OnShortEventEnd.Subscribe(c => ends.Add(c.FigureId));

        InputSystem.Press("<Gamepad>/leftShoulder", 40);
        InputSystem.Press("<Gamepad>/rightStick", new Vector2(1f, 0f), 10);
        EngineLoop.RunFrames(3);
        InputSystem.Press("<Gamepad>/buttonSouth");
        Assert.True(Play.Until(() => Player.IsInPerformance && partner.IsInPerformance, 60));
        Assert.True(Play.Until(() => !Player.IsInPerformance && !partner.IsInPerformance, 120));
        Assert.Contains(Player.Id, ends);
        Assert.Contains(partner.Id, ends);
        Assert.True(partner.HealthGauge.Value <= health - 25);
        Assert.Equal(mageHealth, mage.HealthGauge.Value); // she takes the finisher's cooldown only
    }
    // On floor 2 the party carry out the party plan against the slime king (F1 keeps the party alive among the slimes):
    // Select sets the plan, whose key the knight's tree takes; the player walks up to the king, locks on and slashes until
    // the plan's task is done; the left stick's press fires it: the party's trees take its key and strike the king with the
    // plan's blow, which ends the plan (its banner goes and the key is cleared), and Select starts a new one.
    [Fact]
    public void ThePartyCarryOutThePlanOnTheSecondFloorAndSelectStartsANewOne()
    {
        Play.Floor(2);
        Input.Press(KeyCode.F1);
        EngineLoop.RunFrames(1);
        var party = Player.Party;
        var king = GameMaster.ReadField.Figures.Single(f => f.TemplateId == 140004);
        var knight = Object.FindObjectOfType<GameBoard>().GetFigure(Player.PartyMembers.Single(m => m.TemplateId == 100002).Id).Transform.GetComponent<FigureAi>();
        InputSystem.Press("<Gamepad>/select");
        EngineLoop.RunFrames(3);
        Assert.True(party.PartyPlanInProgress);
        Assert.Equal("combatslimehunt", knight.BlackBoard.Tactics.Current);
        Assert.Contains("Slime hunt", GameScene.Screen());

        Play.Walk(new Vector2(3.5f, -2.5f), new Vector2(5.5f, -2.5f));
        InputSystem.Press("<Gamepad>/rightStickPress", 5);
        EngineLoop.RunFrames(5);
        for (var i = 0; i < 5 && !party.PartyPlanCompleted; i++)
        {
            InputSystem.Press("<Gamepad>/buttonWest");
            EngineLoop.RunFrames(40);
        }
        var blows = new List<(int, int)>();
        using var _ = GameMaster.FigureAll.OnDamage.Where(d => d.FigureId == king.Id).Subscribe(d => blows.Add((d.OwnerFigureId, d.Damage)));
        InputSystem.Press("<Gamepad>/leftStickPress");
        EngineLoop.RunFrames(3);
        Assert.True(party.PartyPlanFinished);
        Assert.True(Play.Until(() => !party.PartyPlanInProgress, 300));
        Assert.Contains(blows, b => b.Item2 == 10 && Player.PartyMembers.Any(m => m.Id == b.Item1)); // the plan's blow
        Assert.Equal("", knight.BlackBoard.Tactics.Current);
        Assert.True(Play.Until(() => !GameScene.Screen().Contains("Slime hunt"), 300));

        InputSystem.Press("<Gamepad>/select");
        EngineLoop.RunFrames(3);
        Assert.True(party.PartyPlanInProgress);
        Assert.False(party.PartyPlanFinished);
    }
}
