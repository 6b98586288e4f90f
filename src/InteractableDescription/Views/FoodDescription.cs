/*
 * Food item panel that shows a title, text and icon, plus hunger, thirst and health rows for the
 * consume effects of the currently selected cell. It offers close, use and remove buttons. Use and
 * remove act on the selection through SelectionManager and then hide the panel, which runs the
 * hide callback passed to the latest Init.
 */
using System;
using Containers.Models;
using InteractableDescription.Enums;
using Other.UISupport;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace InteractableDescription.Views
{
    public class FoodDescription : BaseDescription
    {
        /// <summary>
        /// Filled when ItemDescriptionView.LateStart injects this panel.
        /// </summary>
        [Inject] private SelectionManager _selectionManager;
        
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _text;

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private UISimpleButton _buttonClose;
        
        [SerializeField]
        private UISimpleButton _buttonUse;
        
        [SerializeField]
        private UISimpleButton _buttonRemove;

        [SerializeField] private FoodDescriptionStatus _hungerStatus;
        [SerializeField] private FoodDescriptionStatus _thirstStatus;
        [SerializeField] private FoodDescriptionStatus _healthStatus;

        public override DescriptionType Type => DescriptionType.Food;

        private Action _onHide;

        private void Start()
        {
            // Registered once in Start. Close, and the use and remove paths after they act, all
            // end in Hide.
            _buttonClose.Listen(Hide);
            _buttonUse.Listen(Use);
            _buttonRemove.Listen(Remove);
        }

        private void Use()
        {
            _selectionManager.OnConsume();
            Hide();
        }

        private void Remove()
        {
            _selectionManager.OnRemove();
            Hide();
        }

        private void ShowStatuses(Cell cell)
        {
            CheckStatus(cell.Thing.OnConsume.Hunger, _hungerStatus);
            CheckStatus(cell.Thing.OnConsume.Thirst, _thirstStatus);
            CheckStatus(cell.Thing.OnConsume.Health, _healthStatus);
        }

        private void CheckStatus(int onConsume, FoodDescriptionStatus status)
        {
            // A zero effect hides its row. Any other value shows the row signed, e.g. a thirst
            // effect of 10 shows "+10".
            if (onConsume == 0)
            {
                status.Show(false);
                return;
            }

            status.Show(true);
            status.SetText(onConsume);
        }
        
        public void Init(string title , string text,string icon, RectTransform target,Action onHide = null,bool moveable = false)
        {
            _title.text = title;
            _text.text = text;
            
            UISupport.SetSprite(_icon,  icon);
            _onHide = onHide;
            // Stores the target's position at this moment, not the transform itself.
            _target = target.position;
            _moveable = moveable;

            Active();
            // Reads the current selection, so a cell must be selected before Init is called.
            ShowStatuses(_selectionManager.Selected);
        }
        
        /// <summary>
        /// Empty override: nothing is updated per frame.
        /// </summary>
        protected override void Tick()
        {}
        
        public override void Hide()
        {
            base.Hide();
            // The callback runs after the base hide. Each Init replaces it or clears it.
            _onHide?.Invoke();
        }
    }
}
