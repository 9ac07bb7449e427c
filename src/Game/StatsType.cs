namespace Game
{
    /// <summary>
    /// The seven stats, numbered like the fields of StatsData (1 to 7). Stored in master data
    /// (StatGrowthTable.StatsType).
    /// </summary>
    public enum StatsType
    {
        NoneStatsType = 0,
        Vigour = 1,
        Endurance = 2,
        Strength = 3,
        Dexterity = 4,
        Agility = 5,
        Intelligence = 6,
        Wisdom = 7,
    }
}
