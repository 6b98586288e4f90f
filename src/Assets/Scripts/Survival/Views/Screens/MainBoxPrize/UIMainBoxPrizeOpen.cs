/*
 * A prize result window that shows one item with its count in a slot, along with a retry button
 * with its own text. Listen binds the retry action and every close button, and Unlisten releases
 * the same buttons.
 */
using Acme.Gui.Abstractions;
using System;
using Things.Models;
using UnityEngine;
using Button = global::Survival.Widgets.UI.Button.UISimpleButton;

namespace Survival.Views.UIView
{
	public class UIMainBoxPrizeOpen : AbstractWindowPrefab 
	{
        #region SERIALIZE FIELD

        [SerializeField] private Button[] _closeButtons;
        [SerializeField] private Button _againButton;
        [SerializeField] private global::UnityEngine.UI.Text _againText;
        [SerializeField] private UIUpgradableResultSlot _itemSlot;
        #endregion
        #region PUBLIC API
        
        public void SetItem(Item item, int count)
        {
            _itemSlot.Set(item, count, true, false);
        }

        public void SetAgainText(string text)
        {
            _againText.text = text;
        }

        public void Listen(Action again, Action close)
        {
            _againButton.Listen(again);
            // Every close button in the array shares the one close callback.
            foreach (var closeButton in _closeButtons)
            {
                closeButton.Listen(close);
            }
        }
        
        /// <summary>
        /// Releases the retry button and each close button bound in Listen.
        /// </summary>
        public override void Unlisten()
        {
            _againButton.Unlisten();
            foreach (var closeButton in _closeButtons)
            {
                closeButton.Unlisten();
            }
        }
        #endregion

    }
}
