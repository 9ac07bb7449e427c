/*
 * Wraps one seeded PCG generator used by every helper here. Initialize must run before any of
 * them, since random_ starts unset. Seeding again with the same value repeats the same draws for
 * the same sequence of calls.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using PCGSharp;

namespace Quabetro
{
    /// <summary>
    /// ランダマイザ
    /// </summary>
    public static class Randomizer
    {
        static Pcg random_;

        /// <summary>
        /// 乱数初期化.
        /// </summary>
        public static void Initialize(int seed)
        {
            random_ = new PCGSharp.Pcg(seed);
        }

        public static int GetOrRandomRange(this List<int> self)
        {
            if (self.Count == 0) return 0;
            if (self.Count == 1) return self[0];
            // Only the first two entries form the range; any later entries are ignored.
            return RandomRange(self[0], self[1]);
        }

        public static bool RandomProb(int prob)
        {
            // 0 ~ 99
            var rnd = RandomRange(0, 99);
            // With prob 30, rolls 0 to 29 pass, which is 30 of the 100 values; prob 0 never passes
            // and prob 100 always passes.
            return rnd < prob;
        }

        public static int RandomRange(int a, int b)
        {
            // Inclusive at both ends: for a = 1 and b = 4, a NextFloat of 0.3 gives ceil(2.2) - 1
            // = 2, while 0 gives 0, which Math.Max lifts to 1.
            return Math.Max(a, (int)Math.Ceiling(a + random_.NextFloat() * (b - a + 1)) - 1);
        }

        public static float RandomRange(float a, float b)
        {
            return a + random_.NextFloat() * (b - a);
        }

        public static int RandomChoice(IEnumerable<int> probs)
        {
            var probSum = probs.Sum();
            // Weights [1, 3] sum to 4, so a roll of 1 returns index 0 and rolls of 2 to 4 return
            // index 1. The final return covers the loop ending without a match.
            var roll = RandomRange(1, probSum);
            var cumulative = 0;
            foreach(var (weight,i) in probs.Indexed())
            {
                cumulative += weight;
                if (roll <= cumulative)
                {
                    return i;
                }
            }
            return probs.Count() - 1;
        }

        public static T RandomAt<T>(this System.Collections.Generic.IEnumerable<T> source)
        {
            // The source is enumerated twice, once to count and once to fetch the element; an
            // empty source yields default(T).
            var count = source.Count();
            if (count.Equals(0)) return default(T);
            var idx = RandomRange(0, count - 1);
            return source.ElementAt(idx);
        }

        public static System.Collections.Generic.IEnumerable<T> Shuffle<T>(this System.Collections.Generic.IEnumerable<T> source)
        {
            // Fisher–Yates on a copied array. Because this is an iterator, the copy and shuffle
            // run again on each enumeration, so enumerating the result twice gives two independent
            // orders and uses extra random draws.
            var elements = source.ToArray();
            for( var i = elements.Length - 1; i > 0; i--)
            {
                var swapIndex = RandomRange(0, i);
                (elements[swapIndex], elements[i]) = (elements[i], elements[swapIndex]);
            }
            foreach(var element in elements)
            {
                yield return element;
            }
        }
    }
}
