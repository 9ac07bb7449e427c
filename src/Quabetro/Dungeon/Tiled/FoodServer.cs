namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// Log channel of the food (attach room) lottery.
    /// </summary>
    public static class FoodServer
    {
        public static string LogPrefix => "FoodServer";
    }
}
