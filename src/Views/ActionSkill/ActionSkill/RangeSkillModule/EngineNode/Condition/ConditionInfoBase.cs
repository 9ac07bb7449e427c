/*
 * Base for condition infos: subclasses supply Clone, and GetId returns the hash code, which
 * NodePathCondition reuses as its own id.
 */
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    public abstract class ConditionInfoBase:IConditionInfo
    {
        public abstract IConditionInfo Clone();
        public int GetId() => GetHashCode();
    }
}
