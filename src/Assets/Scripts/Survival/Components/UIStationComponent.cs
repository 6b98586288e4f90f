/*
 * UI counterpart of StationComponent: it exposes the station id, the sprite's name as Icon and a
 * runtime Uid, and raises Disposed from OnDestroyed.
 */
using System;
using Construct.Intereface;
using UnityEngine;

namespace Survival.Components
{
    public class UIStationComponent : MonoBehaviour, IDestroyable
    {
        public event Action Disposed = () => { };
        [SerializeField] private Sprite _sprite;
        [SerializeField] private string _station;

        private string _uid;

        /// <summary>
        /// Reading Icon requires _sprite to be assigned in the Inspector.
        /// </summary>
        public string Icon => _sprite.name;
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
