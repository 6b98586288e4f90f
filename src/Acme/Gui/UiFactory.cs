/*
 * Instantiates a prefab through the Zenject container under a parent, leaves it inactive, and
 * returns it as T or as its T component.
 */
using UnityEngine;
using Zenject;

namespace Acme.Gui
{
    internal static class UiFactory
    {
        public static T Create<T>(DiContainer container, T prefab, Transform parent) where T : Object
        {
            var instance = container.InstantiatePrefab(prefab, parent);
            instance.SetActive(false);
            return instance as T ?? instance.GetComponent(typeof(T)) as T;
        }
    }
}
