/*
 * Parameterless Zenject signal type, raised with Fire and observed through Listen.
 */
using Zenject;

namespace InteractableDescription.Signals
{
    public class AddObjectDescription : Signal<AddObjectDescription>
    {
    }
}
