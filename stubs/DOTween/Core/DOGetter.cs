// Replacement for DOTween (DG.Tweening): getter and setter delegates of DOTween.To (namespace DG.Tweening.Core).
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);
}
