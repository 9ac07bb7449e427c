using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.ICloneable;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    /// <summary>
    /// Saved settings of one process; INodePathProcessInfo&lt;R&gt; is the base every info derives from.
    /// </summary>
    public interface INodePathProcessInfo : IDistinguishableElement, IRangeSkillEngineCloneable<INodePathProcessInfo>
    {
        bool NeedWait { get; set; }
    }

    /// <summary>
    /// Marks the result a process stores on its info when it ends.
    /// </summary>
    public interface INodePathProcessResult { }

    /// <summary>
    /// Marks the kinds of fade GameObjectFade can run (AlphaFadeInfo, ScaleFadeInfo).
    /// </summary>
    public interface IFadeTypeInfo { }
}
