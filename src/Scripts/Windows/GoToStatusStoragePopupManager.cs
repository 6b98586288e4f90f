/*
 * Popup that, after Open sets it to a uid, shows localized header, description and status text
 * built from that uid. Confirming stores the uid as the station's status storage and fires back
 * twice. It then opens the backpack window with the "StatusStorage" argument. Cancel fires back
 * once.
 */
#region Imports

using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Controllers;
using Survival.Views.UIView;
using Zenject;

#endregion

namespace Survival.Windows
{
    public class GoToStatusStoragePopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        #region Properties

        private readonly UIGoToStatusStoragePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        private readonly StationManager _stationManager;

        /// <summary>
        /// The uid from the last Open, used by OnOk; null if OK is pressed before any Open.
        /// </summary>
        private string _uid;

        #endregion

        #region Constructors

        public GoToStatusStoragePopupManager(
            UIGoToStatusStoragePopup view,
            OnBack onBack,
            Transitions transitions,
            StationManager stationManager,
            LocalizationManager localization
        ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _transitions = transitions;
            _stationManager = stationManager;
        }

        #endregion

        #region Methods

        public override void Listen()
        {
            _view.Listen(OnOk, OnClose);
        }


        public override void Unlisten()
        {
            _view.Unlisten();
        }

        public void Open(string uid)
        {
            _uid = uid;
            // Keys are built by concatenation; for example, uid "Water" gives
            // "Popups.FullWater.Header" (no dot after Full), "Popups.Water.Description" and
            // "Water.Name". Only the header is upper-cased.
            var header = _localization.Get("Popups.Full" + uid + ".Header").ToUpper();
            var description = _localization.Get("Popups." + uid + ".Description");
            var status = _localization.Get(uid + ".Name");

            _view.Refresh(header, description, status);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnOk()
        {
            // The station's status storage is set before any navigation happens.
            _stationManager.SetStatusStorage(_uid);
            // Back is fired twice here, where OnClose fires it once, and only then is the backpack
            // opened.
            _onBack.Fire();
            _onBack.Fire();
            _transitions.Backpack.Fire("StatusStorage");
        }

        /// <summary>
        /// Gets from WindowsController an open signal for BackpackManager that takes a string
        /// argument.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public Transitions(WindowsController windows)
            {
                Backpack = windows.Window<BackpackManager, string>();
            }
        }

        #endregion
    }
}
