/*
 * Declares a Zenject signal carrying a bool and a string.
 */
namespace Survival.Signals
{
    public class LowStatusSignal : Zenject.Signal<bool, string, LowStatusSignal>
    {
        
    }
}
