namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement
{
    /// <summary>
    /// An engine element the editor can tell apart by id (the ids an IHashCodeElementCollection lists).
    /// </summary>
    public interface IDistinguishableElement
    {
        int GetId();
    }
}
