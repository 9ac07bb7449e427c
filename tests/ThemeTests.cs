using System.IO;
using System.Linq;
using System.Xml.Linq;
using Quabetro.Dungeon.Theme.TileData;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using Quabetro.Dungeon.Theme.TileData.Flag;
using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using HeightMap = Quabetro.Dungeon.Tiled.HeightMap;
using Layer = Quabetro.Dungeon.Tiled.Layer;
using TileTypes = Quabetro.Dungeon.Tiled.TileTypes;

// The theme dressing of the dungeon floors: the generator's theme pass (Production) with the theme the host registers.
[Collection("Engine")]
public class ThemeTests
{
    // Entering the first floor (MapTemplate 10001, theme "3DCastleDungeon"), ThemeManager loads the theme by its labels
    // and lays its floor tiles over every floor cell of dungeon_b1 (once each) but the stair's 2x2 footprint, and its wall
    // pieces over every wall cell (the corners', T's and crosses' over their arms too) and no floor cell.
    [Fact]
    public void TheFloorsTilesAndWallsGetTheirThemeObjects()
    {
        Play.Home();
        EngineLoop.RunFrames(90);
        Assert.True(Play.GoDown());

        // The TMX's cells, shifted by the blueprint's one blank cell of padding.
        var rows = XDocument.Load(Path.Combine(Configure.ContentDir, "tmx", "dungeon_b1.xml")).Root.Element("layer").Element("data").Value
            .Trim().Split('\n').Select(r => r.Trim().TrimEnd(',').Split(',').Select(int.Parse).ToArray()).ToArray();
        (int, int)[] cells(int tile) => (from y in Enumerable.Range(0, rows.Length) from x in Enumerable.Range(0, rows[y].Length)
                                          where rows[y][x] == tile orderby (x, y) select (x + 1, y + 1)).ToArray();

        var stage = Object.FindObjectOfType<Quabetro.Dungeon.DungeonGenerator>().Stage;
        Assert.Empty(stage.Find("WallBases").Cast<Transform>()); // not the palette's floor
        var covered = from Transform t in stage.Find("Floors")
                      let n = (int)t.GetComponent<BoxCollider>().size.x
                      from dx in Enumerable.Range(0, n) from dz in Enumerable.Range(0, n)
                      select (Mathf.FloorToInt(t.position.x - n / 2f) + dx, Mathf.FloorToInt(-t.position.z - n / 2f) + dz);
        var stair = new[] { (9, 4), (9, 5), (10, 4), (10, 5) };
        Assert.Equal(cells(3).Except(stair), covered.OrderBy(c => c));
        // Every wall cell is in a piece's collider (a corner's, T's and cross's covering its arms), no floor cell is.
        var walls = stage.Find("Walls").GetComponentsInChildren<Collider>().Select(c => c.bounds).ToList();
        bool walled((int x, int y) c) => walls.Any(b => b.Contains(new Vector3(c.x + 0.5f, 1f, -c.y - 0.5f)));
        Assert.All(cells(2), c => Assert.True(walled(c), $"wall cell {c}"));
        Assert.DoesNotContain(cells(3), walled);
    }

    // The wall west of the start stops the player who walks into it with the stick: he stays on the floor, his radius
    // (0.3 m) from the wall at its edge.
    [Fact]
    public void ThePlayerWalkingIntoAWallStopsAtIt()
    {
        Play.Dungeon();
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(-1f, 0f), 120);
        EngineLoop.RunFrames(120);
        var at = GameMaster.ReadField.Player.Position.ToUnity();
        Assert.Equal((2.3f, 0f), (Mathf.Round(at.x * 100f) / 100f, at.y));
    }

    // A generator left on AutoDetect (as a scene may have it) builds as Production: the first floor (MapTemplate 10001)
    // gets its theme's floor tiles from the theme and room-group managers beside it, not the palette's wall bases.
    [Fact]
    public void AGeneratorOnAutoDetectDressesTheFloorWithTheTheme()
    {
        Play.Home();
        var generator = new GameObject("DungeonGenerator", typeof(Quabetro.Dungeon.Theme.ThemeManager), typeof(Quabetro.Dungeon.RoomGroup.RoomGroupManager))
            .AddComponent<Quabetro.Dungeon.DungeonGenerator>();
        (generator.Environment, generator.FogEnabled) = (Quabetro.Dungeon.DungeonGenerator.EnvironmentTypes.AutoDetect, false);
        try
        {
            var task = generator.Generate(System.Threading.CancellationToken.None, 10001);
            for (var i = 0; i < 600 && task.Status == Cysharp.Threading.Tasks.UniTaskStatus.Pending; i++) EngineLoop.RunFrames(1);
            task.GetAwaiter().GetResult();
            Assert.Empty(generator.Stage.Find("WallBases").Cast<Transform>());
            Assert.NotEmpty(generator.Stage.Find("Floors").Cast<Transform>());
        }
        finally
        {
            Object.Destroy(generator.gameObject);
            EngineLoop.RunFrames(1);
        }
    }

    // A handrail in a run up and down (no height map), with floor left and right of it that goes on above it on the left:
    // it faces away from that floor, down, as it faces away from a floor on one side only.
    [Fact]
    public void AHandrailBesideFloorThatGoesOnAboveItFacesDown()
    {
        var layer = new Layer(5, 5);
        foreach (var (x, y, tile) in new[] { (1, 1, TileTypes.FloorA), (1, 2, TileTypes.FloorA), (3, 2, TileTypes.FloorA),
                     (2, 1, TileTypes.HandrailA), (2, 2, TileTypes.HandrailA), (2, 3, TileTypes.HandrailA) })
            layer.Set(x, y, (int)tile);
        var none = new int[0];
        var catalogs = new MapChipCatalogs { FloorTypes = none, WallTypes = none, WaterTypes = none, EdgeTypes = none, HandrailTypes = new[] { (int)TileTypes.HandrailA } };
        var rail = AroundTileDataFactory.CreateAroundTileData(layer, new HeightMap(5, 5), new Vector2Int(2, 2), catalogs);
        rail.FlagCheck(catalogs);
        Assert.Contains(CommonWallFlags.FaceTo_Down.ToString(), rail.FlagData.Flags);
        Assert.DoesNotContain(CommonWallFlags.FaceTo_Up.ToString(), rail.FlagData.Flags);
    }
}
