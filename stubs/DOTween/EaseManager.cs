// Stand-in for DOTween's EaseManager: the Penner easing equations on a normalized time (DG.Tweening.Core.Easing).
using System;
using UnityEngine;

namespace DG.Tweening
{
    static class EaseManager
    {
        const float Overshoot = 1.70158f, Pi = (float)Math.PI;

        static float Pow(float a, float b) => (float)Math.Pow(a, b);
        static float Sin(float a) => (float)Math.Sin(a);
        static float Sqrt(float a) => (float)Math.Sqrt(Math.Max(a, 0f));
        static float In(float t, float p) => Pow(t, p);
        static float Out(float t, float p) => 1f - Pow(1f - t, p);
        static float InOut(float t, float p) => t < 0.5f ? Pow(2f, p - 1f) * Pow(t, p) : 1f - Pow(2f - 2f * t, p) / 2f;
        static float Elastic(float t, float period) => -Pow(2f, 10f * (t - 1f)) * Sin((t - 1f - period / 4f) * 2f * Pi / period);
        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }

        /// <summary>Eased value for t in 0..1 (0 at the start, 1 at the end; Back/Elastic overshoot). Unset is OutQuad.</summary>
        internal static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Pi / 2f);
                case Ease.OutSine: return Sin(t * Pi / 2f);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Pi * t) - 1f);
                case Ease.InQuad: return In(t, 2); case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3); case Ease.OutCubic: return Out(t, 3); case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4); case Ease.OutQuart: return Out(t, 4); case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5); case Ease.OutQuint: return Out(t, 5); case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo: return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - Sqrt(1f - t * t);
                case Ease.OutCirc: return Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc: return t < 0.5f ? (1f - Sqrt(1f - 4f * t * t)) / 2f : (Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                case Ease.InElastic: return t <= 0f ? 0f : t >= 1f ? 1f : Elastic(t, 0.3f);
                case Ease.OutElastic: return t <= 0f ? 0f : t >= 1f ? 1f : 1f - Elastic(1f - t, 0.3f);
                case Ease.InOutElastic: return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Elastic(2f * t, 0.45f) / 2f : 1f - Elastic(2f - 2f * t, 0.45f) / 2f;
                // Back overshoot (1.70158) and the Elastic periods (0.3, or 0.45 for InOut) are
                // fixed here. DOTween takes overshoot or amplitude and period from each tween's
                // SetEase arguments and uses such values only as defaults.
                case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack: { t -= 1f; return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f; }
                case Ease.InOutBack:
                {
                    const float s = Overshoot * 1.525f;
                    t *= 2f;
                    if (t < 1f) return t * t * ((s + 1f) * t - s) / 2f;
                    t -= 2f; return (t * t * ((s + 1f) * t + s) + 2f) / 2f;
                }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                case Ease.INTERNAL_Zero: return 1f;
                case Ease.INTERNAL_Custom:
                {
                    var keys = curve?.keys;
                    return keys == null || keys.Length == 0 ? t : curve.Evaluate(keys[keys.Length - 1].time * t);
                }
                default: return Out(t, 2);
            }
        }
    }
}
