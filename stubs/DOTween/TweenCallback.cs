// Replacement for DOTween (DG.Tweening): the callback type of OnComplete, AppendCallback and DelayedCall.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
