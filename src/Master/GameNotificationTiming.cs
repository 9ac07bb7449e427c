namespace Master
{
    /// <summary>
    /// When a game notification shows. Stored in master data (GameNotification.Timing);
    /// FigureDeath is the default 0, the others follow in the order the view handles them.
    /// </summary>
    public enum GameNotificationTiming
    {
        FigureDeath = 0,
        FigureRevive = 1,
        TargetByBoss = 2,
        SkillStart = 3,
    }
}
