/*
 * Window manager for upgradable crafting. It uses a fixed recipes panel and a replaceable info
 * panel, both taken from the injected panel list by Uid. Open must run before Listen, because
 * Listen calls _info.Listen and _info stays null until the first Open. Open detaches the old info
 * panel and gives the recipes panel the station manager's current station. It then attaches both
 * panels to the view. When the view reports close, the open duration goes to analytics, an exit
 * statistic is incremented, back is fired and an interstitial is shown.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Views;
using Survival.Windows.Panels;
using Other;

#endregion

namespace Survival.Windows
{
    public class CraftUpgradableManager : AbstractWindowManager, IRootWindow, IOpen<string>
    {
        #region Properties

        private readonly UICraftUpgradableView _view;
        private readonly OnBack _onBack;
        private readonly List<ICrafting> _panels;
        private readonly AnalyticsManager _analitics;
        private readonly ICrafting _recipes;
        private readonly StatisticsInc _statisticsInc;
        private readonly InterstitialController _interstitialController;
        private readonly HealthManager _healthManager;
        private readonly StationManager _stationManager;
        private DateTime _openTime;
        /// <summary>
        /// Null until the first Open; each later Open replaces it.
        /// </summary>
        private ICrafting _info;

        #endregion

        #region Constructors

        public CraftUpgradableManager(
            UICraftUpgradableView view,
            OnBack onBack,
            List<ICrafting> panels,
            AnalyticsManager analitics,
            StatisticsInc statisticsInc,
            InterstitialController interstitialController,
            StationManager stationManager,
            HealthManager healthManager
        ) : base(view)
        {
            _panels = panels;
            _analitics = analitics;
            // Fixed for the lifetime of the window; Find throws if the list has no panel, or more
            // than one panel, with this Uid.
            _recipes = Find("RecipesUpgradable");
            _view = view;
            _onBack = onBack;
            _statisticsInc = statisticsInc;
            _interstitialController = interstitialController;
            _healthManager = healthManager;
            _stationManager = stationManager;
        }

        #endregion

        #region Methods

        public override void Listen()
        {
            _view.AttachTop(_healthManager);
            _view.Listen(Close);
            _info.Listen();
            _recipes.Listen();
            // The duration reported on close is measured from this moment, so it counts from when
            // listening starts.
            _openTime = DateTime.Now;
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
        }

        private void Close()
        {
            // Seconds elapsed since Listen are passed through TimeManager.RoundTime before being
            // reported.
            var time = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
            var additional = new Dictionary<string, object>
            {
                {"Time", time}
            };
            _analitics.Event("window.look.craftupgradable", additional);
            _statisticsInc.Fire("interface.craftupgradable.exit");
            _onBack.Fire();
            _interstitialController.Show();
        }

        private ICrafting Find(string search)
        {
            // Single throws InvalidOperationException when zero or several panels match, so each
            // Uid must be unique in the list.
            return _panels.Single(x => x.Uid == search);
        }

        public void Open(string value)
        {
            // Skipped on the first Open, when there is no previous info panel to detach.
            if (_info != null)
            {
                _info.Detach();
            }

            // The next line casts _recipes to RecipesUpgradableManager and throws
            // InvalidCastException if the panel found under "RecipesUpgradable" is another type.
            _info = Find(value);
            ((RecipesUpgradableManager)_recipes).SetStation(_stationManager.Current);
            _view.AttachRecipes(_recipes);
            _view.AttachInfo(_info);
        }

        #endregion
    }
}
