// Replacement for DOTween (DG.Tweening): creating sequences and generic value tweens.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var from = 0f;
            return new Tweener(null, duration, () => from = getter(), k => setter(from + (endValue - from) * k));
        }
    }
}
