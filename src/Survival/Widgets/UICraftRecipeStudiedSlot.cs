/*
 * A clickable recipe entry that shows a name, an icon, availability through transparency, a
 * studied mark and a selection frame. A click reports the index given in Listen.
 */
using System;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UICraftRecipeStudiedSlot : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private CanvasGroup _alpha;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _name;
        [SerializeField] private GameObject _selection;
        [SerializeField] private GameObject _studied;
        [SerializeField] private Animator _textAnimator;

        private int _index;
        private Action<int> _onSelect;

        public void Set(string header, string icon, bool isAvailable)
        {
            _name.text = header;
            _icon.SetSprite(icon);
            // Unavailable recipes are drawn at half opacity.
            _alpha.alpha = isAvailable ? 1f : 0.5f;
            // The studied mark is reset here, so Set(bool) must follow this call to show it.
            _studied.SetActive(false);
        }

        public void Set(bool studied)
        {
            _studied.SetActive(studied);
        }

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
        {
            _selection.SetActive(true);
        }

        public void Deselect()
        {
            _selection.SetActive(false);
        }

        public void ShowText(int anim)
        {
            // anim is an animator trigger hash, such as one made with Animator.StringToHash.
            _textAnimator.SetTrigger(anim);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Does nothing before Listen or after Unlisten.
            _onSelect?.Invoke(_index);
        }
    }
}
