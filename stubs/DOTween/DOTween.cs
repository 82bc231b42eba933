// Stand-in for DOTween (DG.Tweening): tweens advanced by Engine.Frame through DOTween.Tick; plain, not the real library.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, InCubic, OutQuad, InOutQuint, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool independent, started, dead;
        internal Object target;
        internal Action startup;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        internal bool TargetGone { get { return (object)target != null && !target; } }

        // Advances by dt; returns the time left over once complete, or -1 while still running.
        internal virtual float Step(float dt)
        {
            if (!started) { started = true; startup?.Invoke(); }
            elapsed += dt;
            float total = loops < 0 ? float.PositiveInfinity : duration * loops;
            bool done = elapsed >= total;
            if (apply != null)
            {
                int loop = done ? loops - 1 : (int)(elapsed / duration);
                float f = done || duration <= 0 ? 1 : (elapsed - loop * duration) / duration;
                if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
                apply(Eval(ease, f));
            }
            if (!done) return -1;
            Complete();
            return elapsed - total;
        }

        internal void Complete()
        {
            dead = true;
            if (onComplete == null) return;
            try { onComplete(); }
            catch (Exception e) { Debug.LogWarning("A tween callback threw: " + e); }
        }

        static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.InCubic: return t * t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InOutQuint: return t < 0.5f ? 16 * t * t * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 5) / 2;
                case Ease.OutBack: { const float s = 1.70158f; t -= 1; return t * t * ((s + 1) * t + s) + 1; }
                default: return t;
            }
        }
    }

    public class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add(t);
            return this;
        }

        /// <summary>
        /// Plays its items once each, in order, passing leftover time on to the next item. The
        /// sequence's own loops and ease are never applied here, whereas DOTween applies SetLoops
        /// and SetEase to a whole sequence.
        /// </summary>
        internal override float Step(float dt)
        {
            started = true;
            while (index < items.Count)
            {
                var t = items[index];
                if (!t.dead && !t.TargetGone)
                {
                    float left;
                    try { left = t.Step(dt); } catch { left = 0; }
                    if (left < 0) return -1;
                    dt = left;
                }
                index++;
            }
            Complete();
            return dt;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { Engine.OnReset += () => tweens.Clear(); }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        internal static Tweener Make<V>(DOGetter<V> getter, DOSetter<V> setter, V end, float duration, Func<V, V, float, V> lerp)
        {
            var t = new Tweener { duration = duration };
            V start = default;
            t.startup = () => start = getter();
            t.apply = f => setter(lerp(start, end, f));
            return Add(t);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        { return Make(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f); }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        { return Make(getter, setter, endValue, duration, Vector2.LerpUnclamped); }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        { return Make(getter, setter, endValue, duration, Color.LerpUnclamped); }

        public static Sequence Sequence() { return Add(new Sequence { ease = Ease.Linear }); }

        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.dead) continue;
                if (t.TargetGone) { t.dead = true; continue; }
                try { t.Step(t.independent ? unscaledDeltaTime : deltaTime); }
                catch { t.dead = true; } // safe mode: a tween whose target broke is killed silently
            }
            tweens.RemoveAll(t => t.dead);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Add(new Tween { duration = delay, ease = Ease.Linear, independent = ignoreTimeScale, onComplete = callback });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
    }

    public static class ShortcutExtensions
    {
        // A tween of the transform, killed once the transform is destroyed.
        static Tweener On(Transform tr, Tweener t) { t.target = tr; return t; }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        { return On(target, DOTween.Make(() => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped)); }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        { return On(target, DOTween.To(() => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration)); }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        { return On(target, DOTween.To(() => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration)); }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        { return On(target, DOTween.To(() => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration)); }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        { return On(target, DOTween.Make(() => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped)); }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        { return Rot(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, mode); }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        { return Rot(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration, mode); }

        // Interpolates euler angles; Fast takes the shortest way per axis, FastBeyond360 the raw difference.
        static Tweener Rot(Transform tr, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, RotateMode mode)
        {
            return On(tr, DOTween.Make(g, s, end, d, (a, b, f) =>
            {
                var c = b - a;
                if (mode == RotateMode.Fast) c = new Vector3(Short(c.x), Short(c.y), Short(c.z));
                return a + c * f;
            }));
        }

        static float Short(float x)
        {
            x %= 360;
            return x > 180 ? x - 360 : x < -180 ? x + 360 : x;
        }
    }
}
