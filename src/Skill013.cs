/*
 * A skill-set task that reads the action set keyed by its class name.
 */
using Quabetro.BehaviorDesigner;

public class Skill013 : SkillSetBase
{
    protected override string GetSetKey()
    {
        return GetType().Name;
    }
}
