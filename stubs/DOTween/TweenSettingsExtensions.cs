// Replacement for DOTween (DG.Tweening): chained settings of tweens and building of sequences.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.curve = animCurve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t, null, t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Add(null, null, interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(null, callback, 0f);
            return s;
        }
    }
}
