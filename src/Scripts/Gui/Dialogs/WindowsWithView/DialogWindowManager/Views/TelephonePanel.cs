/*
 * Shows an incoming-call panel. Show fills in the caller icon and name, and Listen and Unlisten
 * attach and detach the take-call handler on the panel's button.
 */
using System;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Dialogs.Views
{
    public class TelephonePanel : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Text _name;

        [SerializeField]
        private UISimpleButton _takeCall;

        public void Listen(Action onTakeCall)
        {
            _takeCall.Listen(onTakeCall);
        }

        public void Unlisten()
        {
            _takeCall.Unlisten();
        }

        public void Show(string icon, string name)
        {
            // The icon is passed as a string to UISupport.SetSprite rather than as a Sprite.
            UISupport.SetSprite(_icon, icon);
            _name.text = name;
        }
    }
}
