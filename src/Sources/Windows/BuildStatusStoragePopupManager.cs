/*
 * Runs a popup telling the player that something named by a uid is missing, with a button that
 * leads to the crafting window for it. Open stores the uid and fills the texts. OnOk later passes
 * the same uid to the crafting window through the Transitions signal.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Zenject;

namespace Survival.Windows
{
    public class BuildStatusStoragePopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIGoToStatusStoragePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        
        /// <summary>
        /// Holds the open signal for CraftingStudiedManager with a string argument, resolved once
        /// from the windows controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<CraftingStudiedManager, string> Crafting;

            public Transitions(WindowsController windows)
            {
                Crafting = windows.Window<CraftingStudiedManager, string>();
            }
        }

        private readonly Transitions _transitions;

        public BuildStatusStoragePopupManager(
            UIGoToStatusStoragePopup view, 
            OnBack onBack,
            Transitions transitions,
            LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _transitions = transitions;
        }

        public override void Listen()
        {
            _view.Listen(OnOk, OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        private string _uid;
        public void Open(string uid)
        {
            _uid = uid;
            // Keys are built from the uid: "Tent" reads "Popups.NoTent.Header", upper-cased, and
            // "Popups.NoTent.Description"; the button text key is fixed.
            var title = _localization.Get("Popups.No" + uid + ".Header").ToUpper();
            var text = _localization.Get("Popups.No" + uid + ".Description");
            var buttonText = _localization.Get("NoBoatWindow.ButtonBuild");
            _view.Refresh(title, text, buttonText);

        }

        private void OnClose()
        {
            _onBack.Fire();
        }
        
        private void OnOk()
        {
            // Back fires twice before the crafting window opens with the stored uid.
            _onBack.Fire();
            _onBack.Fire();
            _transitions.Crafting.Fire(_uid);
        }
    }
}
