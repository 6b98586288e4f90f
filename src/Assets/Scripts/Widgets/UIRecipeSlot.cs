/*
 * Shows a recipe's name and icon with a selection highlight, and reports its index to one callback
 * when clicked. Listen replaces the callback; Unlisten removes it.
 */
namespace Survival.Widgets
{
    using System;
    using Other.UISupport;
    using Survival.Widgets.UI.Button;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using Acme.Helpers;

    public class UIRecipeSlot : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private Image                   _icon;

        [SerializeField]
        private Image                   _selection;

        [SerializeField]
        private Text                    _name;

        private int                     _index;
        private Action<int>             _onSelect;

        public void Set(string header, string icon)
        {
            _icon.SetSprite(icon);
            _name.text = header;
        }

        /// <summary>
        /// Replaces any earlier callback instead of adding to it.
        /// </summary>
        public void Listen(int index, Action<int> onSelect)
        {
            _index = index;
            _onSelect = onSelect;
        }

        public void Unlisten()
        {
            _onSelect = null;
        }

        public void Select()
            => _selection.Activate();

        public void Deselect()
            => _selection.Deactivate();

        /// <summary>
        /// Clicking after Unlisten, or before Listen, does nothing.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            _onSelect?.Invoke(_index);
        }
    }
}
