// The dungeon map's master rows: one map template whose two floors are generated from the Tiled maps
// content/tmx/dungeon_b1.xml and dungeon_b2.xml (read by TmxPool as "tmx/<name>.xml"), then one floor of each other
// generator kind from dungeon_b3*, dungeon_b4* and dungeon_b5*.
using Master;

public static partial class Program
{
    const int DungeonMapId = 10001;
    const int DungeonFloor1 = 1000101, DungeonFloor2 = 1000102;
    const int DungeonArea1 = 1000101, DungeonArea2 = 1000102;
    // Floors 3 to 5, one per generator kind after the Single floors: Solid, Pattern, Cubic.
    const int DungeonFloor3 = 1000103, DungeonFloor4 = 1000104, DungeonFloor5 = 1000105;
    const int DungeonArea3A = 1000131, DungeonArea3B = 1000132, DungeonArea4A = 1000141, DungeonArea4B = 1000142;

    static partial void DungeonTables()
    {
        // An empty Prefab makes GameBoard build the map with the DungeonGenerator, from StartStageId on; the party
        // enters with the map's preset (Field.UseHomeFigure reads one per party slot).
        Write("Dungeon", "MapTemplate", new[]
        {
            new MapTemplate { Id = DungeonMapId, Name = "始まりの迷宮", StartStageId = DungeonFloor1, DefaultGlobalVolume = "3DCastleDungeon", CustomPresetId = DungeonMapId },
        });
        // The dungeon's preset names, for each party slot, an inventory id that no FigureInventory row has: the party enters
        // with what it carries from the home, so the rack's choice stays (the home's preset 10999 names none, 0, and
        // InventoryData.AddStartingItem then gives each figure its template's inventory, equipment included, anew).
        Write("Dungeon", "MapCustomPreset", new[] { new MapCustomPreset { Id = DungeonMapId, InventoryIds = { DungeonMapId, DungeonMapId, DungeonMapId, DungeonMapId },
            DefaultStatsIds = { "", "", "", "" } } });

        // No Frame and one area id: a Single stage (MapStage.Detect). The last floor's NextStageId 0
        // ends the run: GameManager.GoToNextFloor then sends the player home (map 10999).
        Write("Dungeon", "MapStage", new[]
        {
            dungeonFloor(DungeonFloor1, DungeonArea1, next: DungeonFloor2, commonStory: new[] { 1, 0, 7201 }, normalAreas: "7801"),
            dungeonFloor(DungeonFloor2, DungeonArea2, next: DungeonFloor3),
            solidFloor(),
            patternFloor(),
            cubicFloor(),
        });

        // A numeric MapStage.AreaIds entry is looked up here; Tmx names the file under content/tmx.
        Write("Dungeon", "MapArea", new[]
        {
            new MapArea { AreaId = DungeonArea1, Tmx = "dungeon_b1", Weight = 1 },
            new MapArea { AreaId = DungeonArea2, Tmx = "dungeon_b2", Weight = 1 },
            new MapArea { AreaId = DungeonArea3A, Tmx = "dungeon_b3a", Weight = 1 },
            new MapArea { AreaId = DungeonArea3B, Tmx = "dungeon_b3b", Weight = 1 },
            new MapArea { AreaId = DungeonArea4A, Tmx = "dungeon_b4a", Weight = 1 },
            new MapArea { AreaId = DungeonArea4B, Tmx = "dungeon_b4b", Weight = 1 },
        });

        // The Cubic floor's meta map (a Tiled map of the Metachip tileset) and the area sets its rooms name.
        Write("Dungeon", "MetaMap", new[] { new MetaMap { Id = DungeonFloor5, Name = "dungeon_b5_meta", Weight = 1 } });
        Write("Dungeon", "AreaSet", new[]
        {
            new AreaSet { Id = "B5Start", FileName = "dungeon_b5a", Weight = 1 },
            new AreaSet { Id = "B5Stairs", FileName = "dungeon_b5b", Weight = 1 },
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
        stage.GroupDropItemLottId = 7511; // a party's drop: amulets (the figure debug menu's アミュレットドロップ drops it)
        return stage;
    }

    // A Solid floor (a Frame): the frame dungeon_b3_frame has two areas side by side, filled in order by the AreaIds;
    // their facing edges meet and are joined without a door (ConnectionType weighs Gate, Both and Blank: Blank only).
    static MapStage solidFloor()
    {
        var stage = dungeonFloor(DungeonFloor3, DungeonArea3A, next: DungeonFloor4);
        stage.Frame = "dungeon_b3_frame";
        stage.DefaultGlobalLight = "Torchlight"; // the floor's light (Light/Global/Torchlight); its stair area's local light turns it to Moonlight
        stage.AreaIds.Add(DungeonArea3B.ToString());
        return stage;
    }

    // A Pattern floor (AreaCount and AreaGroups): a row of two rooms, the start room 1 and the stair room 2, each drawn
    // from its own area, joined by a corridor 8 long and 4 wide; the rooms' connection points open without a door (Blank).
    static MapStage patternFloor()
    {
        var stage = dungeonFloor(DungeonFloor4, 0, next: DungeonFloor5);
        stage.AreaIds.Clear();
        stage.AreaCount.AddRange(new[] { 2, 1 });
        stage.AreaGroups.Add(new AreaGroup { Areas = { 1 }, AreaLots = { new AreaLots { Area = { DungeonArea4A }, Num = 1 } } });
        stage.AreaGroups.Add(new AreaGroup { Areas = { 2 }, AreaLots = { new AreaLots { Area = { DungeonArea4B }, Num = 1 } } });
        stage.Corridors.Add(new MapCorridor { From = 1, To = 2, Length = { 8 }, Width = { 4 } });
        stage.StartAreas.Add(1);
        return stage;
    }

    // A Cubic floor (a Budget): the meta map dungeon_b5_meta places the start room west of the stair room on one
    // level, linked by a path; each names its area set, and the floor's fixed areas give one of each. The last floor.
    static MapStage cubicFloor()
    {
        var stage = dungeonFloor(DungeonFloor5, 0, next: 0);
        stage.AreaIds.Clear();
        stage.Budget.Add(10);
        stage.MetaMapId = DungeonFloor5;
        stage.FixedAreas.Add(new FixedArea { Name = "B5Start", Count = { 1 } });
        stage.FixedAreas.Add(new FixedArea { Name = "B5Stairs", Count = { 1 } });
        return stage;
    }
}
