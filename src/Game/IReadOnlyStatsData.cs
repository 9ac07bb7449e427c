/*
 * Seven read-only base stats, vigour through wisdom, plus a TotalStatistics value, all integers.
 */
namespace Game
{
    public interface IReadOnlyStatsData
    {
        int Vigour { get; }
        int Endurance { get; }
        int Strength { get; }
        int Dexterity { get; }
        int Agility { get; }
        int Intelligence { get; }
        int Wisdom { get; }
        int TotalStatistics { get; }
    }
}
