// The dumps group's master data: the debug menu's area test (GameDebugMenuListener.LoadDungenArea) and the area it lists.
using Master;

public static partial class Program
{
    static partial void DumpTables()
    {
        // A top entry of the debug menu; it lists the area sets of every map's floors and rebuilds the current floor from the one chosen.
        Write("Dump", "DebugMenuInfo", new[] { new DebugMenuInfo { Name = "エリア読み込み", Action = "LoadDungenArea" } });
        // The first dungeon floor's normal area set (DungeonTables): the second floor's area alone, by its TMX name.
        Write("Dump", "AreaSet", new[] { new AreaSet { Id = "7801", Name = "dungeon_b2", FileName = "dungeon_b2", Weight = 1 } });
    }
}
