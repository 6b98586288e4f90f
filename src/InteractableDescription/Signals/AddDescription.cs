/*
 * Parameterless Zenject signal; listeners subscribe with Listen and senders call Fire.
 */
using Zenject;

namespace InteractableDescription.Signals
{
    public class AddDescription : Signal<AddDescription>
    {
    }
}
