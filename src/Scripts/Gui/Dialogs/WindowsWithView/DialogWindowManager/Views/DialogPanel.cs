/*
 * One speaker panel. ShowPanel sets the portrait sprite, name and text, and switches the buttons
 * so the final phrase offers only close while the others offer only continue. Listen attaches the
 * continue and close callbacks, and Unlisten detaches them.
 */
using System;
using Acme.Helpers;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Dialogs.Views
{
    public class DialogPanel : MonoBehaviour
    {
        [SerializeField]
        private Image _portrait;

        [SerializeField]
        private Text _name;

        [SerializeField]
        private Text _text;

        [SerializeField]
        private UISimpleButton _continue;

        [SerializeField]
        private UISimpleButton _close;

        public void Listen(Action onContinue, Action onClose)
        {
            _continue.Listen(onContinue);
            _close.Listen(onClose);
        }

        public void Unlisten()
        {
            _continue.Unlisten();
            _close.Unlisten();
        }

        public void ShowPanel(string portrait, string name, string text, bool isLast)
        {
            UISupport.SetSprite(_portrait, portrait);
            _name.text = name;
            _text.text = text;

            // isLast comes from DialogWindowManager, which marks the phrase with the highest index
            // as the last.
            if (isLast)
            {
                _close.Activate();
                _continue.Deactivate();
            }
            else
            {
                _close.Deactivate();
                _continue.Activate();
            }
        }
    }
}
