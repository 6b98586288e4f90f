/*
 * Parameterless Zenject signal type with no payload, raised via Fire.
 */
using Zenject;

namespace InteractableInterface.Signals
{
    public class UnregisterInteractable : Signal<UnregisterInteractable>
    {
    }
}
