/*
 * Declares four Zenject signals: ItemCrafted and ResetBuilding carry nothing, ResourceCollected
 * carries an int, and Swimming carries a bool.
 */
namespace Survival.Signals
{
    public class ItemCrafted : Zenject.Signal<ItemCrafted> { }

    public class ResourceCollected : Zenject.Signal<int, ResourceCollected> { }
    
    public class Swimming : Zenject.Signal<bool, Swimming> {}

    public class ResetBuilding : Zenject.Signal<ResetBuilding> {}
}
