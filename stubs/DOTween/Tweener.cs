// Replacement for DOTween (DG.Tweening): a tween of one value, read at its start and written every frame.
using System;

namespace DG.Tweening
{
    public sealed class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply) : base(target, duration)
        {
            _startup = startup;
            _apply = apply;
        }

        internal override void Startup()
        {
            if (!TargetGone)
            {
                _startup?.Invoke();
            }
        }

        internal override void Render(float time)
        {
            if (_apply != null && !TargetGone)
            {
                _apply(Eased(duration > 0f ? time / duration : 1f));
            }
        }
    }
}
