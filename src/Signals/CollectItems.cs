/*
 * Declares a Zenject signal whose payload is a string, an Item and an int.
 */
using Things.Models;

namespace Survival.Signals
{
    public class CollectItems : Zenject.Signal<string, Item, int, CollectItems>
    {
        
    }
}
