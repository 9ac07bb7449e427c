/*
 * An int setting that is either a fixed number or a random draw, chosen by isRandom_. The
 * inspector shows only the active choice.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

namespace Common.MultiAttributeValue
{
    public abstract class MultiAttributeInt : IMultiAttributeValue<int>
    {
        public abstract int Value { get; }
    }

    [Serializable]
    public class MultiAttributeIntFactory : IMultiAttributeValue<int>
    {
        [SerializeField, Label("Random"), AllowNesting]
        public bool isRandom_;
        [SerializeField, Label("固定値"), HideIf(nameof(isRandom_)), AllowNesting]
        private FixInt fixInt_;
        [SerializeField, Label("ランダム値"), ShowIf(nameof(isRandom_)), AllowNesting]
        private RandomInt randomInt_;

        /// <summary>
        /// On the random branch, every read of Value draws a new number, so two reads can differ.
        /// </summary>
        public int Value => isRandom_ ? randomInt_.Value : fixInt_.Value;
    }

    [Serializable]
    internal class FixInt : MultiAttributeInt
    {
        [SerializeField, Label("Value"), AllowNesting]
        private int value_;

        public override int Value => value_;

        public FixInt(int value)
        {
            value_ = value;
        }
    }

    [Serializable]
    internal class RandomInt : MultiAttributeInt
    {
        [SerializeField, Label("Min"), AllowNesting]
        private int min_;
        [SerializeField, Label("Max"), AllowNesting]
        private int max_;

        /// <summary>
        /// Unity's int Range excludes max: a min of 1 and a max of 4 yield 1, 2 or 3, never 4.
        /// </summary>
        public override int Value => UnityEngine.Random.Range(min_, max_);

        public RandomInt(int min, int max)
        {
            min_ = min;
            max_ = max;
        }
    }
}
