/*
 * Declares a Zenject signal whose only payload is a UIStationComponent.
 */
using Survival.Components;

namespace Survival.Signals
{
    public class OpenStation : Zenject.Signal<UIStationComponent, OpenStation> { }
}
