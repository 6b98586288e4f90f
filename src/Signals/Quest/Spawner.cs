/*
 * Declares two Zenject signals, AddSpecialItem and RemoveSpecialItem, each carrying one string.
 */
namespace Survival.Signals
{
    public class AddSpecialItem : Zenject.Signal<string, AddSpecialItem>
    {
    }

    public class RemoveSpecialItem : Zenject.Signal<string, RemoveSpecialItem>
    {
    }
}
