// Replacement for Zenject: lifecycle hook run by the contexts (LateDispose).
namespace Zenject
{
    public interface ILateDisposable
    {
        void LateDispose();
    }
}
