/*
 * Declares a Zenject signal, TestSpawnPickable, carrying one string.
 */
namespace Survival.Signals
{
    public class TestSpawnPickable : Zenject.Signal<string, TestSpawnPickable>
    {
    }
}
