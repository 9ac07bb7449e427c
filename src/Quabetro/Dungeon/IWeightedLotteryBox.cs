namespace Quabetro.Dungeon
{
    /// <summary>
    /// A lottery box drawn by weight (WeightedLotteryBox).
    /// </summary>
    public interface IWeightedLotteryBox<T>
    {
        bool CanPick { get; }

        T Pick();
    }
}
