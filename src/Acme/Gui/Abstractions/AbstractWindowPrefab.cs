using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Acme.Gui.Abstractions
{
    public abstract class AbstractWindowPrefab : MonoBehaviour
    {
        private static int _shown;
        private Action _onClose;
        private int _order;

        public abstract void Unlisten();

        public virtual void Show(Action listen)
        {
            _order = ++_shown;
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

        // One press of back closes the last shown of the windows listening for it, at the end of the frame, so the
        // HUD's LateUpdate still counts it open and opens the exit only for a press made with no other window open.
        private void Update()
        {
            if (_onClose != null && Input.GetKeyUp(KeyCode.Escape)
                && FindObjectsOfType<AbstractWindowPrefab>().All(w => w._order <= _order))
            {
                StartCoroutine(Close());
            }
        }

        private IEnumerator Close()
        {
            yield return new WaitForEndOfFrame();
            _onClose();
        }
    }
}
