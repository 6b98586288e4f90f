/*
 * Sliding popup with close, cancel and OK buttons. The fields are protected and Listen is virtual,
 * so subclasses can reuse or change the wiring.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIPopupWindow2Buttons : SlidingWindowPrefab
    {
        [SerializeField]
        protected UISimpleButton _close;

        [SerializeField]
        protected UISimpleButton _cancel;

        [SerializeField]
        protected UISimpleButton _ok;

        public virtual void Listen(Action onClose, Action onCancel,Action onOk)
        {
            _close.Listen(onClose);
            // onClose is registered both on the button and through ListenClose.
            ListenClose(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
        }
    }
}
