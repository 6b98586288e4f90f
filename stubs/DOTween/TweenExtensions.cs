// Replacement for DOTween (DG.Tweening): controlling a tween (null-safe, harmless on finished tweens).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.active = false;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }
    }
}
