// The dungeon map's master rows: one map template whose two floors are generated from the Tiled maps
// content/tmx/dungeon_b1.xml and dungeon_b2.xml (read by TmxPool as "tmx/<name>.xml").
using Master;

public static partial class Program
{
    const int DungeonMapId = 10001;
    const int DungeonFloor1 = 1000101, DungeonFloor2 = 1000102;
    const int DungeonArea1 = 1000101, DungeonArea2 = 1000102;

    static partial void DungeonTables()
    {
        // An empty Prefab makes GameBoard build the map with the DungeonGenerator, from StartStageId on; the party
        // enters with the home's preset (Field.UseHomeFigure reads one per party slot).
        Write("Dungeon", "MapTemplate", new[]
        {
            new MapTemplate { Id = DungeonMapId, Name = "始まりの迷宮", StartStageId = DungeonFloor1, DefaultGlobalVolume = "3DCastleDungeon", CustomPresetId = 10999 },
        });

        // No Frame and one area id: a Single stage (MapStage.Detect). The last floor's NextStageId 0
        // ends the run: GameManager.GoToNextFloor then sends the player home (map 10999).
        Write("Dungeon", "MapStage", new[]
        {
            dungeonFloor(DungeonFloor1, DungeonArea1, next: DungeonFloor2, commonStory: new[] { 1, 0, 7201 }, normalAreas: "7801"),
            dungeonFloor(DungeonFloor2, DungeonArea2, next: 0),
        });

        // A numeric MapStage.AreaIds entry is looked up here; Tmx names the file under content/tmx.
        Write("Dungeon", "MapArea", new[]
        {
            new MapArea { AreaId = DungeonArea1, Tmx = "dungeon_b1", Weight = 1 },
            new MapArea { AreaId = DungeonArea2, Tmx = "dungeon_b2", Weight = 1 },
        });
    }

    // commonStory: [count, extra count, StoryLott id] of the common stories placed on the floor's situation spots.
    static MapStage dungeonFloor(int id, int areaId, int next, int[] commonStory = null, string normalAreas = "")
    {
        var stage = new MapStage { Id = id, NextStageId = next, Palette = "Basic", DefaultGlobalVolume = "3DCastleDungeon", MonsterLevel = 1, Bgm = "001_Dungeon",
            TresureMaxCount = { 2 } }; // a floor's treasure chests: two at most (a floor with chests and no count fails)
        stage.CommonStory.AddRange(commonStory ?? new int[0]);
        stage.AreaIds.Add(areaId.ToString());
        stage.NormalAreas = normalAreas; // the debug menu's area test lists these area sets (DumpTables)
        return stage;
    }
}
