/*
 * A float setting that is either a fixed number or a random draw, chosen by isRandom_. In the
 * inspector, ShowIf and HideIf show only the active choice.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

namespace Common.MultiAttributeValue
{
    public abstract class MultiAttributeFloat : IMultiAttributeValue<float>
    {
        public abstract float Value { get; }
    }

    [Serializable]
    public class MultiAttributeFloatFactory : IMultiAttributeValue<float>
    {
        [SerializeField, Label("Random"), AllowNesting]
        private bool isRandom_;
        [SerializeField, Label("固定値"), HideIf(nameof(isRandom_)), AllowNesting]
        private FixedFloat fixFloat_;
        [SerializeField, Label("ランダム値"), ShowIf(nameof(isRandom_)), AllowNesting]
        private RandomFloat randomFloat;

        /// <summary>
        /// On the random branch, each read of Value draws a new number, so a caller that needs one
        /// value per use must read it once and keep it.
        /// </summary>
        public float Value => isRandom_ ? randomFloat.Value : fixFloat_.Value;
    }

    [Serializable]
    internal class FixedFloat : MultiAttributeFloat
    {
        [SerializeField, Label("Value"), AllowNesting]
        private float value_;

        public override float Value => value_;

        public FixedFloat(float value)
        {
            value_ = value;
        }
    }

    [Serializable]
    internal class RandomFloat : MultiAttributeFloat
    {
        [SerializeField, Label("Min"), AllowNesting]
        private float min_;
        [SerializeField, Label("Max"), AllowNesting]
        private float max_;

        /// <summary>
        /// Unity's float Range includes both ends: a min of 1 and a max of 2 can yield any value
        /// from 1 to 2.
        /// </summary>
        public override float Value => UnityEngine.Random.Range(min_, max_);

        public RandomFloat(float min, float max)
        {
            min_ = min;
            max_ = max;
        }
    }
}
