/*
 * Shows one inventory cell that can be pressed, dragged and dropped onto another cell or onto a
 * cloth drop zone. An owner first wires it with Listen, ListenEndDrag and ListenSet; Set then
 * draws a Cell's icon, quantity or weapon damage, availability and durability bar. A press reports
 * this cell's index and storage through the click callback. A drop on another UIDragItemCell makes
 * the target report its own index and storage through its drag callback. Icon visuals and
 * background visuals share the images, and the _active and _isBackground flags decide which set is
 * visible after Set, SetBackground and Clear.
 */
namespace Survival.Widgets
{
    using System;
    using Acme.Helpers;
    using Containers;
    using Containers.Models;
    using Other.UISupport;
    using Survival.Weapon.Models;
    using Things.Enums;
    using UI;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Zenject;
    public class UIDragItemCell : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler,
        IPointerUpHandler, IEndDragHandler
    {
        [SerializeField]
        private Image				_select;
        [SerializeField]
        private Image 				_icon;
        [SerializeField]
        private Gradient 		    _damageColor;
        [SerializeField]
        private Image 				_health;
        [SerializeField]
        private Image 				_iconBacground;
        [SerializeField]
        private Text				_label;
        [SerializeField]
        private Text				_labelBackground;
        [SerializeField]
        private Animator			_anim;
        [SerializeField]
        private GameObject			_weaponIcons;
        /// <summary>
        /// Signal fired when a drag ends over a ClothDragRelease object.
        /// </summary>
        [Inject]
        private Survival.Views.Other.ClothDragRelease.PutCloth _putCloth;
        /// <summary>
        /// Can be null here; Set checks it before looking up a weapon's damage.
        /// </summary>
        [Inject]
        private WeaponModels		_weapons;

        private Action<Int32, IStorage>	_onClick;
        private Single						        _size;

        private readonly int _animBlink = Animator.StringToHash("Blink");
        private readonly int _animAvailable = Animator.StringToHash("CellAvailable");

        private Action<Int32, IStorage>	_onDrag;
        private UIDragItem				_dragItem;
        private Int32					_index;
        private IStorage				_storage;
        private Action                  _onBeginDrag;
        private Action<GameObject>      _onEndDrag;
        private bool                    _active;
        private bool                    _isBackground;
        private Action                  _onSet;
        private bool                    _isAvailable;
        private Single                  _height;
        private Vector2                 _sizeV;
        private RectTransform           _healthRect;

        /// <summary>
        /// Stores the full height of the durability bar once, because Set later scales the bar from
        /// this height by the durability fraction. The bar starts hidden.
        /// </summary>
        private void Awake()
        {
            _healthRect = _health.rectTransform;
            _height = _healthRect.sizeDelta.y;
            _sizeV = _healthRect.sizeDelta;
            _health.enabled = false;
        }

        private void Start()
            => SetAvailable();

        /// <summary>
        /// Stores the callbacks and the identity this cell reports; index and storage are passed
        /// back as-is on press and on drop.
        /// </summary>
        public void Listen(Int32 index, Action<Int32, IStorage> onClick, Action<Int32, IStorage> onDrag,
            UIDragItem dragItem, IStorage storage)
        {
            _onClick = onClick;
            _onDrag = onDrag;
            _dragItem = dragItem;
            _index = index;
            _storage = storage;
        }

        /// <summary>
        /// The callback runs only when Set actually redraws the icon and label, not on every Set.
        /// </summary>
        public void ListenSet(Action onSet)
            => _onSet = onSet;

        public void UnlistenSet()
            => _onSet = null;

        private void SetAvailable()
            => _anim.SetBool(_animAvailable, _isAvailable);

        public void SetBlink(bool cond)
            => _anim.SetBool(_animBlink, cond);

        public void Unlisten()
        {
            _onClick = null;
            _onDrag = null;
        }

        public void ListenEndDrag(Action onBeginDrag, Action<GameObject> onEndDrag)
        {
            _onBeginDrag = onBeginDrag;
            _onEndDrag = onEndDrag;
        }

        public void UnlistenEndDrag()
        {
            _onBeginDrag = null;
            _onEndDrag = null;
        }

        /// <summary>
        /// A Cell with no Thing returns at once and leaves whatever is displayed unchanged; an
        /// empty icon name clears the cell instead.
        /// </summary>
        public void Set(Cell cell)
        {
            if (cell.Thing == null)
            {
                return;
            }

            var icon = cell.Thing.Icon;
            // A quantity of zero shows no number instead of "0".
            var quantity = cell.Quantity == 0
                ? string.Empty
                : cell.Quantity.ToString();
            var durability = cell.DurabilityPercent;
            var isAvailable = cell.IsAvailable;

            if (!string.IsNullOrEmpty(icon))
            {
                // Redraws only when the sprite is missing or its name or the label text differs,
                // which avoids needless sprite swaps and _onSet calls.
                if (_icon.sprite == null || _icon.sprite.name != icon || _label.text != quantity)
                {
                    _icon.enabled = true;
                    _icon.SetSprite(icon);
                    _label.enabled = true;

                    // Weapons show their maximum damage, cut to an int, in a smaller font (for
                    // example 37.8 gives "37" at size 13). Other things show the quantity at size
                    // 22.
                    switch (cell.Thing.Kind)
                    {
                        case ThingClass.Weapon:
                            GameObjectHelpers.Activate(_weaponIcons);
                            if (_weapons != null)
                            {
                                var model = _weapons.Get(cell.Thing.Uid.Uid);
                                _label.text = ((int)model.MaxDamage).ToString();
                                _label.fontSize = 13;
                            }
                            break;
                        default:
                            GameObjectHelpers.Deactivate(_weaponIcons);
                            _label.text = quantity;
                            _label.fontSize = 22;
                            break;
                    }
                   
                    // The item visuals replace the background placeholder.
                    _iconBacground.enabled = false;
                    _labelBackground.enabled = false;
                    _onSet?.Invoke();
                }

                // Runs on every Set, even when nothing is redrawn. With a full bar height of 80
                // and a durability of 0.5, the bar becomes 40 high and takes the gradient colour
                // at 0.5. A durability of 0 hides the bar.
                _isAvailable = isAvailable;
                SetAvailable();
                _health.enabled = durability != 0f;
                _sizeV.y = _height * durability;
                _health.rectTransform.sizeDelta = _sizeV;
                _health.color = _damageColor.Evaluate(durability);
                Active();
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// Puts a placeholder icon and label in place of the item visuals, but only when they
        /// differ from what is shown. Setting _active to false lets the next Set show the item
        /// visuals again through Active. _isBackground stays true, so Clear restores this
        /// placeholder.
        /// </summary>
        public void SetBackground(string icon, string label = "")
        {
            if (!string.IsNullOrEmpty(icon))
            {
                if (_iconBacground.sprite == null || _iconBacground.sprite.name != icon || _labelBackground.text != label)
                {
                    _iconBacground.enabled = true;
                    _iconBacground.SetSprite(icon);
                    _labelBackground.enabled = true;
                    _labelBackground.text = label;

                    _icon.enabled = false;
                    _health.enabled = false;
                    _label.enabled = false;
                    _active = false;
                }

                _isBackground = true;
            }
        }

        /// <summary>
        /// Shows the icon and label once; later calls do nothing until Clear or SetBackground
        /// resets _active.
        /// </summary>
        private void Active()
        {
            if (_active)
            {
                return;
            }

            _active = true;
            _icon.enabled = true;
            _label.enabled = true;
        }

        /// <summary>
        /// Does nothing unless the item visuals are shown. When a placeholder was set earlier, it
        /// hides the item visuals, selection and weapon icons and shows the placeholder again.
        /// </summary>
        public void Clear()
        {
            if (!_active)
            {
                return;
            }

            _active = false;
            _icon.enabled = false;
            _health.enabled = false;
            _label.enabled = false;
            _select.Deactivate();
            _weaponIcons.Deactivate();

            if (!_isBackground)
            {
                return;
            }

            _iconBacground.enabled = true;
            _labelBackground.enabled = true;
        }

        /// <summary>
        /// Hides only the placeholder images; _isBackground is left as it was.
        /// </summary>
        public void ClearBackground()
        {
            _iconBacground.enabled = false;
            _labelBackground.enabled = false;
        }

        /// <summary>
        /// This overload sets only the placeholder sprite. An empty or null name hides the
        /// placeholder. It does not change the label text or _isBackground.
        /// </summary>
        public void SetBackground(string icon)
        {
            if(string.IsNullOrEmpty(icon))
            {
                ClearBackground();
                return;
            }

            _iconBacground.enabled = true;
            _labelBackground.enabled = true;
            _iconBacground.SetSprite(icon);
        }

        public void Select()
        {
            if (_select != null)
            {
                _select.Activate();
            }
        }

        public void Deselect()
        {
            if (_select != null)
            {
                _select.Deactivate();
            }
        }

        /// <summary>
        /// Uses the click callback, so a press reports this cell as the source of a drag.
        /// </summary>
        private void BeginDrag(Int32 index)
        {
            _onClick?.Invoke(index, _storage);
        }

        /// <summary>
        /// Fires on press before any drag starts, so the source cell is reported even if the
        /// pointer never moves.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            BeginDrag(_index);
            _onBeginDrag?.Invoke();
        }

        /// <summary>
        /// Only a cell that shows an item and has listeners can start a drag. The drag item copies
        /// this cell's sprite name and label text and jumps to the pointer.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if(!_active)
            {
                return;
            }

            if (_onClick == null)
            {
                return;
            }

            _dragItem.SetItem(_icon.sprite != null ? _icon.sprite.name : string.Empty,
                _label.text);

            _dragItem.transform.position = eventData.position;
        }

        /// <summary>
        /// Keeps the floating drag item under the pointer while dragging.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (eventData == null)
            {
                return;
            }

            if (_dragItem == null)
            {
                return;
            }

            _dragItem.transform.position = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        private void EndDrag()
        {
            _onDrag?.Invoke(_index, _storage);
        }

        /// <summary>
        /// Hides the drag item, then looks at the object under the pointer. A target UIDragItemCell
        /// reports its own index and storage through its own drag callback, and this cell's
        /// end-drag callback gets the target object. A ClothDragRelease target fires the cloth
        /// signal. Any other target does nothing.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData == null)
            {
                return;
            }

            if (_dragItem != null)
            {
                _dragItem.Hide();
            }

            var pointer = eventData.pointerEnter;
            if (!pointer)
            {
                return;
            }

            var cell = pointer.GetComponent<UIDragItemCell>();
            if (cell)
            {
                cell.EndDrag();
                _onEndDrag?.Invoke(eventData.pointerEnter);
                return;
            }

            var drag = pointer.GetComponent<Survival.Views.Other.ClothDragRelease>();
            if (drag)
            {
                _putCloth.Fire();
            }
        }
    }
}
