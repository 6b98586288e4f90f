// Replacement for Zenject: lifecycle hook run by the contexts (Initialize).
namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }
}
