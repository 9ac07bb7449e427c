using System.Threading;
using Cysharp.Threading.Tasks;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.ICloneable;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    /// <summary>
    /// Saved settings of one path condition; ConditionInfoBase implements it.
    /// </summary>
    public interface IConditionInfo : IDistinguishableElement, IRangeSkillEngineCloneable<IConditionInfo> { }

    /// <summary>
    /// Runtime condition of a node path: true when it passed, false when it was cancelled.
    /// </summary>
    public interface ICondition : IDistinguishableElement
    {
        UniTask<bool> WaitConditionCheckEnd(CancellationToken cancel);
    }
}
