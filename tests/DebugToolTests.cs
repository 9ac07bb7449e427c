using System;
using System.IO;
using System.Linq;
using Quabetro.Dungeon;
using Quabetro.Middleware;
using Quabetro.Dungeon.Tiled;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The debug tools' dumps and area test, each driven from a new game on the home map.
[Collection("Engine")]
public class DebugToolTests
{
    /// <summary>Jumps to the dungeon's first floor by the debug menu's map selection.</summary>
    static void EnterDungeon()
    {
        var home = GameMaster.Instance;
        Play.OpenDebugMenu("マップ選択", "10001 ");
        Play.CloseDebugMenu();
        Assert.True(Play.Until(() => GameMaster.Instance != home && GameMaster.Instance.GameStarted, 1200));
    }

    /// <summary>The ground cells of a Tiled map's first layer, by the game's parser.</summary>
    static int[,] Ground(string file)
    {
        var layer = TmxParser.Parse<Tmx>(File.ReadAllText(file), file).Map.First();
        var cells = new int[layer.Width, layer.Depth];
        for (var z = 0; z < layer.Depth; z++) for (var x = 0; x < layer.Width; x++) cells[x, z] = layer.Get(x, z);
        return cells;
    }

    // The dungeon generator's dump switches (set on the scene's generator, as its inspector does) write the floor
    // as it is built into the working directory: DumpStage the merged stage as "<stage id>", DumpWallId each blueprint
    // layer as "Stage_Hieght:<hierarchy>.txt"; both are Tiled maps the game's parser reads back: the floor's TMX walls
    // within a blank border.
    [Fact]
    public void DungeonFloorDumpsItsLayers()
    {
        Play.Home();
        var cwd = Directory.GetCurrentDirectory();
        var dir = Directory.CreateTempSubdirectory("dumps").FullName;
        UnityAction<Scene, LoadSceneMode> inspector = (_, _) =>
        {
            var generator = Object.FindObjectOfType<DungeonGenerator>();
            generator.DumpWallId = generator.DumpStage = true;
        };
        SceneManager.sceneLoaded += inspector;
        Directory.SetCurrentDirectory(dir);
        try
        {
            EnterDungeon();
            var tmx = Ground(Path.Combine(Configure.ContentDir, "tmx", "dungeon_b1.xml"));
            var stage = Ground("1000101");
            Assert.Equal(stage, Ground("Stage_Hieght:0.txt"));
            Assert.Equal((14, 11), (stage.GetLength(0), stage.GetLength(1)));
            for (var z = 0; z < 11; z++)
                for (var x = 0; x < 14; x++)
                    Assert.Equal(x > 0 && z > 0 && x < 13 && z < 10 && tmx[x - 1, z - 1] == 2, stage[x, z] == 2);
        }
        finally
        {
            SceneManager.sceneLoaded -= inspector;
            Directory.SetCurrentDirectory(cwd);
            Directory.Delete(dir, true);
        }
    }

    // A pattern floor whose rooms can't all be placed gives up after its last try and dumps the placed rooms to
    // failed.tmx in the working directory (each room's cells hold 321 + its area number - 1).
    [Fact]
    public void FailedPatternFloorDumpsItsLastTry()
    {
        Play.Home();
        var cwd = Directory.GetCurrentDirectory();
        var dir = Directory.CreateTempSubdirectory("dumps").FullName;
        Directory.SetCurrentDirectory(dir);
        try
        {
            Play.OpenDebugMenu("マップ選択", "180001 ");
            Play.CloseDebugMenu();
            Assert.True(Play.Until(() => File.Exists("failed.tmx"), 1200));
            var cells = Ground("failed.tmx").Cast<int>().ToList();
            Assert.Equal((48, 48), (cells.Count(c => c == 321), cells.Count(c => c == 322)));
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
            Directory.Delete(dir, true);
        }
    }

    // The debug menu's area test lists the area sets of every map's floors ("map/stage/area"; the tavern and the
    // dungeon's second floor have none) and rebuilds the current floor from the chosen area's TMX alone: the first
    // floor then has the second floor's 10x7 layout.
    [Fact]
    public void DebugMenuBuildsOneAreaAlone()
    {
        Play.Home();
        EnterDungeon();
        try
        {
            var game = GameMaster.Instance;
            Play.OpenDebugMenu("エリア読み込み");
            Assert.True(Play.Until(() => DebugMenu.Instance.Levels.Count == 2, 60));
            Assert.Equal(new[] { "始まりの迷宮/1000101/dungeon_b2" }, DebugMenu.Instance.Levels[1].Names);
            Play.ChooseInDebugMenu("dungeon_b2");
            Play.CloseDebugMenu();
            Assert.True(Play.Until(() => GameMaster.Instance != game && GameMaster.Instance.GameStarted, 1200));
            Assert.Equal(1000101, GameMaster.ReadField.Map.CurrentStageId);
            var bases = Object.FindObjectOfType<DungeonGenerator>().Stage.Find("Walls").Cast<Transform>().Where(t => t.position.y == 0f).ToList();
            Assert.Equal((10f, 7f), (bases.Max(t => t.position.x) - 0.5f, -bases.Min(t => t.position.z) - 0.5f));
        }
        finally
        {
            DungeonGenerator.DebugAreaName = null;
        }
    }

    // The debug menu's 画質 lists the graphics qualities (label "GraphicQuality") and a choice sets that quality level;
    // フォグオブウォー無効 builds the next floors without fog, 有効 with it (F8 builds the floor anew).
    [Fact]
    public void GraphicQualityAndFogRowsDoAsNamed()
    {
        Play.Home();
        try
        {
            Play.OpenDebugMenu("表示", "画質");
            Assert.Equal(new[] { "Low", "Medium", "High", "戻る" }, DebugMenu.Instance.GetComponentsInChildren<UnityEngine.UI.Button>().Select(b => b.GetComponent<TMPro.TMP_Text>().text).Take(4));
            Play.ChooseInDebugMenu("High");
            Assert.Equal(2, QualitySettings.GetQualityLevel());

            int fogVolumes() => Object.FindObjectOfType<DungeonGenerator>().Stage.GetComponentsInChildren<Transform>(true).Count(t => t.name == "FogVolume(Clone)");
            Play.OpenDebugMenu("マップ", "フォグオブウォー無効");
            EnterDungeon();
            Assert.Equal(0, fogVolumes());
            Play.OpenDebugMenu("マップ", "フォグオブウォー有効");
            Play.CloseDebugMenu();
            var floor = GameMaster.Instance;
            Input.Press(KeyCode.F8);
            Assert.True(Play.Until(() => GameMaster.Instance != floor && GameMaster.Instance.GameStarted, 1200));
            Assert.NotEqual(0, fogVolumes());
        }
        finally
        {
            DungeonGenerator.DebugFogEnabled = 0;
            QualitySettings.SetQualityLevel(0);
        }
    }
}
