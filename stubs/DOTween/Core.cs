// Stand-in for DOTween's getter/setter delegates, TweenerCore and plugin options (DG.Tweening.Core, DG.Tweening.Plugins.Options).
using System;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Tweens a value read by getter and written by setter from startValue (read when the tween starts) to endValue.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        readonly Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> m_Evaluate;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> evaluate)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; m_Evaluate = evaluate;
        }

        internal override void Startup() => startValue = (T2)(object)getter();
        internal override void Apply(float progress) => setter(m_Evaluate(this, progress));
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { public bool snapping; }
    public struct VectorOptions { public AxisConstraint axisConstraint; public bool snapping; }
    public struct ColorOptions { public bool alphaOnly; }
}
