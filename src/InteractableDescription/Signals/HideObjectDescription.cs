/*
 * Parameterless Zenject signal; it carries no data, only the event itself.
 */
using Zenject;

namespace InteractableDescription.Signals
{
    public class HideObjectDescription : Signal<HideObjectDescription>
    {
    }
}
