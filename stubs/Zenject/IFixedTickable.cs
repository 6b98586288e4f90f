// Replacement for Zenject: lifecycle hook run by the contexts (FixedTick).
namespace Zenject
{
    public interface IFixedTickable
    {
        void FixedTick();
    }
}
