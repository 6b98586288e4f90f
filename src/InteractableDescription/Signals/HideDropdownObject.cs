/*
 * Parameterless Zenject signal type with no payload, raised via Fire.
 */
using Zenject;

namespace InteractableDescription.Signals
{
    public class HideDropdownObject : Signal<HideDropdownObject>
    {
    }
}
