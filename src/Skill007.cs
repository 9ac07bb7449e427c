/*
 * A skill-set task with the skill icon, keyed in master data by its class name.
 */
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.BehaviorDesigner;

[TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/Skill.png")]
public class Skill007 : SkillSetBase
{
    protected override string GetSetKey()
    {
        return GetType().Name;
    }
}
