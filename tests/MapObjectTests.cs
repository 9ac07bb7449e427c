using System;
using System.Linq;
using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

// The map objects the player acts on with the interact button, on the floors that hold them: floor 3's door, floor
// 4's lever, jump ramp and view spot, floor 5's shaft, hermit and crack (host/Program.cs MapObjects, content/tmx).
[Collection("Engine")]
public class MapObjectTests
{
    static IReadOnlyFigure PlayerFigure => GameManager.GameBoard.GetFigure(GameMaster.ReadField.Player.Id);
    static Vector3 PlayerAt => PlayerFigure.Transform.position;
    static string ActionMap => Object.FindObjectOfType<PlayerInput>().currentActionMap.name;
    static string LiveCamera => Object.FindObjectOfType<Quabetro.CameraSystem.CinemachineCameraDriver>().CurrentCMCamera.name;

    /// <summary>Walks the player onto the gimmick's interaction point (x, z) and presses the interact button.</summary>
    static void ActOn(BaseGimmick gimmick)
    {
        var point = gimmick.GetComponentInChildren<InteractionEntity>().transform.position;
        Play.Walk(new Vector2(point.x, point.z));
        InputSystem.Press("<Gamepad>/buttonSouth");
    }

    /// <summary>Runs frames until the gimmick has acted and the player is back to himself (his push box on again).</summary>
    static bool Acted(BaseGimmick gimmick) => Play.Until(() => !gimmick.Unused && PlayerFigure.PushBox.enabled, 900);

    // Floor 3's door is shut: the player walking east stops the character radius before it (x 10.7); the interact button
    // opens it: its camera event plays while the door walks him through (east of it), and the camera comes back to him as he
    // walks on, away from the door. Open, its doorway is walkable: he walks back west through it.
    [Fact]
    public void TheDoorOpensAndWalksThePlayerThrough()
    {
        Play.Floor(3);
        var door = Object.FindObjectOfType<DoorGimmick>();
        Play.Walk(new Vector2(10.5f, -4.5f));
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(1f, 0f), 40);
        EngineLoop.RunFrames(40);
        Assert.True(PlayerAt.x <= 10.75f);

        InputSystem.Press("<Gamepad>/buttonSouth");
        Assert.True(Play.Until(() => LiveCamera == "OnEvent", 120));
        Assert.True(Play.Until(() => LiveCamera != "OnEvent" || !door.Unused && PlayerFigure.PushBox.enabled, 900));
        Assert.Equal("OnEvent", LiveCamera);
        Assert.True(PlayerAt.x > 12.5f);
        Play.Walk(new Vector2(13.5f, -5f));
        Assert.True(Play.Until(() => LiveCamera == "Default", 300));
        Play.Walk(new Vector2(9.5f, -4.5f));
        Assert.True(PlayerAt.x < 10f);
    }

    // Floor 4's lever drives its brazier, put out as the floor starts: pulled, the brazier lights; pushed, it goes out.
    [Fact]
    public void TheLeverSwitchesItsBrazier()
    {
        Play.Floor(4);
        var lever = Object.FindObjectOfType<Quabetro.Dungeon.LeverSwitchGimmick>();
        var light = Object.FindObjectOfType<Quabetro.Dungeon.LightGimmick>().GetComponentInChildren<Light>();
        Assert.True(Play.Until(() => light.intensity == 0f, 30));

        ActOn(lever);
        Assert.True(Play.Until(() => light.intensity > 0f));
        Play.Until(() => PlayerFigure.PushBox.enabled && GameMaster.ReadField.Player.FoundInteraction);
        InputSystem.Press("<Gamepad>/buttonSouth");
        Assert.True(Play.Until(() => light.intensity == 0f));
    }

    // Floor 4's jump ramp jumps the player to its point, 3 m ahead of it.
    [Fact]
    public void TheJumpRampCarriesThePlayerToItsPoint()
    {
        Play.Floor(4);
        var ramp = Object.FindObjectOfType<Quabetro.Dungeon.MoveGimmick>();
        var point = ramp.transform.Find("Point").position;

        ActOn(ramp);
        Assert.True(Acted(ramp));
        Assert.True(Vector3.Distance(point, PlayerAt) < 0.2f);
    }

    // Floor 4's view spot: the interact button turns the player to observing, its camera event playing; east ends it.
    [Fact]
    public void ObservingPlaysTheViewSpotsCameraEventUntilCancelled()
    {
        Play.Floor(4);
        ActOn(Object.FindObjectOfType<Quabetro.Dungeon.ObserveGimmick>());
        Assert.True(Play.Until(() => ActionMap == "ObservationCamera" && LiveCamera == "OnEvent", 120));

        InputSystem.Press("<Gamepad>/buttonEast");
        Assert.True(Play.Until(() => ActionMap == "Battle" && LiveCamera == "Default", 300));
    }

    // Floor 5's shaft: the player walks over its rim, drops down it and comes out at its point (the teleport point it names),
    // on the ground, and walks on (back to where he stood before the shaft).
    [Fact]
    public void TheShaftDropsThePlayerToWhereItLeads()
    {
        Play.Floor(5);
        var shaft = Object.FindObjectOfType<SpatialMoveGimmick>();
        var (stand, to) = (shaft.StandPosition.position, shaft.Target.position);
        Play.Walk(new Vector2(stand.x, stand.z));
        InputSystem.Press("<Gamepad>/buttonSouth");
        var lowest = 0f;
        Assert.True(Play.Until(() => (lowest = Mathf.Min(lowest, PlayerAt.y)) < 0f && !shaft.Unused && PlayerFigure.PushBox.enabled, 900));
        Assert.True(lowest < -2f);
        Assert.True(new Vector2(to.x - PlayerAt.x, to.z - PlayerAt.z).magnitude < 0.2f);
        Assert.InRange(PlayerAt.y, to.y - 0.01f, to.y + 0.01f);
        Play.Walk(new Vector2(stand.x, stand.z));
        Assert.True(new Vector2(stand.x - PlayerAt.x, stand.z - PlayerAt.z).magnitude < 0.2f);
        Assert.InRange(PlayerAt.y, stand.y - 0.01f, stand.y + 0.01f);
    }

    // Floor 5's hermit talks once the player has come up to him (the event trigger before him gives him his talk): a press at
    // him from the east, before that, plays nothing and leaves him to talk once the player has stepped before him.
    [Fact]
    public void TheHermitTalks()
    {
        Play.Floor(5);
        using (var log = new ConsoleLog())
        {
            var before = Object.FindObjectsOfType<Quabetro.Dungeon.EventTrigger>().Single(t => t.EventName == "ReachedPlace,Hermit").GetComponent<Collider>().bounds.center;
            var him = Object.FindObjectOfType<TalkGimmick>().GetComponentInChildren<InteractionEntity>().transform.position;
            Play.Walk(new Vector2(PlayerAt.x, him.z), new Vector2(him.x + 1.5f, him.z));
            InputSystem.Press("<Gamepad>/buttonSouth");
            EngineLoop.RunFrames(30);
            Assert.Equal("Battle", ActionMap);
            Play.Walk(new Vector2(before.x, before.z));
            InputSystem.Press("<Gamepad>/buttonSouth");
            Assert.True(Play.Until(() => ActionMap == "Talk"));
            Assert.Contains("Hermit: The stairs lie east of here.", log.ToString());
        }
        InputSystem.Press("<Gamepad>/buttonSouth");
        Assert.True(Play.Until(() => ActionMap == "Battle"));
    }

    // Floor 5's crack does what its rows say: a scrape, then the player is through it, 3 m on.
    [Fact]
    public void TheCrackDoesWhatItsRowsSay()
    {
        Play.Floor(5);
        var crack = Object.FindObjectOfType<CustomGimmick>();
        var through = crack.transform.Find("Through").position;
        ActOn(crack);
        Assert.True(Play.Until(() => new Vector2(through.x - PlayerAt.x, through.z - PlayerAt.z).magnitude < 0.2f));
        Assert.True(Play.Until(() => PlayerFigure.PushBox.enabled));
    }

    // Floor 5's crack, hung a metre over the floor, acted on by the player in the air: its warp puts him down on the ground
    // under it (its first rows' ground ray) instead of through it.
    [Fact]
    public void TheCrackPutsAnAirbornePlayerOnTheGroundUnderIt()
    {
        Play.Floor(5);
        var crack = Object.FindObjectOfType<CustomGimmick>();
        crack.transform.position += Vector3.up;
        PlayerFigure.Transform.position += Vector3.up * 3f;
        Assert.True(Play.Until(() => !PlayerFigure.Data.OnGround, 10));
        Cysharp.Threading.Tasks.UniTaskExtensions.Forget(crack.ActGimmick(PlayerFigure));
        var under = crack.transform.position;
        Assert.True(Play.Until(() => new Vector2(under.x - PlayerAt.x, under.z - PlayerAt.z).magnitude < 0.2f, 60));
    }
}
