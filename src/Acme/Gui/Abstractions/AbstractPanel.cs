/*
 * Base for panels shown by activating and reparenting them, and hidden by deactivating. While a
 * handler set by ListenClose is present, Escape key-up calls it; Unlisten clears it.
 */
using System;
using UnityEngine;

namespace Acme.Gui.Abstractions
{
    public abstract class AbstractPanel : MonoBehaviour
    {
        private Action _onClose;

        public void Attach(Transform parent)
        {
            gameObject.SetActive(true);
            // Passing false keeps the panel's local position and scale instead of its world ones.
            transform.SetParent(parent, false);
        }

        public void Detach()
        {
            gameObject.SetActive(false);
        }

        public virtual void Unlisten()
        {
            _onClose = null;
        }

        protected void ListenClose(Action onClose)
        {
            _onClose = onClose;
        }

        private void Update()
        {
            if (_onClose != null && Input.GetKeyUp(KeyCode.Escape))
            {
                _onClose();
            }
        }
    }
}
