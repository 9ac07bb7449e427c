namespace Quabetro.Dungeon.Tiled
{
    /// <summary>Log channel of the tile replacement in Layer.</summary>
    public static class TmxTileReplacer
    {
    }
}
