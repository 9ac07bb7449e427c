// Stand-in for DOTween's entry class and its extension methods: settings, control and the Transform shortcuts src calls (DG.Tweening).
using System;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (t, p) =>
            {
                float v = t.startValue + (t.endValue - t.startValue) * p;
                return t.plugOptions.snapping ? Mathf.Round(v) : v;
            });

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (t, p) =>
            {
                var o = t.plugOptions;
                var v = Vector3.LerpUnclamped(t.startValue, t.endValue, p);
                if (o.axisConstraint != AxisConstraint.None)
                {
                    var s = t.startValue;
                    v = new Vector3(o.axisConstraint == AxisConstraint.X ? v.x : s.x, o.axisConstraint == AxisConstraint.Y ? v.y : s.y, o.axisConstraint == AxisConstraint.Z ? v.z : s.z);
                }
                return o.snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
            });

        /// <summary>
        /// Vector4 tweens ignore plugOptions here, so axis constraints and snapping have no effect,
        /// whereas DOTween's Vector4 plugin applies both.
        /// </summary>
        public static TweenerCore<Vector4, Vector4, VectorOptions> To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration) =>
            new TweenerCore<Vector4, Vector4, VectorOptions>(getter, setter, endValue, duration, (t, p) => t.startValue + (t.endValue - t.startValue) * p);

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, (t, p) =>
            {
                var v = Color.LerpUnclamped(t.startValue, t.endValue, p);
                if (t.plugOptions.alphaOnly) { var c = t.getter(); c.a = v.a; return c; }
                return v;
            });

        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            var t = To(getter, setter, new Color(0f, 0f, 0f, endValue), duration);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        public static Sequence Sequence() => new Sequence();
    }

    /// <summary>
    /// These setters write to the tween whatever its state and throw on a null tween. DOTween
    /// returns a null or inactive tween unchanged, and it ignores several of these settings once
    /// the tween is nested in a Sequence or has started.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; t.customEase = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.easeType = Ease.INTERNAL_Custom; t.customEase = animCurve; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t) where T : Tween => t.SetAutoKill(true);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) => s.Add(t, s.duration);
        public static Sequence Join(this Sequence s, Tween t) => s.Add(t, s.LastAt);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(t, atPosition);
        public static Sequence AppendInterval(this Sequence s, float interval) => s.AddInterval(interval);
    }

    /// <summary>Control of top-level tweens; tweens nested in a Sequence are controlled through it and ignore these.</summary>
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            if (complete) t.Complete();
            t.DoKill();
        }
        public static T Play<T>(this T t) where T : Tween { if (t.active && !t.isComplete && t.sequenceParent == null) t.isPlaying = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t.active && t.sequenceParent == null) t.isPlaying = false; return t; }
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t.active && t.isPlaying;
        public static bool IsComplete(this Tween t) => t.active && t.isComplete;
    }

    public static class ShortcutExtensions
    {
        static T Target<T>(T t, object target) where T : Tween { t.target = target; return t; }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration);
            t.plugOptions = new VectorOptions { axisConstraint = AxisConstraint.Y, snapping = snapping };
            return Target(t, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Target(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);

        /// <summary>Turns the transform to look at a point; with an axis constraint only that Euler angle changes.</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            Quaternion from = default, to = default;
            var t = DOTween.To(() =>
            {
                from = target.rotation;
                var look = Quaternion.LookRotation(towards - target.position, up ?? Vector3.up).eulerAngles;
                var e = from.eulerAngles;
                if (axisConstraint == AxisConstraint.X) look = new Vector3(look.x, e.y, e.z);
                else if (axisConstraint == AxisConstraint.Y) look = new Vector3(e.x, look.y, e.z);
                else if (axisConstraint == AxisConstraint.Z) look = new Vector3(e.x, e.y, look.z);
                to = Quaternion.Euler(look);
                return 0f;
            }, p => target.rotation = Quaternion.SlerpUnclamped(from, to, p), 1f, duration);
            return Target(t, target);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);

        /// <summary>
        /// Moves localPosition through vibrato-per-second random offsets around the start (each roughly opposite the last,
        /// turned by up to randomness degrees), scaled by strength per axis and shrinking to nothing when fadeOut, then
        /// back to the start.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var points = new Vector3[n + 1];
            var dir = RandomDirection();
            for (int i = 1; i < n; i++)
            {
                var axis = Vector3.Cross(dir, RandomDirection()).normalized;
                dir = axis == Vector3.zero ? -dir : Quaternion.AngleAxis(Random.Range(-randomness, randomness), axis) * -dir;
                points[i] = Vector3.Scale(dir, strength) * (fadeOut ? 1f - (float)i / n : 1f);
            }
            var t = new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localPosition, x => target.localPosition = x, Vector3.zero, duration, (tw, p) =>
            {
                float f = Mathf.Clamp01(p - (float)Math.Floor(p)) * n;
                int i = Math.Min((int)f, n - 1);
                var v = tw.startValue + Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
                return tw.plugOptions.snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
            });
            t.plugOptions.snapping = snapping;
            t.easeType = Ease.Linear;
            return Target(t, target);
        }

        static Vector3 RandomDirection()
        {
            float z = Random.Range(-1f, 1f), a = Random.Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
            return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
        }

        /// <summary>Kills the top-level tweens made on this target by the shortcuts; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var found = TweenManager.Playing().Where(t => t.active && t.sequenceParent == null && ReferenceEquals(t.target, target)).ToList();
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }
    }
}
