/*
 * Behavior Designer shared variable holding a list of ActionSkillData; implicit conversion wraps
 * the given list instance without copying it.
 */
using System.Collections.Generic;
using System;
using BehaviorDesigner.Runtime;
using Quabetro.BehaviorDesigner;

[Serializable]
public class SharedActionSkillSets : SharedVariable<List<ActionSkillData>>
{
    public static implicit operator SharedActionSkillSets(List<ActionSkillData> value) { return new SharedActionSkillSets { mValue = value }; }
}
