/*
 * An inventory info panel that shows the player's name and health and hosts three drag containers:
 * equipment on the right, accessories on the left, and the belt. SetEquipment and SetBelt hand
 * storages to the containers. Listen wires cell clicks and drags, along with the backpack and name
 * buttons. Set and Refresh update what is displayed.
 */
using Acme.Gui.Abstractions;
using Containers;
using Survival.Widgets;
using Survival.Widgets.UI;
using Survival.Widgets.UI.Button;
using System;
using UnityEngine;
using UnityEngine.UI;
using Button = Survival.Widgets.UI.Button.UISimpleButton;

namespace Survival.Views.Panels
{
    public class UIInventoryInfoPanelNEW : AbstractPanel
    {
        #region SERIALIZE FIELD

        [SerializeField] private Text _playerName;
        [SerializeField] private Slider _health;
        [SerializeField] private Text _healthAmount;
        [SerializeField] private Button _backpack;
        [SerializeField] private Button _change;
        [SerializeField] private UISimpleButton _nameButton;
        [SerializeField] private Text _nameText;

        [SerializeField] private UIDragContainerDisplay _itemsRight;
        [SerializeField] private UIDragContainerDisplay _itemsLeft;
        [SerializeField] private UIDragContainerDisplay _belt;

        #endregion
        #region PUBLIC API

        public void SetEquipment(IStorage equipment, IStorage accessories)
        {
            _itemsRight.Initialize(equipment);
            _itemsLeft.Initialize(accessories);
        }

        public void SetBelt(IStorage storage)
        {
            _belt.Initialize(storage);
        }
        
        public void Listen(Action<int, IStorage> onCell, Action<int, IStorage> onDrag,
            Action<int, IStorage> onBeltClick, Action<int, IStorage> onBeltDrag, 
            Action onBackpack, Action onNameText, Action onNameButton, UIDragItem dragItem)
        {
            _itemsRight.Listen(onCell, onDrag, dragItem);
            _belt.Listen(onBeltClick, onBeltDrag, dragItem);
            // The left accessory container gets no click or drag callbacks, only the shared drag
            // item.
            _itemsLeft.Listen(null, null, dragItem);
            _backpack.Listen(onBackpack);
            _nameButton.Listen(onNameText);
            _change.Listen(onNameButton);
            // Moving the backpack button's parent to the last sibling draws it above the other
            // children of that parent.
            _backpack.transform.parent.transform.SetAsLastSibling();
        }

        public override void Unlisten()
        {
            // The base panel's Unlisten runs before the buttons here are released.
            base.Unlisten();
            _backpack.Unlisten();
            _nameButton.Unlisten();
            _change.Unlisten();
        }
        
        public void Set(string playerName, int health, int maxHealth)
        {
            _playerName.text = playerName;
            // Float division gives a fraction for the slider, so 30 of 120 sets 0.25 instead of
            // the integer result 0.
            _health.value = (float)health/(float)maxHealth;
            // The text shows the raw values, for example "30/120".
            _healthAmount.text = health + "/" + maxHealth;
        }

        /// <summary>
        /// Only the right and belt containers are refreshed.
        /// </summary>
        public void Refresh()
        {
            _itemsRight.Refresh();
            _belt.Refresh();
        }

        public void SetSprite(int index, string sprite)
        {
            // The index must be within the right container's Cells.
            _itemsRight.Cells[index].SetBackground(sprite);
        }

        #endregion

    }
}
