/*
 * Shows a recipe entry with a name, an icon, a lock and a selection highlight. It reports its
 * index to one callback when clicked and can fire text animations on request. Set decides whether
 * the entry looks available. Listen replaces the callback and Unlisten clears it.
 */
namespace Survival.Widgets
{
    using System;
    using Acme.Helpers;
    using Other.UISupport;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class UIRecipeUpgradableSlot : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] protected CanvasGroup _alpha;
        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Image _selection;

        [SerializeField]
        private Text _name;

        [SerializeField]
        private Image _lock;

        [SerializeField]
        private Animator _textAnimator;

        private int _index;
        private Action<int> _onSelect;

        /// <summary>
        /// An entry that is not available shows the lock and is drawn at half opacity. An available
        /// entry hides the lock and is drawn at full opacity.
        /// </summary>
        public void Set(string header, string icon, bool isAvailable)
        {
            _icon.SetSprite(icon);
            _name.text = header;

            _lock.gameObject.SetActive(!isAvailable);
            _alpha.alpha = isAvailable ? 1f : 0.5f;
        }

        public void Listen(int index, Action<int> onSelect)
        {
            _index = index;
            _onSelect = onSelect;
        }

        /// <summary>
        /// Takes a trigger as an already hashed id, as made by Animator.StringToHash, not as a
        /// name.
        /// </summary>
        public void ShowText(int anim)
        {
            _textAnimator.SetTrigger(anim);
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
        /// Clicking with no callback does nothing.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            _onSelect?.Invoke(_index);
        }
    }
}
