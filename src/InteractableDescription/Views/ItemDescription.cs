/*
 * General item panel that shows a title, two text lines, an icon, a background and the quantity in
 * the selected cell. It has buttons to close, confirm, find, or remove the selected item. The
 * canDrop flag of Init decides whether the confirm button or the remove button appears.
 */
using System;
using Acme.Helpers;
using InteractableDescription.Enums;
using Other.UISupport;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace InteractableDescription.Views
{
    public class ItemDescription : BaseDescription
    {
        /// <summary>
        /// Filled when ItemDescriptionView.LateStart injects this panel.
        /// </summary>
        [Inject] private SelectionManager _selectionManager;
        
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _text1, _text2;

        [SerializeField]
        private Image _icon;
        
        [SerializeField]
        private Image _background;
        
        [SerializeField]
        private Text _count;
        
        [SerializeField]
        private UISimpleButton _buttonRemove;
        
        [SerializeField]
        private UISimpleButton _buttonFind;
        
        [SerializeField]
        private UISimpleButton _buttonClose,_buttonOk;

        public override DescriptionType Type => DescriptionType.Item;
        private Action _onHide;

        private void Start()
        {
            // Close and Ok only hide the panel, while Remove first acts on the current selection.
            _buttonRemove.Listen(Remove);
            _buttonClose.Listen(Hide);
            _buttonFind.Listen(Find);
            _buttonOk.Listen(Hide);
        }

        private void Remove()
        {
            _selectionManager.OnRemove();
            Hide();
        }
        
        private void Find()
        {
            Debug.Log("<color=red>Метод Find еще не определен!");
        }

        public void Init(string title, string text1,string text2, string icon, string background,RectTransform target,bool canDrop = true,Action onHide = null,bool moveable = false)
        {
            _title.text = title;
            _text1.text = text1;
            _text2.text = text2;
            
            UISupport.SetSprite(_icon,  icon);
            UISupport.SetSprite(_background,background);
            _onHide = onHide;
            _target = target.position;
            _moveable = moveable;

            // Exactly one of Ok and Remove is visible. For example, canDrop false shows only Ok,
            // so the item cannot be dropped from this panel.
            if (canDrop)
            {
                _buttonOk.Deactivate();
                _buttonRemove.Activate();
            }
            else
            {
                _buttonOk.Activate();
                _buttonRemove.Deactivate();
            }
          
            // The count is read before activation, from the selection at Init time. It stays the
            // same until the next Init.
            UpdateCount();
            Active();
        }

        private void UpdateCount()
        {
            var cell = _selectionManager.Selected;
            // Requires a selected cell.
            _count.text = cell.Quantity.ToString();
        }

        public override void Hide()
        {
            base.Hide();
            // Runs after the base hide, and stays null unless Init received a callback.
            _onHide?.Invoke();
        }
    }
}
