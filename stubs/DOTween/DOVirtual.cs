// Replacement for DOTween (DG.Tweening): delayed calls (unscaled time unless asked otherwise).
namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return new Tweener(null, delay, null, null) { ignoreTimeScale = ignoreTimeScale, onComplete = callback };
        }
    }
}
