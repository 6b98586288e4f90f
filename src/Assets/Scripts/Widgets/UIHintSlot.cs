/*
 * Plays a short hint showing a gained amount: it writes "+count", sets the same sprite on the icon
 * and its outline, then fires the Show trigger.
 */
namespace Survival.Widgets
{
    using System;
    using Other.UISupport;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIHintSlot : MonoBehaviour
    {
        [SerializeField]
        private Animator			_animator;
        [SerializeField]
        private Text				_text;
        [SerializeField]
        private Image				_icon;
        [SerializeField]
        private Image				_outline;

        private readonly int _show = Animator.StringToHash("Show");

        public void Show(Int32 count, String icon)
        {
            // A count of 3 is shown as "+3".
            _text.text = "+" + count;
            _icon.SetSprite(icon);
            _outline.SetSprite(icon);
            _animator.SetTrigger(_show);
        }
    }
}
