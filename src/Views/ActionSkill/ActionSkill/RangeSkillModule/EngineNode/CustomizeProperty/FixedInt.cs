/*
 * An int property that returns one stored number. [SerializeField] lets Unity save the private
 * value_, and SetValue replaces it.
 */
using System;
using UnityEngine;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty
{
    [Serializable]
    public class FixedInt : IRangeSkillEngineInt
    {
        [SerializeField] private int value_;
        public int Value => value_;
        public void SetValue(int value)=> value_ = value;
        public FixedInt(int value)
        {
            value_ = value;
        }
    }
}
