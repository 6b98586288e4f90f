// Replacement for Zenject: a factory used by FromFactory bindings.
namespace Zenject
{
    public interface IFactory<TValue>
    {
        TValue Create();
    }
}
