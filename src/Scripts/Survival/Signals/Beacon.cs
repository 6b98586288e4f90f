/*
 * Zenject signal carrying a Transform, two floats and an Action callback.
 */
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
    public class AutoMove : Signal<Transform, float, float, System.Action, AutoMove> { }
}
