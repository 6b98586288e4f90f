using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Button
{
    public class UISimpleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        private Action _onClick;

        public void Listen(Action onClick)
        {
            _onClick = onClick;
        }

        public void Unlisten()
        {
            _onClick = null;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            _onClick?.Invoke();
        }
    }
}
