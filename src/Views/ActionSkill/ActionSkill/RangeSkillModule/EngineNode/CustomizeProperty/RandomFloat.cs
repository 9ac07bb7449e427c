/*
 * A float property that rolls a new number on every Value read, using UnityEngine.Random.Range.
 * The float form of Range includes both ends, so Min 1 and Max 2 can yield 1, 2 or anything
 * between.
 */
using System;
using UnityEngine;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty
{
    [Serializable]
    public class RandomFloat : IRangeSkillEngineFloat, IRandomProperty<float>
    {
        [SerializeField] private float min_;
        [SerializeField] private float max_;
        public float Min
        {
            get => min_;
            set => min_ = value;
        }
        public float Max
        {
            get => max_;
            set => max_ = value;
        }
        public float Value => UnityEngine.Random.Range(Min, Max);
        public RandomFloat(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}
