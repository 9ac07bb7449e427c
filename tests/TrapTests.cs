using System.Collections.Generic;
using System.Linq;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// Traps that rest on the trigger messages of the physics stand-in, reached from the program's start.
[Collection("Engine")]
public class TrapTests
{
    // D3: floor 1 of the dungeon carries a range alarm (Tiled AlarmToRange, 5 m east and 1 m south of the start); the player
    // walks into it with the stick (past the wall east of the start): it shuts itself and signals the non-player figures
    // within its alarm range (a goblin beside it).
    [Fact]
    public void WalkingIntoTheFloorsAlarmSignalsTheFiguresInItsRange()
    {
        Play.Dungeon();
        var trap = Object.FindObjectsOfType<AlarmTrap>().Single();
        var command = new Command.CreateFigureCommand { FigureTemplateId = 130001, RegionType = Game.FigureRegionType.MonsterRegion };
        command.Position.Set(new Game.QuabetroVector3(trap.transform.position.x, 0f, trap.transform.position.z - 2.5f));
        var goblin = GameMaster.GameBoard.CreateFigure(command).FigureId;
        var signals = new List<Command.BehaviorSignalResponse>();
        GameMaster.FigureAll.OnBehaviorSignal.Subscribe(signals.Add);
        EngineLoop.RunFrames(10);
        Assert.Empty(signals);

        InputSystem.Press("<Gamepad>/leftStick", new Vector2(1f, -0.3f), 80);
        EngineLoop.RunFrames(90);
        Assert.False(trap.gameObject.activeSelf);
        Assert.Contains(goblin, signals.Single().FigureIds);
        Assert.Equal("Alarm", signals.Single().SignalKey);
        Assert.DoesNotContain(GameMaster.ReadField.Player.Id, signals.Single().FigureIds);
    }

    // E3: floor 1 carries collapsing ground (Tiled CollapseGround over a pit, 1 m north of the start), a fall trap; the player walks
    // into its area with the stick: the trap goes off by itself, breaks the ground it links and is used up; the player falls.
    [Fact]
    public void WalkingOntoTheCollapsingGroundBreaksIt()
    {
        Play.Dungeon();
        var trap = Object.FindObjectsOfType<FallTrapGimmick>().Single();
        var ground = trap.BreakableObject;
        EngineLoop.RunFrames(10);
        Assert.True(ground && trap.Unused && GameMaster.ReadField.Player.Position.ToUnity().y == 0f);

        InputSystem.Press("<Gamepad>/leftStick", new Vector2(0f, 1f), 80);
        EngineLoop.RunFrames(90);
        Assert.False(ground);
        Assert.False(trap.Unused);
        Assert.True(GameMaster.ReadField.Player.Position.ToUnity().y < -1f);
    }

    // D3: floor 5's party alarm (Tiled AlarmToParty, PartyId 1, in the start room) calls its party (Tiled GroupId 1: the slime
    // watching the stair room); the player walks into it with the stick: it shuts itself and signals "Alarm" to that party.
    [Fact]
    public void WalkingIntoThePartyAlarmSignalsItsParty()
    {
        Play.Floor(5);
        var trap = Object.FindObjectsOfType<PartyAlarmTrap>().Single();
        var party = GameMaster.ReadField.GetPartyByGroupId(trap.GropuId).Members.Select(m => m.Id).ToList();
        var signals = new List<Command.BehaviorSignalResponse>();
        GameMaster.FigureAll.OnBehaviorSignal.Subscribe(signals.Add);

        Play.Walk(new Vector2(trap.transform.position.x, trap.transform.position.z));
        Assert.False(trap.gameObject.activeSelf);
        Assert.Equal(140001, GameMaster.ReadField.GetFigure(party.Single()).TemplateId);
        Assert.Equal(party, signals.Single().FigureIds);
        Assert.Equal("Alarm", signals.Single().SignalKey);
    }

    // D3: floor 5's simple alarm (Tiled PrefabAnchor "Map/Prefab/SimpleAlarm", south of the start) signals "Alarm" to the figures
    // it lists (the stair room's slime); the player walks into it (south, then west, clear of the party alarm).
    [Fact]
    public void WalkingIntoTheSimpleAlarmSignalsTheFiguresItLists()
    {
        Play.Floor(5);
        var trap = Object.FindObjectsOfType<SimpleAlarmTrap>().Single(t => t.GetType() == typeof(SimpleAlarmTrap));
        var signals = new List<Command.BehaviorSignalResponse>();
        GameMaster.FigureAll.OnBehaviorSignal.Subscribe(signals.Add);

        var (at, to) = (GameMaster.ReadField.Player.Position, trap.transform.position);
        Play.Walk(new Vector2(at.X, to.z), new Vector2(to.x, to.z));
        Assert.False(trap.gameObject.activeSelf);
        Assert.Equal(140001, GameMaster.ReadField.GetFigure(signals.Single().FigureIds.Single()).TemplateId);
        Assert.Equal(trap.AlarmTargets, signals.Single().FigureIds);
        Assert.Equal("Alarm", signals.Single().SignalKey);
    }
}
