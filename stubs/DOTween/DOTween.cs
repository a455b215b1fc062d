// Stand-in for DOTween's entry points: DOTween.To/Sequence, the Transform shortcuts and the tween settings extensions.
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make<float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make<int, NoOptions>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));
        }

        public static TweenerCore<long, long, NoOptions> To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return Make<long, NoOptions>(getter, setter, endValue, duration, (a, b, t) => (long)Math.Round(a + (b - a) * (double)t));
        }

        public static Sequence Sequence() { return TweenLoop.Add(new Sequence()); }

        internal static TweenerCore<Vector3, Vector3, NoOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, Transform target)
        {
            var t = Make<Vector3, NoOptions>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
            t.target = target;
            return t;
        }

        static TweenerCore<T, T, O> Make<T, O>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            return TweenLoop.Add(new TweenerCore<T, T, O>(getter, setter, endValue, duration, lerp));
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Here and in the other move shortcuts the snapping argument is ignored; DOTween rounds
        /// the values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => t.position, v => t.position = v, endValue, duration, t);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => t.localPosition, v => t.localPosition = v, endValue, duration, t);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => t.localPosition, v => { Vector3 p = t.localPosition; p.x = v.x; t.localPosition = p; },
                new Vector3(endValue, 0f, 0f), duration, t);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => t.localPosition, v => { Vector3 p = t.localPosition; p.y = v.y; t.localPosition = p; },
                new Vector3(0f, endValue, 0f), duration, t);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return DOTween.To(() => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration, t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // A Sequence ignores the ease in this stub, while DOTween eases a whole Sequence too.
            if (t is Tweener tw) { tw.ease = ease; tw.easeCurve = null; }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t is Tweener tw) tw.easeCurve = animCurve;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
    }
}
