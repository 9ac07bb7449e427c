namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.RangeSkillEngineData
{
    /// <summary>
    /// A skill component that can export its behaviour as an engine graph.
    /// </summary>
    public interface IRangeSkillData
    {
        global::Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder.EngineBuilder.BuildInfo GetBuildInfo();
    }
}
