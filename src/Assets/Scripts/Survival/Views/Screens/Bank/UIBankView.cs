/*
 * A bank window that hosts other panels in three anchor slots: main, secondary and top. Listen
 * connects the close action. The Attach and Detach methods move panels in and out of those slots,
 * and the top slot's background image is shown only while a health panel is attached there.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
	public class UIBankView : AbstractWindowPrefab 
	{
        #region SERIALIZE FIELD

        [SerializeField] private UISimpleButton _close;
        [SerializeField] private Transform _main;
        [SerializeField] private Transform _secondary;
        [SerializeField] private Transform _top;

        #endregion
        #region PUBLIC API

        public void Listen(System.Action onClose)
        {
            _close.Listen(onClose);
            // The same onClose runs both from the close button and from the window base class's
            // own close handling.
            ListenClose(onClose);
        }
        public override void Unlisten(){
            _close.Unlisten();
        }
        public void AttachMain(IPanel panel) {
            panel.Attach(_main);
        }
        public void AttachSecondary(IPanel panel) {
            panel.Attach(_secondary);
        }
        public void AttachTop(Windows.Panels.HealthManager topPanel) {
            topPanel.Attach(_top);
            // The health display inside the attached top panel is turned off while it sits in the
            // bank window.
            topPanel.ShowHealthPanel(false);
            // _top must carry an Image component. Enabling it here and disabling it in DettachTop
            // keeps the slot's background in step with whether a panel is attached.
            _top.GetComponent<UnityEngine.UI.Image>().enabled = true;
        }
        public void DettachTop(Windows.Panels.HealthManager topPanel) {
            topPanel.Detach();
            _top.GetComponent<UnityEngine.UI.Image>().enabled = false;
        }
        public void DetachPanel(IPanel panel) {
            panel.Detach();
        }
        #endregion

        #region PRIVATE API
        #endregion
    }
}
