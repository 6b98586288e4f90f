/*
 * Holds a drop container's uid and type, and on disable fires OnDestroy once and then drops all of
 * its subscribers.
 */
using System;
using DropContainers;
using UnityEngine;

namespace Survival.Components {
    [Serializable]
    public class DropContainerComponent : MonoBehaviour {
        public string Uid;

        public DropContainers.Type Type;

        public event Action OnDestroy = () => { };

        private void OnDisable() {
            OnDestroy.Invoke();
            OnDestroy = () => { };
        }
    }
}
