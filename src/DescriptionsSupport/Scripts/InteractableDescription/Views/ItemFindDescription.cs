/*
 * Item-found popup. Init fills the title, text, icon and background sprites, stores the hide
 * callback and the target's position, then shows the popup and reparents it. The close and ok
 * buttons both route to Hide, which runs the base hide and then the callback.
 */
using Acme.Gui;
using InteractableDescription.Enums;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;
using Survival.Widgets.UI.Button;
using System;
using Survival.Views;
using Object = UnityEngine.Object;

namespace InteractableDescription.Views
{
	public class ItemFindDescription : BaseDescription
    {
        [SerializeField] private Text _title;
        [SerializeField] private Text _text;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;

        [SerializeField] private UISimpleButton _buttonClose;
        [SerializeField] private UISimpleButton _buttonOk;

        private Action _onHide;

        public override DescriptionType Type => DescriptionType.ItemFind;

        private void Start()
        {
            _buttonClose.Listen(Hide);
            _buttonOk.Listen(Hide);
        }
        protected override void SetTransform()
        {
            // Prefers the HUD controller when both it and the HUD panel exist in the scene;
            // otherwise it falls back to the base HUD interface, which must then exist.
            var baseHud = Object.FindObjectOfType<UIHudInterface>();
            var hud = Object.FindObjectOfType<UIHudController>();
            var hudPanel = Object.FindObjectOfType<HudPanelView>();
            if(hud && hudPanel)
            {
                transform.SetParent(hud.transform);
            }
            else
            {
                transform.SetParent(baseHud.transform);
            }
            transform.SetAsLastSibling();
        }
        public void Init(string title, string text,string icon, string background, RectTransform target, Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.text = text;
            _icon.SetSprite(icon);
            _background.SetSprite(background);

            _onHide = onHide;

            _target = target.position;
            _moveable = moveable;

            // Active runs before SetTransform, so the final parent and the last-sibling order come
            // from SetTransform.
            Active();
            SetTransform();
        }

        public override void Hide()
        {
            base.Hide();
            if (_onHide != null) _onHide();
        }
	}
}
