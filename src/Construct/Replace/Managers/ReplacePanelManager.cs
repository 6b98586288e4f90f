/*
 * Connects the replace panel view to the replace signals as a HUD panel whose uid is "Replace".
 * The constructor subscribes to three signals: init shows the panel with only Cancel and hides the
 * belt bar, choose shows every button, and reset hides the panel and restores the belt bar. The
 * view's buttons fire the reset and rotate signals, while Replace presses the HUD controls panel's
 * action button, which Initialize finds once.
 */
using Acme.Gui.Interfaces;
using Construct.Model;
using Construct.Replace.Signals;
using Construct.Replace.View;
using Survival;
using Survival.Signals;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Construct.Replace
{
    public class ReplacePanelManager : IHud, IInitializable, IPanel
    {
        private readonly ReplacePanel _view;
        private readonly ReplaceSignals _replaceSignals;
        private readonly HideBeltBar _hideBeltBar;

        private UIHudControlsPanel _controls;

        public ReplacePanelManager(ReplacePanel view, HideBeltBar hideBeltBar, ReplaceSignals replaceSignals)
        {
            _view = view;
            _replaceSignals = replaceSignals;
            _hideBeltBar = hideBeltBar;

            _replaceSignals.ChooseReplace.Listen(OnChoose);
            _replaceSignals.ResetReplace.Listen(OnReset);
            _replaceSignals.InitReplace.Listen(OnInit);
        }

        public string Uid { get { return "Replace"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(Cancel, Rotate, Replace);
            // Listening also hides the panel until an init signal shows it.
            _view.Show(false);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void Cancel()
        {
            _replaceSignals.ResetReplace.Fire();
        }

        private void Rotate()
        {
            _replaceSignals.RotateBuilding.Fire();
        }

        private void Replace()
        {
            // _controls is set only in Initialize, so Initialize must run before this is pressed.
            _controls.PressActionButton();
        }

        private void OnInit()
        {
            _view.Show(true);
            _view.ShowCancel();
            _hideBeltBar.Fire(true);
        }

        private void OnChoose(ConstructionInstance instance)
        {
            _view.ShowAll();
        }

        private void OnReset()
        {
            _view.Show(false);
            _hideBeltBar.Fire(false);
        }

        public void Initialize()
        {
            _controls = GameObject.FindObjectOfType<UIHudControlsPanel>();
        }
    }
}
