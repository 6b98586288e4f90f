/*
 * A health alert window showing the current HP, with a close button and an inventory button.
 * Listen binds onClose to both the button and the window's own close handling, and Unlisten
 * releases both buttons.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Button = Survival.Widgets.UI.Button.UISimpleButton;

namespace Survival.Views.UIView
{
	public class UIHpAlertView : AbstractWindowPrefab 
	{
        #region SERIALIZE FIELD

        [SerializeField] private Button _close;
        [SerializeField] private Button _inventory;
        [SerializeField] private Text _hpText;

        #endregion
        #region PUBLIC API

        public void Listen(Action onClose, Action onInventory)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
            _inventory.Listen(onInventory);
        }
        public override void Unlisten(){
            _close.Unlisten();
            _inventory.Unlisten();
        }
        public void SetHp(int count){
            // The HP is written as a plain integer with no maximum shown.
            _hpText.text = count.ToString();
        }
        #endregion

    }
}
