/*
 * Declares a Zenject signal, OpenDropContainer, whose only payload is an int.
 */
namespace Survival.Signals
{
    public class OpenDropContainer : Zenject.Signal<int, OpenDropContainer>
    {
        
    }
}
