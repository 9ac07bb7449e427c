/*
 * A skill-set task with the skill icon, keyed in master data by its class name.
 */
using Quabetro.BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;

[TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/Skill.png")]
public class SkillAmbush : SkillSetBase
{
    protected override string GetSetKey()
    {
        return GetType().Name;
    }
}
