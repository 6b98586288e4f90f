using System;
using UnityEngine;

namespace Acme.Gui.Abstractions
{
    public abstract class AbstractWindowPrefab : MonoBehaviour
    {
        private Action _onClose;

        public abstract void Unlisten();

        public virtual void Show(Action listen)
        {
            gameObject.SetActive(true);
            listen();
        }

        public virtual void Hide(Action onComplete)
        {
            gameObject.SetActive(false);
            onComplete?.Invoke();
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
