using System.Threading;
using Cysharp.Threading.Tasks;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.ICloneable;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty
{
    /// <summary>
    /// The unit a wait is counted in (stored in saved data).
    /// </summary>
    public enum RangeSkillEngineTimeType
    {
        Frame = 0,
        Second = 1,
    }

    /// <summary>
    /// A wait of some length (RangeSkillEngineFrame, RangeSkillEngineSecond).
    /// </summary>
    public interface IRangeSKillEngineTime : IRangeSkillEngineCloneable<IRangeSKillEngineTime>
    {
        RangeSkillEngineTimeType TimeType { get; }
        UniTask Delay(CancellationToken ct);
    }

    /// <summary>
    /// A float setting, fixed or drawn anew on each read.
    /// </summary>
    public interface IRangeSkillEngineFloat
    {
        float Value { get; }
    }

    /// <summary>
    /// An int setting, fixed or drawn anew on each read.
    /// </summary>
    public interface IRangeSkillEngineInt
    {
        int Value { get; }
    }

    /// <summary>
    /// A setting drawn at random between Min and Max.
    /// </summary>
    public interface IRandomProperty<T>
    {
        T Min { get; set; }
        T Max { get; set; }
    }
}
