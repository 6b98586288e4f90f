// Replacement for DOTween (DG.Tweening): the eases the game uses (OutQuad is DOTween's default).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InExpo,
        OutExpo
    }
}
