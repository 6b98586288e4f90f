/*
 * A general confirm popup whose texts come from localization keys built from Data.Uid, and whose
 * yes button runs Data.OnYes.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    public class YesNoPopupManager : AbstractWindowManager, IOpen<YesNoPopupManager.Data>, IPopUp
    {
        public class Data
        {
            public string Uid;
            public Action OnYes;
        }

        private readonly YesNoPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private Data _data;

        public YesNoPopupManager(YesNoPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public void Open(Data data)
        {
            _data = data;
            // Example: a Uid of "Exit" reads "Popups.Exit.Description" and "Popups.Exit.Header".
            _view.Refresh(_localization.Get("Popups." + data.Uid + ".Description"),
                _localization.Get("Popups." + data.Uid + ".Header"));
        }

        public override void Listen()
        {
            _view.Listen(OnYes, OnNo);
        }

        private void OnYes()
        {
            // The popup closes before the callback runs. Open must have supplied data before this
            // point, and a null OnYes just closes the popup.
            _onBack.Fire();
            _data.OnYes?.Invoke();
        }

        private void OnNo()
        {
            _onBack.Fire();
        }
    }
}
