// The dumps group's master data: the debug menu's area test (GameDebugMenuListener.LoadDungenArea) and the area it lists; a
// pattern floor that fails, for its dump (its rooms: content/tmx/dump_pattern_room.xml).
using Master;

public static partial class Program
{
    static partial void DumpTables()
    {
        // A top entry of the debug menu; it lists the area sets of every map's floors and rebuilds the current floor from the one chosen.
        Write("Dump", "DebugMenuInfo", new[] { new DebugMenuInfo { Name = "エリア読み込み", Action = "LoadDungenArea" } });
        // The first dungeon floor's normal area set (DungeonTables): the second floor's area alone, by its TMX name.
        Write("Dump", "AreaSet", new[] { new AreaSet { Id = "7801", Name = "dungeon_b2", FileName = "dungeon_b2", Weight = 1 } });

        // A pattern floor (AreaCount and AreaGroups) that never builds, for its dump: two rooms in a row joined by a corridor,
        // and two more rooms to branch off the first room's west side, which has room for one; after the last try the
        // generator writes the placed rooms to failed.tmx.
        Write("Dump", "MapTemplate", new[] { new MapTemplate { Id = 180001, Name = "パターン試験", StartStageId = 180001, CustomPresetId = 10999 } });
        Write("Dump", "MapStage", new[]
        {
            new MapStage
            {
                Id = 180001, Palette = "Basic", AreaCount = { 2, 1 },
                AreaGroups = { new AreaGroup { Areas = { 1, 2 }, AreaLots = { new AreaLots { Area = { 180001 }, Num = 2 } } },
                    new AreaGroup { Areas = { 0 }, AreaLots = { new AreaLots { Area = { 180001 }, Num = 2 } } } },
                Corridors = { new MapCorridor { From = 1, To = 2, Length = { 4 } } },
                Connectables = { new Connectable { From = 1, Dirs = { MapStage.Types.Dir.West } } },
            },
        });
        Write("Dump", "MapArea", new[] { new MapArea { AreaId = 180001, Tmx = "dump_pattern_room", Weight = 1 } });
    }
}
