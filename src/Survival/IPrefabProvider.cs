/*
 * Returns a prefab game object for a given uid.
 */
using UnityEngine;

namespace Survival
{
    public interface IPrefabProvider
    {
        GameObject Get(string uid);
    }
}
