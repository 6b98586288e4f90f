/*
 * Zenject signal type that carries a single float value when fired.
 */
using UnityEngine;

namespace Survival.Signals
{
    public class LockInput : Zenject.Signal<float, LockInput>
    {
    }
}
