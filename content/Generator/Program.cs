// Writes the content pack's master data: one <Prefix>_<Type>.pb per table into content/, each a list of
// messages written by the game's own classes, every message preceded by its length as a varint (what Game.PbFile reads).
using System;
using System.Collections.Generic;
using System.IO;
using Google.ProtocolBuffers;

public static partial class Program
{
    static string outDir_;

    public static void Main(string[] args)
    {
        outDir_ = args.Length > 0 ? args[0] : Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        BootTables();
        DungeonTables();
        FlowTables();
        WorldTables();
        ControlTables();
        CombatTables();
        ItemTables();
        StoryTables();
        CookingTables();
        DumpTables();
        EffectTables();
        MapObjectTables();
        Console.WriteLine($"content written to {outDir_}");
    }

    // One file per part of the game: each writes its own <Prefix>_<Type>.pb files (G.LoadPbFiles joins files of one type).
    static partial void BootTables();
    static partial void DungeonTables();
    static partial void FlowTables();
    static partial void WorldTables();
    static partial void ControlTables();
    static partial void CombatTables();
    static partial void ItemTables();
    static partial void StoryTables();
    static partial void CookingTables();
    static partial void DumpTables();
    static partial void EffectTables();
    static partial void MapObjectTables();

    /// <summary>Writes <prefix>_<type>.pb holding the rows in order.</summary>
    static void Write<T>(string prefix, string type, IEnumerable<T> rows) where T : Message
    {
        using var file = File.Create(Path.Combine(outDir_, $"{prefix}_{type}.pb"));
        foreach (var row in rows)
        {
            var bytes = row.Dump();
            for (var n = (uint)bytes.Length; ; n >>= 7)
            {
                if (n < 0x80) { file.WriteByte((byte)n); break; }
                file.WriteByte((byte)(n | 0x80));
            }
            file.Write(bytes);
        }
    }
}
