// The world's master rows: what the floor jobs (spawning figures, the party, the map and its presentation) read.
using Master;

public static partial class Program
{
    static partial void WorldTables()
    {
        // SkillTreeNode.None is the row with Id 0: a figure's skill slot with no node reached (the party HUD reads it).
        Write("World", "SkillTreeNode", new[] { new SkillTreeNode { Id = 0 } });
    }
}
