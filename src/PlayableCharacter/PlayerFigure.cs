namespace PlayableCharacter
{
    /// <summary>
    /// State shared by the player's figures.
    /// </summary>
    public static class PlayerFigure
    {
        public static class FigureUtil
        {
            /// <summary>
            /// Actor key the player's figure forks its talk motion from (the actor being talked to).
            /// </summary>
            public static string ForkActorKey;
        }
    }
}
