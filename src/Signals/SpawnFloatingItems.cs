/*
 * Declares RenewSpawnFloatingItems, a Zenject signal fired without any payload.
 */
namespace Survival.Signals
{
    public class RenewSpawnFloatingItems : Zenject.Signal<RenewSpawnFloatingItems>
    {
    }
}
