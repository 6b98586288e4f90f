/*
 * Button that, once pressed, fires its InteractableComponent's click when the pointer leaves it
 * while still down. The _isDown flag makes sure that an exit without a press does nothing.
 */
using InteractableInterface.StandartView;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Button
{
    public class UIActionButton : UISimpleButton, IPointerDownHandler, IPointerExitHandler ,IPointerEnterHandler
    {
        private InteractableComponent _interactable;

        private bool _isDown;

        private void Start()
        {
            _interactable = GetComponent<InteractableComponent>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_isDown)
            {
                return;
            }
            // The interactable receives null instead of pointer data. Clearing the flag means one
            // press triggers at most one exit click.
            _interactable.OnPointerClick(null);
            _isDown = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            _isDown = true;
        }
    }
}
