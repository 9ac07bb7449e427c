/*
 * An int property that rolls afresh on each Value read. The int form of UnityEngine.Random.Range
 * excludes Max, so Min 1 and Max 4 yield 1, 2 or 3, and equal bounds always return Min.
 */
using System;
using UnityEngine;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty
{
    [Serializable]
    public class RandomInt : IRangeSkillEngineInt, IRandomProperty<int>
    {
        [SerializeField] private int min_;
        [SerializeField] private int max_;
        public int Min
        {
            get => min_;
            set => min_ = value;
        }
        public int Max
        {
            get => max_;
            set => max_ = value;
        }
        public int Value => UnityEngine.Random.Range(Min, Max);
        public RandomInt(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }
}
