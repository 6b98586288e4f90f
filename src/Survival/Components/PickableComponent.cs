/*
 * Marks a scene object the player can pick up and lets code enable, hide or retire it. Retiring
 * fires OnDestroy once, clears its subscribers, then deactivates the object.
 */
using System;
using UnityEngine;

namespace Survival.Components
{
    public class PickableComponent : MonoBehaviour
    {
        [SerializeField] private string _uid;
        [SerializeField] private bool _special;

        public event Action OnDestroy;

        public string Uid
        {
            get => _uid;
            set => _uid = value;
        }

        public bool Special
        {
            get => _special;
            set => _special = value;
        }

        public bool IsPickable { get; set; } = true;

        public void Enable()
        {
            gameObject.SetActive(true);
            IsPickable = true;
            SetColliders(true);
        }

        public void Disable()
        {
            SetColliders(false);
        }

        public void Destroy()
        {
            IsPickable = false;
            // The event fires here, before deactivation. When SetActive(false) then triggers
            // Unity's OnDisable, the event is already cleared, so it fires only once.
            OnDisable();
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            var onDestroy = OnDestroy;
            OnDestroy = null;
            onDestroy?.Invoke();
        }

        private void SetColliders(bool enable)
        {
            foreach (var collider in GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = enable;
            }
        }
    }
}
