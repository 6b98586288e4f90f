// Replacement for Zenject: lifecycle hook run by the contexts (LateTick).
namespace Zenject
{
    public interface ILateTickable
    {
        void LateTick();
    }
}
