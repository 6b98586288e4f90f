/*
 * Quest popup that is parented under the scene's quest panel rather than the HUD controller. Init
 * sets the title and layout text, stores the hide callback and target position, and shows the
 * popup; Hide calls the callback after the base hide.
 */
using InteractableDescription.Enums;
using InteractableDescription.Views.Helpers;
using Other.UISupport;
using Survival.Views;
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace InteractableDescription.Views
{
    public class QuestDescription : BaseDescription
    {
        [SerializeField] private Text _title;
        [SerializeField] private AutosizeLayoutTextRect _text;
        public QuestStep[] Steps;

        private Action _onHide = new Action(() => { });
        private Coroutine _routine;
        private bool _movable;

        public override DescriptionType Type => DescriptionType.Quest
            ;
        protected override void SetTransform()
        {
            // The false argument keeps the local position, rotation and scale instead of
            // preserving world placement, so the popup lays out relative to the panel.
            transform.SetParent(Object.FindObjectOfType<UIHudQuestPanel>().transform, false);
        }

        public void Init(string title, string text, RectTransform target, Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.Text = text;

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
