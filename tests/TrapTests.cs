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
    // Floor 1 of the dungeon carries a range alarm (Tiled AlarmToRange, 5 m east and 1 m south of the start); the player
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

    // Floor 1 carries collapsing ground (Tiled CollapseGround over a pit, 1 m north of the start), a fall trap; the player walks
    // into its area with the stick: the trap goes off by itself, breaks the ground it links and is used up; the player falls
    // into the pit's death zone, which pulls him back (before the long fall's own check) to the spot of ground he stood on
    // that is clear of the zone (the navmesh still holds the broken ground, which is in it): the start, where he stays. The
    // ward's spread before it leaves the ground whole.
    [Fact]
    public void WalkingOntoTheCollapsingGroundBreaksIt()
    {
        Play.Dungeon();
        var trap = Object.FindObjectsOfType<FallTrapGimmick>().Single();
        var ground = trap.BreakableObject;
        EngineLoop.RunFrames(10);
        var player = GameMaster.ReadField.Player;
        var start = player.Position.ToUnity();
        Assert.True(ground && trap.Unused && start.y == 0f);
        // The ward (the second skill slot) spreads over the ground, whose hurt box it finds: the ground is whole, nothing thrown.
        using (var log = new ConsoleLog())
        {
            InputSystem.Press("<Gamepad>/dpad/up");
            EngineLoop.RunFrames(5);
            InputSystem.Press("<Gamepad>/buttonNorth");
            EngineLoop.RunFrames(40);
            Assert.DoesNotContain("[Exception]", log.ToString());
        }
        Assert.True(ground && trap.Unused && player.Status.HasStatusActive("Control_Warded"));

        InputSystem.Press("<Gamepad>/leftStick", new Vector2(0f, 1f), 20);
        EngineLoop.RunFrames(60);
        Assert.False(ground);
        Assert.False(trap.Unused);
        Assert.True(player.Position.ToUnity().y < -1f);
        Assert.True(Play.Until(() => player.OnGround, 90));
        EngineLoop.RunFrames(60);
        Assert.True(player.OnGround && !player.IsDeath);
        Assert.Equal(start, player.Position.ToUnity());
    }
    // Floor 3's turret and the dragon's traps. The turret (a repeating RangeSkillCreator, south-east of the start area)
    // fires its bolts on its own along the area's south row, and hits the player who stands in it. Through the door, walking
    // onto the falling rocks' cell brings a rock down on him; then F1 keeps the party alive (the dragon's bites would kill
    // him). In the stair area the red dragon that comes for the player (who goes through the door) steps onto its pitfall's
    // strip, is set on the pit and falls as its ground breaks, into the pit's death zone, which pulls him back to the ground
    // beside the pit; the strip has gone, so he does not fall again. The player brushing the portcullis's event trigger as the
    // door walks him out lowers the portcullis: while it is still up he walks under it, once it is down it stops him the
    // character radius (0.3 m) before it, from the west and along its south edge (and, walked off, he stays where he went).
    // The dragon chases its target as the player walks up and down the area, turning as it arrives, and bites on once he stands.
    [Fact]
    public void FloorThreesTurretFiresAndTheDragonsTrapsAct()
    {
        Play.Floor(3);
        var player = GameMaster.ReadField.Player;
        static int bolts() => Object.FindObjectsOfType<Views.ActionSkill.ActionSkill.RangeSkillModule.RangeSkillEx>().Length;
        Assert.True(Play.Until(() => bolts() > 0, 200));
        Play.Walk(new Vector2(3.5f, -9.5f));
        Assert.True(Play.Until(() => player.HealthGauge.Value == 80, 200));

        var dragon = GameMaster.ReadField.Figures.Single(f => f.TemplateId == 100038);
        var pit = Object.FindObjectOfType<DragonPitfallTrap>().GetComponentInChildren<BreakableObject>();
        var shutter = ((GameObject)typeof(DragonPortcullis).GetField("shutterObj_", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .GetValue(Object.FindObjectOfType<DragonPortcullis>())).transform;
        Assert.Equal(3f, shutter.localPosition.y);
        // He falls while the player walks up: his lowest point tells.
        var lowest = 0f;
        using (EngineLoop.Subscribe(EnginePhase.Update, () => lowest = Mathf.Min(lowest, dragon.Position.ToUnity().y)))
        {
            Play.Walk(new Vector2(3.5f, -4.5f), new Vector2(10.5f, -4.5f));
            InputSystem.Press("<Gamepad>/leftStick", new Vector2(1f, 0f), 40);
            EngineLoop.RunFrames(40);
            InputSystem.Press("<Gamepad>/buttonSouth");
            Assert.True(Play.Until(() => player.Position.X > 13f && GameManager.GameBoard.GetFigure(player.Id).PushBox.enabled, 300));
            // The rock's blow (25, the dragon's are not counted).
            var blows = new List<int>();
            using (GameMaster.FigureAll.OnDamage.Where(d => d.FigureId == player.Id && d.OwnerFigureId != dragon.Id).Subscribe(d => blows.Add(d.Damage)))
            {
                Play.Walk(new Vector2(12.5f, -7.5f));
                Assert.True(Play.Until(() => blows.Contains(25), 60));
            }
            Input.Press(KeyCode.F1);
            Play.Walk(new Vector2(14.5f, -6.5f), new Vector2(14.5f, -8.5f));
            Assert.True(player.Position.X > 14.3f && player.Position.Z < -8.3f);
            Assert.True(Play.Until(() => lowest < -1f, 300));
            Assert.False(pit);
            Assert.True(Play.Until(() => dragon.OnGround && dragon.Position.ToUnity().y == 0f, 300));
            Assert.InRange(Vector3.Distance(dragon.Position.ToUnity(), Object.FindObjectOfType<DragonPitfallTrap>().transform.position), 0.5f, 2f);
            lowest = 0f;
            EngineLoop.RunFrames(180);
            Assert.Equal(0f, lowest);
        }
        Assert.True(Play.Until(() => shutter.localPosition.y == 0f, 300));
        foreach (var z in new[] { -8.5f, -9f }) // from the west, then along its south edge
        {
            Play.Walk(new Vector2(13f, z));
            InputSystem.Press("<Gamepad>/leftStick", new Vector2(1f, 0f), 90);
            EngineLoop.RunFrames(90);
            Assert.InRange(player.Position.X, 13.6f, 13.75f);
        }
        Play.Walk(new Vector2(14f, -9.5f));
        EngineLoop.RunFrames(120);
        Assert.True(Vector2.Distance(new Vector2(14f, -9.5f), new Vector2(player.Position.X, player.Position.Z)) < 0.3f);
        Play.Walk(new Vector2(12f, -3f), new Vector2(13f, -8.5f), new Vector2(12f, -3f), new Vector2(13f, -8.5f));
        var bites = 0;
        using (((FigureViewModel)GameMaster.GameDebug.FigureViewModels[dragon.Id]).OnActionSkill.Subscribe(_ => bites++))
            Assert.True(Play.Until(() => bites >= 2, 300));
    }

    // Floor 5's party alarm (Tiled AlarmToParty, PartyId 1, in the start room) calls its party (Tiled GroupId 1: the slime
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

    // Floor 5's simple alarm (Tiled PrefabAnchor "Map/Prefab/SimpleAlarm", south of the start) signals "Alarm" to the figures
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
