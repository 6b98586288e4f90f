// Replacement for DOTween (DG.Tweening): rotation mode of DORotate (Fast = shortest way).
namespace DG.Tweening
{
    public enum RotateMode
    {
        /// <summary>
        /// DOTween also has FastBeyond360, WorldAxisAdd and LocalAxisAdd; only Fast exists here.
        /// </summary>
        Fast
    }
}
