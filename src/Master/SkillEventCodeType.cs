namespace Master
{
    /// <summary>
    /// Which event list of an action skill to run (ActionSkillTemplate.GetSkillEvents).
    /// </summary>
    public enum SkillEventCodeType
    {
        PlaySkillEventCode,
        OnHitPlaySkillEventCode,
        OnHitSkillEventCode,
    }
}
