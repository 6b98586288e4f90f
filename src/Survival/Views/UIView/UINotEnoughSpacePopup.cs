/*
 * Sliding popup with a description, a cost label, and OK, cancel, extend and close buttons wired
 * to caller callbacks. InventoryFull switches between showing only the OK button and showing the
 * cancel and extend pair.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UINotEnoughSpacePopup : SlidingWindowPrefab
    {
        [SerializeField]
        private Text _description;

        [SerializeField]
        private UISimpleButton _okButton;

        [SerializeField]
        private UISimpleButton _cancelButton;

        [SerializeField]
        private UISimpleButton _extendButton;

        [SerializeField]
        private UISimpleButton _closeButton;

        [SerializeField]
        private Text _cost;

        public void Listen(Action onOk, Action onCancel,Action onExtend,Action onClose)
        {
            _okButton.Listen(onOk);
            _cancelButton.Listen(onCancel);
            _extendButton.Listen(onExtend);
            _closeButton.Listen(onClose);
            // onClose is registered both on the close button and through ListenClose.
            ListenClose(onClose);
        }

        public void InventoryFull(bool isFull)
        {
            // With isFull true only OK is shown; with false OK is hidden and cancel and extend are
            // shown. The close button is left as it is.
            _okButton.gameObject.SetActive(isFull);
            _cancelButton.gameObject.SetActive(!isFull);
            _extendButton.gameObject.SetActive(!isFull);
        }

        public void Refresh(string description, int cost)
        {
            _description.text = description;
            // cost is shown as plain integer text, so 150 becomes "150".
            _cost.text = cost.ToString();
        }

        public override void Unlisten()
        {
            _okButton.Unlisten();
            _cancelButton.Unlisten();
            _extendButton.Unlisten();
        }
    }
}
