/*
 * A float property whose Value is whatever was passed to the constructor or last given to
 * SetValue, with no randomness.
 */
using System;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty
{
    [Serializable]
    public class FixedFloat : IRangeSkillEngineFloat
    {
        private float value_;
        public float Value => value_;
        public FixedFloat(float value)
        {
            value_ = value;
        }
        public void SetValue(float value) => value_ = value;
    }
}
