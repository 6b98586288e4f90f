/*
 * Shows a Cell's icon, background, quantity or weapon damage, and a durability bar, and reports
 * pointer clicks to its listeners. Click handlers are multicast delegates that start empty: Listen
 * adds to them and Unlisten resets them. A click runs the parameterless handlers first, then the
 * indexed ones with this cell's index. Selection is a plain flag that subclasses extend with
 * visuals.
 */
namespace Survival.Widgets
{
    using System;
    using Acme.Helpers;
    using Containers.Models;
    using Other.UISupport;
    using Survival.Weapon.Models;
    using Things.Enums;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Zenject;

    public class UIItemCell : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        protected Image				_icon;
        [SerializeField]
        protected Image				_background;
        [SerializeField]
        protected Image				_health;
        [SerializeField]
        protected Gradient			_healthColor;
        [SerializeField]
        protected Text				_amount;
        [SerializeField]
        private GameObject			_weaponIcons;
        /// <summary>
        /// Used without a null check when a weapon is drawn.
        /// </summary>
        [Inject]
        private WeaponModels		_weapons;

        /// <summary>
        /// Changed only through Select and Deselect; subclasses use it to skip redundant changes.
        /// </summary>
        public bool IsSelected      { get; private set; }

        /// <summary>
        /// Empty defaults let OnClick call both delegates without null checks.
        /// </summary>
        protected Action<Int32>     _onClickInt = index => { };
        protected Action            _onClick = () => { };
        protected Int32				_index;
        private Single				_height;
        private Vector2				_sizeV;
        private RectTransform       _healthRect;

        /// <summary>
        /// Stores the full bar height so Set can scale the bar by the durability fraction.
        /// </summary>
        private void Awake()
        {
            _healthRect = _health.rectTransform;
            _height = _healthRect.sizeDelta.y;
            _sizeV = _healthRect.sizeDelta;
        }

        /// <summary>
        /// Adds to the handlers, so calling it again stacks callbacks and all of them run on a
        /// click; only the last index is kept.
        /// </summary>
        public void Listen(Int32 index, Action<Int32> onClick)
        {
            _index = index;
            _onClickInt += onClick;
        }

        public void OnPointerClick(PointerEventData eventData)
            => OnClick();

        protected virtual void OnClick()
        {
            _onClick();
            _onClickInt(_index);
        }

        /// <summary>
        /// Requires cell.Thing to be non-null, since it is dereferenced at once.
        /// </summary>
        public virtual void Set(Cell cell)
        {
            var icon = cell.Thing.Icon;
            var background = cell.Thing.BackgroundIcon;
            var procent = cell.DurabilityPercent;
            var amount = cell.Quantity == 0
                ? string.Empty
                : cell.Quantity.ToString();

            if (!string.IsNullOrEmpty(icon))
            {
                _icon.enabled = true;
                _icon.SetSprite(icon);
                // With no background name, the background sprite shown before is kept.
                if (!string.IsNullOrEmpty(background))
                {
                    _background.SetSprite(background);
                }

                // Weapons show their maximum damage, cut to an int, at size 13. Other things show
                // the quantity, or nothing for zero, at size 22.
                switch (cell.Thing.Kind)
                {
                    case ThingClass.Weapon:
                        GameObjectHelpers.Activate(_weaponIcons);
                        var model = _weapons.Get(cell.Thing.Uid.Uid);
                        _amount.text = ((int)model.MaxDamage).ToString();
                        _amount.fontSize = 13;
                        break;
                    default:
                        GameObjectHelpers.Deactivate(_weaponIcons);
                        _amount.text = amount;
                        _amount.fontSize = 22;
                        break;
                }

                // With a bar height of 60 and a durability of 0.25, the bar is 15 high and
                // coloured from the gradient at 0.25.
                _health.enabled = true;
                _sizeV.y = _height * procent;
                _healthRect.sizeDelta = _sizeV;
                _health.color = _healthColor.Evaluate(procent);
            }
            else
            {
                // An empty icon hides only the icon and the bar; the amount text and background
                // stay as they were.
                _icon.enabled = false;
                _health.enabled = false;
            }
        }

        public virtual void Clear()
        {
            // Does nothing if any of these references is missing.
            if (_health == null || _icon == null || _amount == null)
            {
                return;
            }
            _health.enabled = false;
            _icon.enabled = false;
            _background.enabled = false;
            _amount.text = string.Empty;
            _weaponIcons.Deactivate();
        }

        public virtual void Listen(Action onClick)
            => _onClick += onClick;

        public virtual void Unlisten()
        {
            _onClickInt = index => { };
            _onClick = () => { };
        }

        public virtual void Select()
            => IsSelected = true;

        public virtual void Deselect()
            => IsSelected = false;
    }
}
