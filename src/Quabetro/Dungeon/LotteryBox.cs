/*
 * Draws lots at random, without replacement, from a private copy of the given sequence, using the
 * shared Randomizer. Each successful Pick removes the drawn lot, so Count drops by one per draw.
 * When the box cannot pick, it logs an error and yields default(T).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon
{
    /// <summary>
    /// 抽選箱
    /// </summary>
    public class LotteryBox<T>
    {
        readonly List<T> lots_;

        public int Count => lots_.Count;

        public LotteryBox(IEnumerable<T> lots)
        {
            lots_ = new System.Collections.Generic.List<T>(lots);
        }

        public virtual bool CanPick
        {
            get => lots_.Valid();
        }

        public virtual T Pick()
        {
            if (!lots_.Valid())
            {
                Logger.LogError("抽選箱が空");
                return default(T);
            }
            var p = lots_.RandomAt();
            // Remove deletes only the first equal entry, so a duplicated lot can be drawn again
            // later.
            lots_.Remove(p);
            return p;
        }

        public virtual T Pick(List<T> pickedLots)
        {
            if (!CanPick)
            {
                Logger.LogError("抽選箱が空");
                return default(T);
            }
            // Prefers lots not in pickedLots; Except also collapses duplicates. When every
            // remaining lot has already been picked, it falls back to a plain draw from the whole
            // box.
            var excepts = lots_.Except(pickedLots);
            if( excepts.Count() > 0)
            {
                UnityEngine.Debug.Log($"中身:({string.Join(", ", lots_.Select(l => l.ToString()))}) -> ({string.Join(", ", excepts.Select(l => l.ToString()))})");
                var p = excepts.RandomAt();
                lots_.Remove(p);
                return p;
            }
            else
            {
                // フォールバック
                return Pick();
            }
        }
    }
}
