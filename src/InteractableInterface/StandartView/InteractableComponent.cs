/*
 * Clickable element whose selection flag is set by InteractableManager. A click on an enabled,
 * selected component deselects it and reports its uid to the manager, if one was injected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableInterface.StandartView
{
    public class InteractableComponent : MonoBehaviour, IPointerClickHandler
    {
        [InjectOptional] private InteractableManager _manager;

        public string ComponentUid { get; private set; }
        public bool IsSelected { get; set; }

        public void SetComponentUid(string uid)
        {
            ComponentUid = uid;
        }

        public virtual void Select()
        {
            IsSelected = true;
        }

        public virtual void Deselect()
        {
            IsSelected = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!enabled || !IsSelected) return;
            Deselect();
            // Removing the uid keeps the next Refresh from selecting this component again.
            if (_manager != null) _manager.Click(ComponentUid);
        }
    }
}
