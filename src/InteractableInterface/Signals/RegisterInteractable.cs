/*
 * Parameterless Zenject signal; listeners subscribe with Listen and senders call Fire.
 */
using Zenject;

namespace InteractableInterface.Signals
{
    public class RegisterInteractable : Signal<RegisterInteractable>
    {
    }
}
