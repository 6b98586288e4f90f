/*
 * Receives locate results: whether a target is located and where.
 */
using UnityEngine;

namespace Survival.Ai.Components.Behaviour
{
    public interface ILocatorController
    {
        bool Locate { set; }
        Vector3 LocateTarget { set; }
    }
}
