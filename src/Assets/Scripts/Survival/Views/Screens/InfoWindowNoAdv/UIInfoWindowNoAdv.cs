/*
 * A sliding info window with OK and close buttons. Listen binds onClose to both the close button
 * and the window's close handling and binds onOk to the OK button. Unlisten releases both buttons.
 */
using Survival.Widgets.UI;
using Survival.Widgets.UI.Button;
using System;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIInfoWindowNoAdv : SlidingWindowPrefab
    {
        #region SERIALIZE FIELD

        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;

        #endregion
        #region PUBLIC API
        public void Listen(Action onOk, Action onClose)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);
            _okButton.Listen(onOk);
        }
        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }

        #endregion

    }
}
