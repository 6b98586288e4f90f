// Replacement for DOTween (DG.Tweening): the Transform shortcuts the game calls and control by target.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.position, k => target.position = from + (endValue - from) * k);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            var from = 0f;
            return new Tweener(target, duration, () => from = target.position.y, k =>
            {
                var p = target.position;
                p.y = from + (endValue - from) * k;
                target.position = p;
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localPosition, k => target.localPosition = from + (endValue - from) * k);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            var from = 0f;
            return new Tweener(target, duration, () => from = target.localPosition.z, k =>
            {
                var p = target.localPosition;
                p.z = from + (endValue - from) * k;
                target.localPosition = p;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localScale, k => target.localScale = from + (endValue - from) * k);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            var from = Quaternion.identity;
            var to = Quaternion.identity;
            return new Tweener(target, duration, () =>
            {
                from = target.rotation;
                to = Quaternion.LookRotation(towards - target.position);
            }, k => target.rotation = Quaternion.Lerp(from, to, k));
        }

        /// <summary>
        /// The mode argument is ignored in this stub: the rotation always lerps from the start
        /// rotation to Quaternion.Euler(endValue) the shortest way, unlike DOTween, which honors
        /// RotateMode, so FastBeyond360 with an end of (0, 360, 0) spins a full turn there but not
        /// here.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            var from = Quaternion.identity;
            var to = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
            return new Tweener(target, duration, () => from = target.rotation, k => target.rotation = Quaternion.Lerp(from, to, k));
        }

        /// <summary>
        /// The randomness argument is ignored here, and offsets come from a System.Random seeded
        /// with vibrato, so every run shakes the same way, unlike DOTween, which uses randomness to
        /// vary the shake direction.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            var from = Vector3.zero;
            var offset = Vector3.zero;
            var shake = -1;
            var random = new System.Random(vibrato);
            return new Tweener(target, duration, () => from = target.localPosition, k =>
            {
                if (k >= 1f)
                {
                    target.localPosition = from;
                    return;
                }
                var step = (int)(k * vibrato * duration);
                if (step != shake)
                {
                    shake = step;
                    offset = new Vector3(Next(random), Next(random), Next(random)) * strength;
                }
                var p = from + offset * (fadeOut ? 1f - k : 1f);
                target.localPosition = snapping ? new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z)) : p;
            }).SetEase(Ease.Linear);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.ForTarget(target, t => t.Kill(complete));
        }

        public static int DOPause(this Component target)
        {
            return TweenRunner.ForTarget(target, t => t.playing = false);
        }

        public static int DOPlay(this Component target)
        {
            return TweenRunner.ForTarget(target, t => t.playing = true);
        }

        public static int DOTogglePause(this Component target)
        {
            return TweenRunner.ForTarget(target, t => t.playing = !t.playing);
        }

        private static float Next(System.Random random)
        {
            return (float)(random.NextDouble() * 2 - 1);
        }
    }
}
