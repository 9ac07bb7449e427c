// Stand-in for the single-file EasingFunction library (Penner easing curves by name), as the game imports it: namespace EasingFunction.
using System;

namespace EasingFunction
{
    public enum Ease
    {
        EaseInQuad = 0, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic, EaseInQuart, EaseOutQuart, EaseInOutQuart,
        EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInSine, EaseOutSine, EaseInOutSine, EaseInExpo, EaseOutExpo, EaseInOutExpo,
        EaseInCirc, EaseOutCirc, EaseInOutCirc, Linear, Spring, EaseInBounce, EaseOutBounce, EaseInOutBounce,
        EaseInBack, EaseOutBack, EaseInOutBack, EaseInElastic, EaseOutElastic, EaseInOutElastic,
    }

    /// <summary>An easing curve: the value between start and end at value (0..1).</summary>
    public delegate float Function(float start, float end, float value);

    public static class Easing
    {
        const float Pi = (float)Math.PI;

        /// <summary>
        /// Every Ease value, even one outside the enum, yields a function here, and unknown ones
        /// run linear without clamping. The library's GetEasingFunction returns null for a value it
        /// has no case for.
        /// </summary>
        public static Function GetEasingFunction(Ease ease) => (start, end, value) => Evaluate(ease, start, end, value);

        public static float Evaluate(Ease ease, float start, float end, float value)
        {
            if (ease == Ease.Linear) value = Math.Clamp(value, 0f, 1f);
            return start + (end - start) * Normalized(ease, value);
        }

        static float Pow(float a, float b) => (float)Math.Pow(a, b);
        static float Sin(float a) => (float)Math.Sin(a);
        static float Sqrt(float a) => (float)Math.Sqrt(a);
        static float InOut(float t, float p) => t < 0.5f ? Pow(2f, p - 1f) * Pow(t, p) : 1f - Pow(2f - 2f * t, p) / 2f;
        static float Elastic(float t, float p) => -Pow(2f, 10f * (t - 1f)) * Sin((t - 1f - p / 4f) * 2f * Pi / p);
        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }

        /// <summary>The curve for start 0 and end 1.</summary>
        static float Normalized(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.EaseInQuad: return t * t;
                case Ease.EaseOutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.EaseInOutQuad: return InOut(t, 2);
                case Ease.EaseInCubic: return Pow(t, 3);
                case Ease.EaseOutCubic: return 1f - Pow(1f - t, 3);
                case Ease.EaseInOutCubic: return InOut(t, 3);
                case Ease.EaseInQuart: return Pow(t, 4);
                case Ease.EaseOutQuart: return 1f - Pow(1f - t, 4);
                case Ease.EaseInOutQuart: return InOut(t, 4);
                case Ease.EaseInQuint: return Pow(t, 5);
                case Ease.EaseOutQuint: return 1f - Pow(1f - t, 5);
                case Ease.EaseInOutQuint: return InOut(t, 5);
                case Ease.EaseInSine: return 1f - (float)Math.Cos(t * Pi / 2f);
                case Ease.EaseOutSine: return Sin(t * Pi / 2f);
                case Ease.EaseInOutSine: return -0.5f * ((float)Math.Cos(Pi * t) - 1f);
                case Ease.EaseInExpo: return Pow(2f, 10f * (t - 1f));
                case Ease.EaseOutExpo: return 1f - Pow(2f, -10f * t);
                case Ease.EaseInOutExpo: return t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.EaseInCirc: return 1f - Sqrt(1f - t * t);
                case Ease.EaseOutCirc: return Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.EaseInOutCirc: return t < 0.5f ? (1f - Sqrt(1f - 4f * t * t)) / 2f : (Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                case Ease.Spring:
                    t = Math.Clamp(t, 0f, 1f);
                    return (Sin(t * Pi * (0.2f + 2.5f * t * t * t)) * Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
                case Ease.EaseInBounce: return 1f - OutBounce(1f - t);
                case Ease.EaseOutBounce: return OutBounce(t);
                case Ease.EaseInOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                case Ease.EaseInBack: return t * t * ((s + 1f) * t - s);
                case Ease.EaseOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.EaseInOutBack:
                    t *= 2f;
                    if (t < 1f) return t * t * ((s * 1.525f + 1f) * t - s * 1.525f) / 2f;
                    t -= 2f; return (t * t * ((s * 1.525f + 1f) * t + s * 1.525f) + 2f) / 2f;
                case Ease.EaseInElastic: return t <= 0f ? 0f : t >= 1f ? 1f : Elastic(t, 0.3f);
                case Ease.EaseOutElastic: return t <= 0f ? 0f : t >= 1f ? 1f : 1f - Elastic(1f - t, 0.3f);
                case Ease.EaseInOutElastic: return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Elastic(2f * t, 0.45f) / 2f : 1f - Elastic(2f - 2f * t, 0.45f) / 2f;
                default: return t;
            }
        }
    }
}
