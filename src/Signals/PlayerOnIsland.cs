/*
 * Declares a Zenject signal, PlayerOnIsland, carrying a single bool.
 */
namespace Survival.Signals
{
    public class PlayerOnIsland : Zenject.Signal<bool, PlayerOnIsland>
    {
        
    }
}
