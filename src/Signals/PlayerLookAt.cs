/*
 * Declares a Zenject signal carrying a Vector3 and a float.
 */
using UnityEngine;

namespace Survival.Signals
{
    public class PlayerLookAt : Zenject.Signal<Vector3, float, PlayerLookAt>
    {
    }
}
