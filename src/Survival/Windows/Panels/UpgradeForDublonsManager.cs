/*
 * Asks in a yes/no popup whether to pay a dublon price to upgrade the current station. Open stores
 * the price and fills in the text, and Listen binds the buttons. A yes closes the popup and fires
 * a dublon subtraction that carries LevelUp as its callback.
 */
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Adrvertise;
using Dublons.Signals;
using Survival.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows.Panels
{
    public class UpgradeForDublonsManager : AbstractWindowManager, IOpen<int>, IPopUp
    {
        private readonly YesNoPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly DublonSignals _dublons;
        private readonly StationManager _stations;
        private readonly AnalyticsRaft _analytics;
        private int _price;

        public UpgradeForDublonsManager(YesNoPopup view, OnBack onBack, LocalizationManager localization,
            DublonSignals dublons, StationManager stations, AnalyticsRaft analytics) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _dublons = dublons;
            _stations = stations;
            _analytics = analytics;
        }

        public void Open(int price)
        {
            _price = price;
            // The localized description is a format string, and the price fills its {0}.
            _view.Refresh(string.Format(_localization.Get("Popups.UpgradeForDublons.Description"), price),
                _localization.Get("Popups.UpgradeForDublons.Header"));
        }

        public override void Listen()
        {
            _view.Listen(OnYes, OnNo);
        }

        private void OnYes()
        {
            _onBack.Fire();
            // The level changes only when the subtraction signal's handler calls LevelUp, and by
            // then the popup is already closed.
            _dublons.DublonSubtract.Fire(_price, LevelUp, null, "upgrade_station");
        }

        private void OnNo()
        {
            _onBack.Fire();
        }

        private void LevelUp()
        {
            var station = _stations.Current;
            // Both First calls throw if the station lacks that entry.
            var level = station.Data.First(d => d.Key.Equals("Level"));
            // Example: a stored Level of 1 becomes 2, ProcessCount restarts at 0, and analytics
            // receives 3, which is the stored level plus one as used by the recipe list.
            level.Value++;
            station.Data.First(d => d.Key.Equals("ProcessCount")).Value = 0;
            _analytics.OnBuildingUpgrade(station.Name, (int)level.Value + 1);
        }
    }
}
