/*
 * Zenject signals that each start with a string; the damage signals add an int, and one of them
 * also adds a world position.
 */
using Zenject;

namespace Survival.Signals
{
    public class Die : Signal<string, Die>{}
    public class Damage : Signal<string, int, Damage> { }
    public class DamageOnZombieRaft : Signal<string, int, DamageOnZombieRaft> { }
    public class DamageWithPosition : Signal<string, int, UnityEngine.Vector3, DamageWithPosition> { }
}
