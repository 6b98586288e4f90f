// Replacement for Zenject: the signal manager the installers bind (signals here need nothing from it).
namespace Zenject
{
    public class SignalManager
    {
    }
}
