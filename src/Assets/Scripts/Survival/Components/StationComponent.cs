/*
 * Holds an Inspector-set station id, a hidden serialized icon string and a runtime Uid, and raises
 * Disposed when OnDestroyed is called through IDestroyable.
 */
using System;
using Construct.Intereface;
using UnityEngine;

namespace Survival.Components
{
    public class StationComponent : MonoBehaviour, IDestroyable
    {
        /// <summary>
        /// Starts with an empty handler, so OnDestroyed can invoke Disposed even when nobody
        /// subscribed.
        /// </summary>
        public event Action Disposed = () => { };

        [HideInInspector, SerializeField] private string _icon;
        [SerializeField] private string _station;

        private string _uid;

        public string Icon => _icon;
        public string Station => _station;

        public string Uid
        {
            get => _uid;
            set => _uid = value;
        }

        public void OnDestroyed()
        {
            Disposed();
        }
    }
}
