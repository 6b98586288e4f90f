/*
 * Clickable item marker. SetItem assigns the item whose Uid and icon back Name and Icon, and a
 * pointer click fires the injected DescriptionClick signal with this object. Clicks are ignored
 * while no item is set.
 */
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using InteractableDescription.Test;


namespace InteractableDescription.Views
{
    public class ItemObjectDescription : BaseObjectDescription, IPointerClickHandler
    {
        [SerializeField] private string _name;

        private Item _item;

        [Inject] private DescriptionClick _onClick;

        private ObjectDescriptionType _type = ObjectDescriptionType.Item;

        public override ObjectDescriptionType Type => ObjectDescriptionType.Item;

        private void Awake()
        {
            // Awake copies Name into the serialized field; unless an item was set before Awake,
            // this value is empty.
            _name = Name;
        }

        public override string Name => _item == null ? string.Empty : _item.Uid.Uid;

        public override string Icon => _item == null ? string.Empty : _item.Icon;

        public void SetItem(Item item)
        {
            _item = item;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_item == null) return;
            _onClick.Fire(this);
        }
    }
}
