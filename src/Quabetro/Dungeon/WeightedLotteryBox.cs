/*
 * Draws items without replacement, choosing each one by its weight through Randomizer.RandomChoice
 * and removing it from the box once drawn. The second Pick prefers items that are not in
 * pickedLots. When every remaining item is already in that list, it falls back to a plain weighted
 * draw over all remaining items.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;

namespace Quabetro.Dungeon
{
    public class WeightedLotteryBox<T> : LotteryBox<T>, IWeightedLotteryBox<T>
    {
        private readonly List<(T item, int weight)> lotWeight_;

        public WeightedLotteryBox(IEnumerable<(T item, int weight)> lotWeight) : base(lotWeight.Select(lw => lw.item))
        {
            lotWeight_ = lotWeight.ToList();
        }

        public override bool CanPick { get => lotWeight_.Valid(); }

        public override T Pick()
        {
            if (!CanPick)
            {
                Logger.LogError("抽選箱が空");
                return default;
            }

            // The returned index refers to the sequence of weights, which is in the same order as
            // lotWeight_.
            var index = Randomizer.RandomChoice(lotWeight_.Select(lw => lw.weight));
            var item = lotWeight_[index].item;
            lotWeight_.RemoveAt(index);
            return item;
        }

        public override T Pick(List<T> pickedLots)
        {
            if (!CanPick)
            {
                Logger.LogError("抽選箱が空");
                return default;
            }

            var canPickLots = lotWeight_.Where(lw => pickedLots.Contains(lw.item) == false).ToArray();

            if (canPickLots.Count() > 0)
            {
                Logger.Log($"中身:({string.Join(", ", lotWeight_.Select(l => l.ToString()))}) -> ({string.Join(", ", canPickLots.Select(l => l.ToString()))})","ProbabilityLotteryBox");
                var index = Randomizer.RandomChoice(canPickLots.Select(lw => lw.weight));
                var item = canPickLots[index].item;
                // This removes the first entry equal to this item and weight pair, so when pairs
                // are duplicated only one of them is taken out.
                lotWeight_.Remove(canPickLots[index]);
                return item;
            }
            else
            {
                return Pick();
            }
        }
    }
}
