// Replacement for Zenject: lifecycle hook run by the contexts (Tick).
namespace Zenject
{
    public interface ITickable
    {
        void Tick();
    }
}
