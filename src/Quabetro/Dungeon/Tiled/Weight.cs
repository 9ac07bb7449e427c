namespace Quabetro.Dungeon.Tiled
{
    public static class Weight
    {
        /// <summary>
        /// Probability (percent) given to lots that set none: always.
        /// </summary>
        public const int Default = 100;
    }
}
