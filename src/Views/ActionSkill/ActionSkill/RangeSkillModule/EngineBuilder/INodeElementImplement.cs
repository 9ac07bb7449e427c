using System;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder
{
    /// <summary>
    /// Saved node data that names the runtime class built from it (see INodeElementImplement&lt;T&gt;).
    /// </summary>
    public interface INodeElementImplement
    {
        Type ImplementType { get; }
    }
}
