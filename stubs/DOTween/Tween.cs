// Stand-in for DOTween's tween types (Tween, Tweener, Sequence, TweenerCore), its eases and the loop that plays them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct NoOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T pNewValue);

    public class TweenerCore<T1, T2, TOptions> : Tweener
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly T2 endValue;
        readonly Func<T1, T2, float, T1> lerp;
        T1 startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; this.lerp = lerp;
        }

        internal override void Startup() { startValue = getter(); }
        internal override void Apply(float easedTime) { setter(lerp(startValue, endValue, easedTime)); }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist in this stub; DOTween also has others, such as the Back, Elastic and
    /// Bounce families.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public abstract class Tween
    {
        public object target;
        internal bool killed, inSequence, isIndependentUpdate;
        internal TweenCallback onUpdate, onComplete;

        public bool IsPlaying() { return !killed; }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Complete(); else Die();
        }

        internal virtual void Die() { killed = true; }

        // Advances by dt: returns -1 while running, else the time left over after it ended.
        internal abstract float Step(float dt);

        // Jumps to the end, fires the callbacks and dies.
        internal abstract void Complete();

        protected void Finish()
        {
            killed = true;
            onUpdate?.Invoke();
            onComplete?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        bool started;

        internal abstract void Startup();
        internal abstract void Apply(float easedTime);

        internal override float Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { killed = true; return 0f; }
            if (!started) { started = true; Startup(); }
            elapsed += dt;
            if (elapsed + 1e-4f < duration) // the tolerance absorbs float drift of summed frame steps
            {
                Apply(Eval(elapsed / duration));
                onUpdate?.Invoke();
                return -1f;
            }
            float left = Math.Max(0f, elapsed - duration);
            Complete();
            return left;
        }

        internal override void Complete()
        {
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            if (!started) { started = true; Startup(); }
            elapsed = duration;
            Apply(Eval(1f));
            Finish();
        }

        float Eval(float t)
        {
            if (easeCurve != null) return easeCurve.Evaluate(t);
            float u = 1f - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return 0.5f * (1f - (float)Math.Cos(t * Math.PI));
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - u * u * u;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * u * u * u;
                default: return 1f - u * u; // OutQuad, DOTween's default ease
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int current;

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            items.Add(t);
            return this;
        }

        internal override float Step(float dt)
        {
            while (current < items.Count)
            {
                Tween t = items[current];
                float left = t.killed ? dt : t.Step(dt);
                if (left < 0f) break;
                dt = left;
                current++;
            }
            if (current < items.Count) { onUpdate?.Invoke(); return -1f; }
            Finish();
            return dt;
        }

        internal override void Complete()
        {
            for (; current < items.Count; current++) items[current].Kill(true);
            Finish();
        }

        internal override void Die()
        {
            base.Die();
            foreach (Tween t in items) t.Die();
        }
    }

    // Plays every live tween once a frame, on scaled time or, after SetUpdate(true), unscaled time.
    static class TweenLoop
    {
        static readonly List<Tween> live = new List<Tween>();

        static TweenLoop()
        {
            Engine.Updating += Tick;
            Engine.Resetting += () => { foreach (Tween t in live) t.killed = true; live.Clear(); };
        }

        internal static T Add<T>(T t) where T : Tween { live.Add(t); return t; }

        static void Tick()
        {
            foreach (Tween t in live.ToArray())
                if (!t.killed && !t.inSequence) t.Step(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            live.RemoveAll(t => t.killed || t.inSequence);
        }
    }
}
