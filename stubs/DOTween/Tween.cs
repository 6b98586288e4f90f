// Replacement for DOTween (DG.Tweening): a tween's time, loops, ease and completion on the engine's frame clock.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool ignoreTimeScale;
        internal bool active = true;
        internal bool playing = true;
        internal bool nested;
        internal float elapsed;
        internal TweenCallback onComplete;
        private bool _started;
        private int _loopsDone;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;

        internal abstract void Startup();

        internal abstract void Render(float time);

        internal virtual void Rewind()
        {
        }

        internal bool Goto(float time)
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }
            elapsed = time;
            if (loops > 0 && time >= duration * loops)
            {
                Render(duration);
                active = false;
                onComplete?.Invoke();
                return true;
            }
            if (duration <= 0)
            {
                Render(duration);
                return false;
            }
            var loop = (int)(time / duration);
            if (loop > _loopsDone)
            {
                Render(duration);
                _loopsDone = loop;
                Rewind();
            }
            Render(time - loop * duration);
            return false;
        }

        internal void Complete()
        {
            if (!active)
            {
                return;
            }
            if (loops < 0)
            {
                loops = _loopsDone + 1;
            }
            Goto(duration * loops);
        }

        internal void ResetLoops()
        {
            _loopsDone = 0;
            elapsed = 0;
        }

        internal float Eased(float t)
        {
            if (curve != null)
            {
                return curve.Evaluate(t);
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                default:
                    return t * (2f - t);
            }
        }
    }
}
