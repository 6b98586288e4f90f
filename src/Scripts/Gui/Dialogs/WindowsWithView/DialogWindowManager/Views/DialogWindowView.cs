/*
 * Dialog window prefab with a left panel, a right panel and a telephone panel, showing one of them
 * at a time. Both speaker panels receive the same continue and close callbacks, so whichever panel
 * is visible drives the conversation. ShowPanel hides the telephone and shows the side chosen by
 * isLeft; ShowTelephone hides both speaker panels.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using UnityEngine;

namespace Dialogs.Views
{
    public class DialogWindowView : AbstractWindowPrefab
    {
        [SerializeField]
        private DialogPanel _leftPanel;
        
        [SerializeField]
        private DialogPanel _rightPanel;

        [SerializeField]
        private TelephonePanel _telephone;

        public void Listen(Action onContinue, Action onClose, Action onTakeCall)
        {
            _leftPanel.Listen(onContinue, onClose);
            _rightPanel.Listen(onContinue, onClose);
            _telephone.Listen(onTakeCall);
        }

        public override void Unlisten()
        {
            _leftPanel.Unlisten();
            _rightPanel.Unlisten();
            _telephone.Unlisten();
        }

        public void ShowPanel(string portrait, string name, string text, bool isLeft, bool isLast)
        {
            _telephone.Deactivate();

            if (isLeft)
            {   
                _leftPanel.Activate();
                _leftPanel.ShowPanel(portrait, name, text, isLast);
                _rightPanel.Deactivate();
            }
            else
            {
                _rightPanel.Activate();
                _rightPanel.ShowPanel(portrait, name, text, isLast);
                _leftPanel.Deactivate();
            }
        }

        public void ShowTelephone(string icon, string name)
        {
            _leftPanel.Deactivate();
            _rightPanel.Deactivate();
            _telephone.Activate();
            _telephone.Show(icon, name);
        }
    }
}
