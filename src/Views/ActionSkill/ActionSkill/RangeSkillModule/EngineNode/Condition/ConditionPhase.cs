namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    /// <summary>
    /// Progress of a node path condition: not started, waiting for its check, passed, or cancelled.
    /// </summary>
    public enum ConditionPhase
    {
        Ready,
        Wait,
        Pass,
        Cancled,
    }
}
