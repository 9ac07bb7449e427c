using System.Linq;
using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The effects, driven from the home map, or the floor, the way the program reaches it.
[Collection("Engine")]
public class EffectTests
{
    static GameObject trail() => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name.StartsWith("SlashTrail"));

    // The west button's slash (CombatSlash, its Effect and AddMat skill events) has the figure's effect creator load its
    // preset's effect prefab ("EffectPrefab/SlashTrail") and show it where the player stands, and its painter add the
    // material "EffectGlow" to the figure's meshes; the RemoveEffect and RemoveMat events take both away.
    [Fact]
    public void SlashShowsItsTrailEffect()
    {
        Play.Home();
        var player = GameMaster.ReadField.Player;
        var figure = Object.FindObjectOfType<GameBoard>().GetFigure(player.Id).Transform;
        var body = figure.Find("Body").GetComponent<MeshRenderer>();
        bool glows() => body.sharedMaterials.Any(m => m && m.name.StartsWith("EffectGlow"));
        InputSystem.Press("<Gamepad>/buttonWest");
        Assert.True(Play.Until(() => trail() != null && glows(), 10));
        var effect = trail();
        Assert.True(effect.activeSelf);
        Assert.Equal(figure.position, effect.transform.position);
        Assert.True(Play.Until(() => !effect, 30));
        Assert.True(Play.Until(() => !glows(), 5));
    }

    // The sword's trail: the west button's slash (CombatSlash) plays the player's "Action.Slash", whose frame events have
    // FigureEquipment start the sword's trail (its SlashSpawner records the blade's path) and end it with the slash; the idle
    // before it draws none.
    [Fact]
    public void TheSlashDrawsTheSwordsTrailAndTheIdleNone()
    {
        Play.Home();
        var sword = Object.FindObjectOfType<GameBoard>().GetFigure(GameMaster.ReadField.Player.Id).Transform.GetComponentInChildren<SlashSpawner>();
        Assert.False(Play.Until(() => sword.AutoRecoder, 120));
        InputSystem.Press("<Gamepad>/buttonWest");
        Assert.True(Play.Until(() => sword.AutoRecoder, 10));
        Assert.True(Play.Until(() => !sword.AutoRecoder, 20));
    }

    // The north button's fire bolt hits a slime 3 m ahead: the slime's hit effect (FigureAvatar.DamagedEffect
    // "CombatHitSpark", scaled by EffectConfig) shows where it was hurt, and its ground effect (EffectAdditionalGround) lays a
    // decal ("CombatSlashDecal") on the floor below, which fades out (EasyDecalShaderController) and is gone after a second;
    // the hit effect ends by itself before.
    [Fact]
    public void ABlowShowsTheTargetsHitEffectAndADecalOnTheFloor()
    {
        Play.Home();
        var player = GameMaster.ReadField.Player;
        var slime = new Command.CreateFigureCommand { FigureTemplateId = 140001, RegionType = Game.FigureRegionType.MonsterRegion };
        slime.Position.Set(new Game.QuabetroVector3(player.Position.X, player.Position.Y, player.Position.Z + 3f));
        GameMaster.GameBoard.CreateFigure(slime);
        EngineLoop.RunFrames(10);
        GameObject named(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name.StartsWith(name));
        InputSystem.Press("<Gamepad>/buttonNorth");
        Assert.True(Play.Until(() => named("CombatHitSpark") && named("CombatSlashDecal"), 60));
        var decal = named("CombatSlashDecal");
        Assert.Equal(0f, decal.transform.position.y);
        Assert.True(Play.Until(() => !decal, 90));
        Assert.Null(named("CombatHitSpark"));
    }

    /// <summary>A group property setter with one entry of the given type and key, for the given control objects.</summary>
    static GroupPropertySetter groupPropertySetter(GroupPropertySetter.PropertyType type, string key, params GameObject[] controlObjects)
    {
        var group = new GameObject("Group");
        group.SetActive(false);
        var setter = group.AddComponent<GroupPropertySetter>();
        setter.ControlObjects.AddRange(controlObjects);
        setter.ControlList.Add(new GroupPropertySetter.SetInfo { SetPropertyType = type, PropertyKey = key });
        group.SetActive(true);
        return setter;
    }

    // A group property setter drives its shader property through property blocks on the renderers of all its control
    // objects: its Float entry "_Glow" follows FloatControlValue on both meshes.
    [Fact]
    public void AGroupPropertySetterDrivesEachControlObjectsRenderer()
    {
        Play.Home();
        var meshes = new[] { new GameObject("A", typeof(MeshRenderer)), new GameObject("B", typeof(MeshRenderer)) };
        var setter = groupPropertySetter(GroupPropertySetter.PropertyType.Float, "_Glow", meshes);
        setter.FloatControlValue = 0.5f;
        EngineLoop.RunFrames(1);
        var block = new MaterialPropertyBlock();
        foreach (var mesh in meshes)
        {
            mesh.GetComponent<MeshRenderer>().GetPropertyBlock(block);
            Assert.Equal(0.5f, block.GetFloat("_Glow"));
        }
    }

    // Its Int entry follows IntControlValue there and back: set to 3, then to 0 again, the renderer's block holds 0.
    [Fact]
    public void AGroupPropertySettersIntValueGoesBackToZero()
    {
        Play.Home();
        var mesh = new GameObject("A", typeof(MeshRenderer));
        var setter = groupPropertySetter(GroupPropertySetter.PropertyType.Int, "_Mode", mesh);
        setter.IntControlValue = 3;
        EngineLoop.RunFrames(1);
        setter.IntControlValue = 0;
        EngineLoop.RunFrames(1);
        var block = new MaterialPropertyBlock();
        mesh.GetComponent<MeshRenderer>().GetPropertyBlock(block);
        Assert.Equal(0, block.GetInt("_Mode"));
    }

    // On floor 2 (F1 keeps the party alive among the slimes) the player walks towards the slime king, locks on and fires
    // the bolt: it breaks the king's body (FigureBodyPartsInfo), whose reaction's animation "Action.CrownFall" bursts its
    // jelly into fragments that fly off (FragmentController) and knocks its crown off (DropPartsModule: the loose crown);
    // its tree then goes to the crown and plays "Action.CrownPickUp", which takes the crown back and gathers the jelly.
    [Fact]
    public void TheSlimeKingsBrokenBodyLosesItsCrownAndJellyAndGathersThemAgain()
    {
        Play.Floor(2);
        Input.Press(KeyCode.F1);
        var king = Object.FindObjectOfType<GameBoard>().GetFigure(GameMaster.ReadField.Figures.Single(f => f.TemplateId == 140004).Id).Transform;
        var crown = king.GetComponentInChildren<DropPartsModule>(true).gameObject;
        var fragments = king.GetComponentInChildren<Views.Physics.Fragment.FragmentController>(true).gameObject;
        var jelly = king.Find("Jelly").gameObject;
        Assert.True(crown.activeSelf && jelly.activeSelf && !fragments.activeSelf);

        Play.Walk(new Vector2(3.5f, -2.5f), new Vector2(5.5f, -2.5f));
        InputSystem.Press("<Gamepad>/rightStickPress", 5);
        EngineLoop.RunFrames(5);
        InputSystem.Press("<Gamepad>/buttonNorth");
        Assert.True(Play.Until(() => fragments.activeSelf && !jelly.activeSelf && !crown.activeSelf, 60));
        var loose = GameObject.Find("SlimeKingCrown");
        Assert.True(loose.activeSelf);
        var piece = fragments.transform.GetChild(0);
        var at = piece.position;
        EngineLoop.RunFrames(10);
        Assert.True(piece.position.y > at.y); // flying off

        Assert.True(Play.Until(() => crown.activeSelf && !loose.activeSelf && jelly.activeSelf && !fragments.activeSelf, 300));
    }
}
