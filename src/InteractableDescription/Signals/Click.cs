/*
 * Parameterless Zenject signal; subscribers attach with Listen, senders raise it with Fire.
 */
using Zenject;

namespace InteractableDescription.Signals
{
    public class Click : Signal<Click>
    {
    }
}
