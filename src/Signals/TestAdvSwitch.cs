/*
 * Declares a Zenject signal, TestAdvSwitch, carrying a single bool.
 */
namespace Survival.Signals
{
    public class TestAdvSwitch : Zenject.Signal<bool, TestAdvSwitch>
    {
    }
}
