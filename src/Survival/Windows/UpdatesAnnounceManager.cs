/*
 * Shows an update announcement popup with a localized version, header and text, and closes on
 * either button.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views;
using UnityEngine;

namespace Survival.Windows
{
    public class UpdatesAnnounceManager : AbstractWindowManager, IPopUp
    {
        private readonly UIUpdatesAnnounceView _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public UpdatesAnnounceManager(UIUpdatesAnnounceView view, OnBack onBack, LocalizationManager localization)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public override void Listen()
        {
            // The text is reloaded on every Listen, so it follows the current language.
            _view.Set(_localization.Get("Announce.Version"), _localization.Get("Announce.Header"),
                _localization.Get("Announce.Text"));
            _view.Listen(OnClose, OnMore);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnMore()
        {
            // Opens the URL stored under the localized "Announce.Url" key, then closes the popup.
            Application.OpenURL(_localization.Get("Announce.Url"));
            _onBack.Fire();
        }
    }
}
