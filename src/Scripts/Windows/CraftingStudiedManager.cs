/*
 * Window manager for studied crafting recipes. Both panels are fixed: they are found by Uid in the
 * constructor and attached to the view once. Open only records a recipe uid and the opening time.
 * Listen later attaches the health bar and focuses the recipes panel on that uid, so Open should
 * come before Listen for the focus to use the new uid. On close, the open duration is sent to
 * analytics, an exit statistic is incremented, back is fired and an interstitial is shown.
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
using Survival.Helpers;
using Survival.Views;
using Survival.Windows.Panels;
using Other;

#endregion

namespace Survival.Windows
{
    public class CraftingStudiedManager : AbstractWindowManager, IOpen<string>, IRootWindow
    {
        #region Properties

        private readonly UICraftingView _view;
        private readonly OnBack _onBack;
        private readonly List<ICrafting> _panels;
        private readonly AnalyticsManager _analitics;
        private readonly ICrafting _recipes;
        private readonly ICrafting _info;
        private readonly StatisticsInc _statisticsInc;
        private readonly InterstitialController _interstitialController;
        private DateTime _openTime;
        /// <summary>
        /// Set by Open; it is still null if Listen runs before any Open.
        /// </summary>
        private string _recipeUid;
        private readonly HealthManager _healthManager;

        #endregion

        #region Constructors

        public CraftingStudiedManager(
            UICraftingView view,
            OnBack onBack,
            List<ICrafting> panels,
            AnalyticsManager analitics,
            StatisticsInc statisticsInc,
            InterstitialController interstitialController,
            HealthManager healthManager
        ) : base(view)
        {
            _view = view;
            _panels = panels;
            _analitics = analitics;
            _view = view;
            _onBack = onBack;
            _statisticsInc = statisticsInc;
            _interstitialController = interstitialController;
            _healthManager = healthManager;
            // Find uses Single, so construction throws unless exactly one panel carries each of
            // these two Uids.
            _recipes = Find("CraftRecipesStudied");
            _info = Find("CraftStudiedInfo");
            // Attached here rather than on Open, so every opening reuses the same panel instances.
            _view.AttachRecipes(_recipes);
            _view.AttachInfo(_info);
        }

        #endregion

        #region Methods

        public override void Listen()
        {
            _view.Listen(Close);
            _info.Listen();
            _recipes.Listen();
            // After this, _recipes is cast to CraftRecipesStudiedManager, which throws for any
            // other type, and focused on the uid saved by Open.
            _view.AttachTop(_healthManager);
            ((CraftRecipesStudiedManager)_recipes).FocusOnRecipie(_recipeUid);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
        }

        public void Open(string value)
        {
            _recipeUid = value;
            // The duration reported by Close counts from this call to Open.
            _openTime = DateTime.Now;
        }

        /// <summary>
        /// For example, opening at 10:00:00 and closing at 10:00:42 sends about 42 seconds, after
        /// RoundTime, with the "window.look.craftstudied" event.
        /// </summary>
        private void Close()
        {
            var time = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
            var additional = new Dictionary<string, object>
            {
                {"Time", time}
            };
            _analitics.Event("window.look.craftstudied", additional);
            _statisticsInc.Fire("interface.craftstudied.exit");
            _onBack.Fire();
            _interstitialController.Show();
        }

        private ICrafting Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        #endregion
    }
}
