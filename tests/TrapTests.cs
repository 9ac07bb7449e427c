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
    // into its area with the stick: the trap goes off by itself, breaks the ground it links and is used up; the player falls
    // into the pit's death zone, which pulls him back (within 2 s, before the long fall's own check) onto the ground that
    // stands now, at the pit's edge, where he stays.
    [Fact]
    public void WalkingOntoTheCollapsingGroundBreaksIt()
    {
        Play.Dungeon();
        var trap = Object.FindObjectsOfType<FallTrapGimmick>().Single();
        var ground = trap.BreakableObject;
        EngineLoop.RunFrames(10);
        var player = GameMaster.ReadField.Player;
        Assert.True(ground && trap.Unused && player.Position.ToUnity().y == 0f);

        InputSystem.Press("<Gamepad>/leftStick", new Vector2(0f, 1f), 20);
        EngineLoop.RunFrames(60);
        Assert.False(ground);
        Assert.False(trap.Unused);
        Assert.True(player.Position.ToUnity().y < -1f);
        Assert.True(Play.Until(() => player.OnGround, 90));
        EngineLoop.RunFrames(60);
        Assert.True(player.OnGround && !player.IsDeath);
        Assert.Equal(0f, player.Position.ToUnity().y);
        Assert.InRange(Vector3.Distance(player.Position.ToUnity(), trap.transform.position), 0.2f, 1.5f);
    }
}
