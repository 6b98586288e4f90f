/*
 * Link popup. Init sets the title and auto-sized text, stores the hide callback and the target
 * position, and shows the popup through Active using the base class's HUD placement.
 */
using InteractableDescription.Enums;
using InteractableDescription.Views.Helpers;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;
using System;
using Object = UnityEngine.Object;

namespace InteractableDescription.Views
{
    public class LinkDescription : BaseDescription
    {
        [SerializeField] private Text _title;
        [SerializeField] private AutosizeTextRect _text;
        [SerializeField] private Image _icon;

        private Action _onHide = new Action(() => { });
        private Coroutine _routine;
        private bool _movable;

        public override DescriptionType Type => DescriptionType.Link;

        public void Init(string title, string text, Transform target, Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.Text = text;

            // Passing no callback replaces the no-op default with null, which is why Hide checks
            // for null before invoking it.
            _onHide = onHide;

            _target = target.position;
            _moveable = moveable;

            Active();
        }

        public override void Hide()
        {
            base.Hide();
            if (_onHide != null) _onHide();
        }
    }
}
