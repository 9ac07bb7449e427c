namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.ICloneable
{
    /// <summary>
    /// Engine data that can make a deep copy of itself typed as T.
    /// </summary>
    public interface IRangeSkillEngineCloneable<T>
    {
        T Clone();
    }
}
