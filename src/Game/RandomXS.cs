using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Xorshift random numbers: the same seed always gives the same sequence, so draws made from a
    /// saved seed repeat.
    /// </summary>
    public class RandomXS
    {
        uint state_;

        public RandomXS(int seed)
        {
            state_ = (uint)seed;
            if (state_ == 0) state_ = 2463534242u;
        }

        uint next()
        {
            state_ ^= state_ << 13;
            state_ ^= state_ >> 17;
            state_ ^= state_ << 5;
            return state_;
        }

        /// <summary>
        /// min to max - 1; min when the range is empty.
        /// </summary>
        public int RangeInt(int min, int maxExclusive)
        {
            if (maxExclusive <= min) return min;
            return min + (int)(next() % (uint)(maxExclusive - min));
        }

        /// <summary>
        /// Draws one element at random and takes it out of the list; default for an empty list.
        /// </summary>
        public T Lots<T>(ref List<T> list)
        {
            if (list == null || list.Count == 0) return default;
            var i = RangeInt(0, list.Count);
            var picked = list[i];
            list.RemoveAt(i);
            return picked;
        }
    }
}
