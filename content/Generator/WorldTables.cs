// The world's master rows: what the floor jobs (spawning figures, the party, story situations) read.
using Game;
using Master;

public static partial class Program
{
    static partial void WorldTables()
    {
        // SkillTreeNode.None is the row with Id 0: a figure's skill slot with no node reached (the party HUD reads it).
        Write("World", "SkillTreeNode", new[] { new SkillTreeNode { Id = 0 } });

        // A common story running from the start whose first node stages a wanderer on a situation spot of the floor
        // (content/tmx/Situation/world_wanderer.xml); the dungeon's first floor draws it from lott 7201.
        Write("World", "FigureTemplate", new[] { new FigureTemplate
        {
            Id = 120001, Name = "Wanderer", AvatarId = 120001, DefaultFigureType = FigureType.Humanoid,
            Life = 1, Health = 50, Vigour = 5, Endurance = 5, Strength = 5, Dexterity = 5, Agility = 5, Intelligence = 5, Wisdom = 5,
            WalkSpeed = 2f, TurnAroundDegree = 360f,
        } });
        Write("World", "FigureAvatar", new[] { new FigureAvatar { Id = 120001, AvatarKey = "Wanderer", ModelScale = 1f } });
        Write("World", "StoryInfo", new[] { new StoryInfo { Id = "w01", Title = "The wanderer", Type = StoryInfo.Types.Type.Common, DefaultStart = true } });
        Write("World", "StoryNodeInfo", new[] { new StoryNodeInfo { Id = "w01_001", Title = "A wanderer on the floor", SituationActors = { new SituationActors { Tmx = "world_wanderer" } } } });
        Write("World", "StoryLott", new[] { new StoryLott { Id = 7201, Name = "Floor 1 common stories", ItemIds = { "w01" }, ItemProbs = { 1 } } });
    }
}
