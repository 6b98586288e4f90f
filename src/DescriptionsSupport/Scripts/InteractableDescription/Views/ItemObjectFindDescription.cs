/*
 * Clickable found-item marker whose name and icon come either from an Item or directly from
 * strings. A pointer click fires the DescriptionClick signal with this object, but only once a
 * non-empty name is set.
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
    public class ItemObjectFindDescription : BaseObjectDescription, IPointerClickHandler
    {
        [SerializeField] private string _uid;

        [Inject] private DescriptionClick _onClick;

        private ObjectDescriptionType _type = ObjectDescriptionType.ItemFind;

        private string _name = string.Empty;

        private string _icon = string.Empty;

        public override ObjectDescriptionType Type => ObjectDescriptionType.ItemFind;

        public override string Name => _name;

        public override string Icon => _icon;

        private void Awake()
        {
            // Awake overwrites the serialized uid with the current name, which stays empty until a
            // SetItem overload runs.
            _uid = Name;
        }

        public void SetItem(Item item)
        {
            // A null item clears both name and icon, which also disables clicks. The Item overload
            // leaves _uid untouched, whereas the string overload sets it.
            if (item == null)
            {
                _name = string.Empty;
                _icon = string.Empty;
            }
            else
            {
                _name = item.Uid.Uid;
                _icon = item.Icon;
            }
        }

        public void SetItem(string n, string icon)
        {
            _uid = n;
            _name = n;
            _icon = icon;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_name == string.Empty) return;
            if (_onClick != null) _onClick.Fire(this);
        }
    }
}
