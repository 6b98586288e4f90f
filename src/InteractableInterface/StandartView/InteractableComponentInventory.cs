/*
 * Interactable for inventory items that only completes its click when it was already selected at
 * OnStart.
 */
using UnityEngine;

namespace InteractableInterface.StandartView
{
    public class InteractableComponentInventory : InteractableComponent
    {
        private bool _dragging;

        public void Set(string uid, Transform target)
        {
            SetComponentUid(uid);
        }

        public void OnStart()
        {
            _dragging = IsSelected;
        }

        public void OnClick()
        {
            // The base click handler ignores its event data, so passing null is enough.
            if (_dragging) OnPointerClick(null);
            _dragging = false;
        }
    }
}
