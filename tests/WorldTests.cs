using Cysharp.Threading.Tasks;
using System.Linq;
using Quabetro.Dungeon.Map;
using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

// The world's floor features, each reached as the program reaches it: a new game on the home map
// (Play.Home), then the dungeon map 10001 through the tavern's exit (Play.GoDown).
[Collection("Engine")]
public class WorldTests
{
    /// <summary>Home, then the first floor of the dungeon until the game starts on it.</summary>
    static void Dungeon()
    {
        Play.Home();
        EngineLoop.RunFrames(90); // the home's floor entry (BGM, floor name) plays out first
        Assert.True(Play.GoDown());
        EngineLoop.RunFrames(2);
    }

    static Vector3 PlayerPosition => GameMaster.ReadField.Player.Position.ToUnity();

    // The player's birth summons the party behind it, on the home map too, and the party HUD shows one icon each.
    [Fact]
    public void ThePartyIsSummonedWithThePlayer()
    {
        Play.Home();
        var player = GameMaster.ReadField.Player;
        var members = player.PartyMembers.ToList();
        Assert.Equal(new[] { 100002, 100012, 100013 }, members.Select(m => m.TemplateId));
        foreach (var m in members)
        {
            Assert.True(GameManager.GameBoard.TryGetFigure(m.Id, out var view));
            Assert.True(Vector3.Distance(player.StartPosition.ToUnity(), view.Transform.position) <= 3 * 0.8f + 0.01f);
        }
        var icons = Object.FindObjectOfType<PartyStatusView>().GetComponentsInChildren<FigureFaceIcon>().Where(i => i.gameObject.activeSelf);
        Assert.Equal(new[] { player.Id }.Concat(members.Select(m => m.Id)), icons.Select(i => i.FigureId));
    }

    // Battling alone, the player enters the floor without the party.
    [Fact]
    public void BattlingAloneSummonsNoParty()
    {
        Player.IsBattleAlone = true;
        try
        {
            Play.Home();
            Assert.Empty(GameMaster.ReadField.Player.PartyMembers);
            Assert.Single(Object.FindObjectsOfType<Figure>());
        }
        finally { Player.IsBattleAlone = false; }
    }

    // On the dungeon: the player spawns from the floor's start marker (TMX cell (2, 2)), the party with it.
    [Fact]
    public void TheDungeonFloorSpawnsThePlayerAtItsStartMarker()
    {
        Dungeon();
        Assert.Equal(new Vector3(3.5f, 0f, -3.5f), PlayerPosition);
        Assert.True(GameManager.GameBoard.TryGetFigure(GameMaster.ReadField.Player.Id, out var view));
        Assert.Equal(PlayerPosition, view.Transform.position);
        Assert.Equal(3, GameMaster.ReadField.Player.PartyMembers.Count());
    }

    // The floor draws the common story in progress (w01, lott 7201) and stages its situation file on the floor's
    // situation spot (cells (6..9, 1..2) of dungeon_b1): the wanderer stands on it; an ended story is not staged.
    [Fact]
    public void TheFloorStagesTheStoryInProgressOnItsSituationSpot()
    {
        static Figure[] wanderers() => Object.FindObjectsOfType<Figure>().Where(f => ((IReadOnlyFigure)f).Data.TemplateId == 120001).ToArray();
        Dungeon();
        Assert.Equal(new Vector3(8.5f, 0f, -2.5f), Assert.Single(wanderers()).transform.position);

        Play.Home();
        Home.Narrative.Story.EndStory("w01");
        Assert.True(Play.GoDown());
        Assert.Empty(wanderers());
    }

    // Map.Init scans the scene's A* graphs for the floor (tile size for a plain map, bounds one unit taller).
    [Fact]
    public void EnteringAFloorScansItsNavmeshGraphs()
    {
        Dungeon();
        var graphs = AstarPath.active.data.graphs.Cast<Pathfinding.RecastGraph>().ToList();
        Assert.Equal(new[] { "PlayerNavmesh", "NpcNavmesh" }, graphs.Select(g => g.name));
        Assert.All(graphs, g => Assert.Equal((96, 41f), (g.editorTileSize, g.forcedBoundsSize.y)));
    }

    // The floor gets its stage's global volume, and the camera's volume trigger follows the player.
    [Fact]
    public void TheFloorTakesItsVolumeAndTheVolumeTriggerFollowsThePlayer()
    {
        Dungeon();
        Assert.Equal("3DCastleDungeon", Object.FindObjectOfType<Volume>().profile.name);
        var trigger = Object.FindObjectOfType<VolumeTriggerManager>().VolumeTrigger;
        Assert.Same(trigger, Camera.main.GetUniversalAdditionalCameraData().volumeTrigger);
        Assert.Equal(PlayerPosition, trigger.position);
    }

    // The third floor's dressing: its stage's global light (Torchlight), its floor layers (a FloorLayerSetterWithBoxCollider
    // whose floor chunk's trigger puts the player on floor 0 again), an upper level (the gallery, one storey up: floor 1) and a
    // local volume ("Shade") under it: the player who walks under the gallery sees its floor fade and stands in the volume,
    // both back once he is out; a restricted area in the stair area, whose local light turns the global light to Moonlight's
    // colour once the player is in it: 1 m south and east to the door, whose interact button opens it and walks him
    // through. The restricted area (a 4 m square, closed to the navmesh)
    // keeps out the player, who walks south into it, and a goblin that comes for his party from beyond it (F1 keeps the party
    // standing against the dragon, whose bites would stop him).
    [Fact]
    public void TheThirdFloorTakesItsLightsFloorLayersAndRestrictedArea()
    {
        Play.Floor(3);
        EngineLoop.RunFrames(30);
        var lights = Object.FindObjectOfType<Quabetro.ShaderBase.Graphics.GlobalLightSetter>();
        var light = lights.GetComponentInChildren<Light>();
        Assert.Equal(("Torchlight", new Color(1f, 0.7f, 0.4f)), (lights.CurrentLoadedGlobalLightName, light.color));
        var layers = GameManager.FloorLayerManager.FloorLayer;
        Assert.Equal((50, 0, 0, 0), (layers.TotalFloorCount, layers.PlayerFloor, layers.EnterFloorId, layers.ExitFloorId));
        Assert.Equal(new Vector3(17f, 0f, -9f), Object.FindObjectOfType<RestrictedArea>().transform.position);

        var shade = Object.FindObjectsOfType<Volume>().Single(v => !v.isGlobal);
        bool inShade() => shade.GetComponent<Collider>().bounds.Contains(GameManager.VolumeTriggerManager.VolumeTrigger.position);
        Assert.Equal((1f, false), (layers.FloorLayers[1].y, inShade()));
        Play.Walk(new Vector2(3.5f, -8.5f), new Vector2(9f, -8.5f));
        Assert.Equal((0, 0f, true, "Shade"), (layers.PlayerFloor, layers.FloorLayers[1].y, inShade(), shade.profile.name));
        Play.Walk(new Vector2(9f, -5.5f), new Vector2(3.5f, -3.5f));
        EngineLoop.RunFrames(20);
        Assert.Equal((1f, false), (layers.FloorLayers[1].y, inShade()));

        Input.Press(KeyCode.F1);
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/leftStick", new Vector2(0, -1), 20);
        EngineLoop.RunFrames(20);
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/leftStick", new Vector2(1, 0), 160);
        EngineLoop.RunFrames(160);
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/buttonSouth");
        EngineLoop.RunFrames(360); // 4 s through the door, then the light's two 1 s blends (colour, intensity)
        Assert.Equal(("Moonlight", new Color(0.5f, 0.6f, 1f)), (lights.CurrentLoadedGlobalLightName, light.color));
        Play.Walk(new Vector2(17f, -5.5f)); // east, over the square

        var square = new Bounds(new Vector3(17f, 0f, -9f), new Vector3(3.9f, 1f, 3.9f)); // the square, less a rim for its edge
        var goblin = new Command.CreateFigureCommand { FigureTemplateId = 130001, RegionType = Game.FigureRegionType.MonsterRegion };
        goblin.Position.Set(new Game.QuabetroVector3(13f, 0f, -9.5f));
        var figures = new[] { GameMaster.ReadField.Player, GameMaster.ReadField.GetFigure(GameMaster.GameBoard.CreateFigure(goblin).FigureId) };
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/leftStick", new Vector2(0, -1), 100);
        for (var i = 0; i < 240; i++)
        {
            EngineLoop.RunFrames(1);
            Assert.DoesNotContain(figures, f => square.Contains(f.Position.ToUnity()));
        }
        Assert.Equal(-7f, PlayerPosition.z);
        var party = GameMaster.ReadField.Player.PartyMembers.Append(GameMaster.ReadField.Player);
        Assert.Contains(party, f => Vector3.Distance(figures[1].Position.ToUnity(), f.Position.ToUnity()) < 1f); // the goblin came round to his party
    }

    // The floor map holds a fog cell per tile of the floor (shown once the game starts), the floor its fog volumes:
    // those the player stands in have cleared, those away from him stand.
    [Fact]
    public void TheFloorMapIsFoggedOverTheFloor()
    {
        Dungeon();
        var map = Object.FindObjectOfType<UiMap>();
        var cells = map.GetHeightMap(0).Cast<Transform>().Where(c => c.name.EndsWith(", 0")).ToList();
        Assert.Equal(12 * 9, cells.Count);
        Assert.All(cells, c => Assert.True(c.gameObject.activeSelf));
        var generator = Object.FindObjectOfType<Quabetro.Dungeon.DungeonGenerator>();
        var fog = generator.Stage.Cast<Transform>().Single(t => t.name.StartsWith("FogOfWar")).Cast<Transform>().Where(t => t.name == "FogVolume(Clone)").ToList();
        bool holdsPlayer(Transform box) => Mathf.Abs(PlayerPosition.x - box.position.x) < Mathf.Abs(box.lossyScale.x) / 2 && Mathf.Abs(PlayerPosition.z - box.position.z) < Mathf.Abs(box.lossyScale.z) / 2;
        Assert.Contains(fog, holdsPlayer);
        Assert.All(fog.Where(holdsPlayer), box => Assert.False(box.gameObject.activeSelf));
        Assert.Contains(fog, box => box.gameObject.activeSelf);

        // The map's fog clears around the player (within 3 m) as he walks 2.5 m south; the far side stays fogged.
        bool fogged(int x, int row) => cells.Single(c => c.name == $"{x}, {row}, 0").gameObject.activeSelf;
        EngineLoop.RunFrames(30);
        Assert.False(fogged(3, 3));
        Assert.True(fogged(3, 7));
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/leftStick", new Vector2(0f, -1f), 50);
        EngineLoop.RunFrames(80);
        Assert.True(PlayerPosition.z < -5.5f, PlayerPosition.ToString());
        Assert.False(fogged(3, 7));
        Assert.True(fogged(10, 3));
    }

    // The floor map built again, before the floor starts, holds the new floor's fog cells (the old levels go, not the
    // cells built in their place), and the start hides its debug items once, so the fog shows.
    [Fact]
    public void TheFloorMapBuiltAgainKeepsItsNewFog()
    {
        Play.Home();
        EngineLoop.RunFrames(90);
        var home = GameMaster.Instance;
        Play.Walk(new Vector2(0f, 6.5f));
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/buttonSouth");
        UiMap map = null;
        Assert.True(Play.Until(() => GameMaster.Instance != home && (map = Object.FindObjectsOfType<UiMap>().FirstOrDefault(m => m.transform.root.name != "Tavern")) != null, 1200));
        var layer = new Quabetro.Dungeon.Tiled.Layer(2, 2);
        for (var i = 0; i < 4; i++) layer.Data[i] = 1;
        _ = map.Create(default, new[] { layer }, new System.Collections.Generic.KeyValuePair<Vector3, string>[0], new Quabetro.Dungeon.Tiled.Tmx[0]);
        Assert.True(Play.Until(() => GameMaster.Instance.GameStarted, 1200));
        EngineLoop.RunFrames(5);
        Assert.Equal(4, map.GetHeightMap(0).childCount);
        Assert.All(map.GetHeightMap(0).Cast<Transform>(), cell => Assert.True(cell.gameObject.activeSelf));
    }

    // Entering a floor plays its stage's BGM (looped, on the BGM mixer) and the new-area SE; the home has no BGM. The
    // volumes start as the Sound row gives them; the debug menu's 音量 rows mute one and restore it.
    [Fact]
    public void EnteringAFloorPlaysItsStageBgm()
    {
        Play.Home();
        EngineLoop.RunFrames(90);
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.loop);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip && s.clip.name == "261_NewArea");
        var audio = AudioSystem.Instance;
        Assert.Equal((1f, 0.8f, 0.9f, 1f), (audio.VolumeMaster, audio.VolumeBGM, audio.VolumeSE, audio.VolumeVoice));
        Play.OpenDebugMenu("音量", "BGM");
        Assert.Equal(0f, audio.VolumeBGM);
        Play.ChooseInDebugMenu("BGM");
        Play.CloseDebugMenu();
        Assert.Equal(0.8f, audio.VolumeBGM);

        Assert.True(Play.GoDown());
        EngineLoop.RunFrames(90);
        var bgm = Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.loop);
        Assert.Equal(("001_Dungeon", "BGM"), (bgm.clip.name, bgm.outputAudioMixerGroup.name));
    }

    // The listener rooms the game names: a boss's death (one that cannot revive) puts the listener in the "Dungeon" room,
    // whose listener is the player, no longer the default room.
    [Fact]
    public void ABossDeathPutsTheListenerInTheDungeonRoom()
    {
        Dungeon();
        var summon = new Command.CreateFigureCommand { FigureTemplateId = 140004, RegionType = Game.FigureRegionType.MonsterRegion }; // the slime king
        summon.Position.Set(new Game.QuabetroVector3(6f, 0f, -3.5f));
        var boss = (Game.FigureModel)GameMaster.ReadField.GetFigure(GameMaster.GameBoard.CreateFigure(summon).FigureId);
        EngineLoop.RunFrames(5);
        boss.Kill(loseLife: true, noItemDrop: true);
        Assert.True(Play.Until(() => AudioSystem.Instance.EnvironmentName == "Dungeon", 60));
        Assert.Equal(AudioSystem.ListenerType.Player, AudioSystem.Instance.NowListenerType);
    }

    // The game camera opens with its lens's own field of view: the camera adjuster's offset is 0 until it is moved.
    [Fact]
    public void TheGameCameraOpensWithItsLensFieldOfView()
    {
        Play.Home();
        var driver = Object.FindObjectOfType<Quabetro.CameraSystem.CinemachineCameraDriver>();
        Assert.Equal(driver.DefaultCameraFov, Camera.main.fieldOfView);
    }

    // The game camera follows the player and turns about it as the field's camera turns (the right stick turns it).
    [Fact]
    public void TheGameCameraFollowsThePlayerAndTurnsWithTheFieldCamera()
    {
        Dungeon();
        var camera = Camera.main;
        Assert.True(camera.enabled);
        Assert.Equal(PlayerPosition + new Vector3(0, 0, -10), camera.transform.position);
        // The right stick held left turns the field's camera left (1.44° a frame, about a quarter turn here), and the camera
        // orbits with it to the player's left.
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/rightStick", new Vector2(-1f, 0f), 62);
        EngineLoop.RunFrames(70);
        var turned = GameMaster.ReadField.Camera.Rotation;
        Assert.InRange(turned, 85f, 95f);
        Assert.True(Vector3.Distance(PlayerPosition + Quaternion.Euler(0, turned, 0) * new Vector3(0, 0, -10), camera.transform.position) < 0.01f);
    }

    /// <summary>
    /// A figure's push box (FigurePushBox) 50 m over the home map, sized from its hurt box under "Root", between two walls, one
    /// 0.3 m to each side of it.
    /// </summary>
    static (FigurePushBox, Collider[]) pushBoxBetweenWalls()
    {
        Play.Home(ai: false);
        var figure = new GameObject("Figure", typeof(FigurePushBox));
        figure.transform.position = new Vector3(0f, 50f, 0f);
        var root = new GameObject("Root").transform;
        root.SetParent(figure.transform, false);
        new GameObject("[Body]HurtBox", typeof(CapsuleCollider)) { tag = LayerTagPack.HURT_BOX_TAG }.transform.SetParent(root, false);
        new GameObject("[Body]PushBox", typeof(CapsuleCollider)) { layer = LayerMask.NameToLayer("PushBox") }.transform.SetParent(figure.transform, false);
        var walls = new[] { 0.3f, -0.3f }.Select(x =>
        {
            var wall = new GameObject("Wall", typeof(BoxCollider)).GetComponent<BoxCollider>();
            (wall.transform.position, wall.size) = (new Vector3(x, 50f, 0f), Vector3.one * 0.1f);
            return (Collider)wall;
        }).ToArray();
        var pushBox = figure.GetComponent<FigurePushBox>();
        pushBox.Init().Forget();
        return (pushBox, walls);
    }

    // Each collider that the push box overlaps is listed once, however many colliders lie within its radius.
    [Fact]
    public void APushBoxListsEachOverlapOnce()
    {
        var (pushBox, walls) = pushBoxBetweenWalls();
        var overlaps = pushBox.GetOverlapColliders(pushBox.transform.position);
        Assert.Equal(walls, overlaps.Where(walls.Contains));
    }

    // A push box switched off (SetEnable(false)) leaves the figure where it stands when asked for a valid position.
    [Fact]
    public void ASwitchedOffPushBoxLeavesTheFigureWhereItStands()
    {
        var (pushBox, _) = pushBoxBetweenWalls();
        pushBox.SetEnable(false);
        Assert.Equal(pushBox.transform.position, pushBox.GetValidPositionByCollision(pushBox.transform.position + Vector3.right));
    }
}
