/*
 * Shows the icon and amount of the item being dragged in the UI. It draws above its siblings,
 * hides itself on start, and hides again whenever the observed screen state switches to World.
 * SetItem is the entry point: an empty sprite name hides the item, and any other name shows it.
 */
using System;
using Observer;
using Observer.Interfaces;
using Other.UISupport;
using Survival.Windows;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Widgets
{
    public class UIDragItem : Acme.Gui.Abstractions.AbstractPanel, Acme.Gui.Interfaces.IPanel
    {
        [Inject] private ObserverManager _observerManager;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _amount;
        private float _size;

        private Observer.Interfaces.IObserver<ScreenState> _screenObserver;

        private void Start()
        {
            // Moving to the last sibling makes the dragged item draw on top of the other children.
            transform.SetAsLastSibling();
            Hide();
            _screenObserver = _observerManager.GetObserver<ScreenState>("ScreenState");
            _screenObserver.Update += ScreenObserverOnUpdate;
        }

        private void ScreenObserverOnUpdate(ScreenState screenState)
        {
            if (screenState == ScreenState.World)
            {
                Hide();
            }
        }

        public void SetItem(string sprite, string amount = "")
        {
            // An empty sprite name means nothing is being dragged. The amount text is written in
            // either case.
            if (sprite == string.Empty)
            {
                Hide();
            }
            else
            {
                Show();
                _icon.SetSprite(sprite);
            }
            _amount.text = amount;
        }

        private void Show()
        {
            _icon.enabled = true;
            _amount.enabled = true;
        }
        
        public void Hide()
        {
            // Unity's bool conversion on components is false for destroyed or unassigned
            // references, which makes Hide tolerate a partly torn-down object.
            if (_icon)
            {
                _icon.enabled = false;
            }

            if (_amount)
            {
                _amount.enabled = false;
            }
        }

        /// <summary>
        /// The fixed uid identifies this panel through IPanel.
        /// </summary>
        public string Uid => "DragItem";

        public void Listen()
        {
        }
    }
}
