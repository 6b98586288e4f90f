/*
 * Shows a drop container's loot and lets the player take it as it is or watch a rewarded video to
 * double it. Open stores the container and fills the view, and Listen wires the video and close
 * buttons. A finished video grants twice each cell's quantity. A NoInternet result falls back to
 * the plain take, and any other result grants nothing and leaves the window open. Both granting
 * paths end in CloseWindow, which fires the removal signal and statistics, shows an interstitial,
 * goes back, resets the screen state and destroys the container through the container manager.
 */
#region Imports

using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers.Models;
using DefaultNamespace;
using DropContainers.Models;
using Installers;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Signals;
using Survival.Views.UIView;
using Other;
using Zenject;
using AddItem = Survival.Signals.AddItem;
using Container = DropContainers.Models.Container;
using Enums = Advertising.Enums;

#endregion

namespace Survival.Windows
{
    public class DoubleRewardManager : AbstractWindowManager, IOpen<Container>
    {
        #region Properties

        private readonly UIDoubleRewardView _view;
        private readonly StatisticsInc _statisticsInc;
        private readonly InterstitialController _interstitialController;
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _stateChange;
        private readonly AnalyticsManager _analytics;
        private readonly DropContainerManager _containerManager;
        private readonly AdvertiseShow _advertise;
        private readonly AddItem _addItem;
        private readonly TestAdvSwitch _advSwitch;
        private readonly RemoveDropContainer _removeDropContainer;
        /// <summary>
        /// Set by Open; every handler reads it, so Open must run before either button is used.
        /// </summary>
        private Container _container;

        #endregion

        #region Constructors

        public DoubleRewardManager(
            UIDoubleRewardView view,
            InterstitialController interstitialController,
            Transitions transitions,
            ScreenStateChange stateChange,
            DropContainerManager containerManager,
            AddItem addItem,
            AnalyticsManager analytics,
            AdvertiseShow advertise,
            StatisticsInc statisticsInc,
            RemoveDropContainer removeDropContainer
        ) : base(view)
        {
            _view = view;
            _statisticsInc = statisticsInc;
            _interstitialController = interstitialController;
            _transitions = transitions;
            _stateChange = stateChange;
            _analytics = analytics;
            _containerManager = containerManager;
            _advertise = advertise;
            _addItem = addItem;
            _removeDropContainer = removeDropContainer;
        }

        #endregion

        #region Methods

        public override void Listen()
        {
            _view.Listen(OnVideo, OnClose);
        }

        public void Open(Container container)
        {
            _container = container;

            _view.SetInventory(_container.ItemsToDrop);
            _view.Refresh();
        }

        private void OnVideo()
        {
            // Requests a rewarded video under the "container" placement; the result arrives later
            // in OnComplete.
            _advertise.ShowVideo("container", OnComplete);
        }

        private void OnComplete(Enums.Result advertiseResult)
        {
            if (advertiseResult == Enums.Result.Finished)
            {
                // Cells that are null or hold no Thing are skipped, so empty slots in the
                // container grant nothing.
                for (var index = 0; index < _container.ItemsToDrop.Cells.Length; index++)
                {
                    var cell = _container.ItemsToDrop.Cells[index];
                    if (cell != null && cell.Thing != null)
                    {
                        // Doubles each stack; for example, a cell with quantity 3 fires AddItem
                        // with 6.
                        _addItem.Fire(cell.Thing.Uid.Uid, 2 * cell.Quantity);
                    }
                }

                // CloseWindow does not clear the field, so the analytics event below can still
                // read _container.
                CloseWindow();

                var additional = new Dictionary<string, object>
                {
                    {"name", _container.Name}
                };
                _analytics.Event("dropContainer.boost", additional);
            }
            else if (advertiseResult == Enums.Result.NoInternet)
            {
                // With no connection the player still gets the normal loot. Results other than
                // Finished and NoInternet match neither branch and leave the window open with
                // nothing granted.
                OnClose();
            }
        }

        private void OnClose()
        {
            // Plain take: each non-empty cell fires AddItem once with its own quantity.
            for (var index = 0; index < _container.ItemsToDrop.Cells.Length; index++)
            {
                var cell = _container.ItemsToDrop.Cells[index];
                if (cell != null && cell.Thing != null)
                {
                    _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
                }
            }

            CloseWindow();
        }

        private void CloseWindow()
        {
            _removeDropContainer.Fire();
            _statisticsInc.Fire("interface.backpack.exit");
            // The statistic key ends with the container's uid, so loot is counted for each
            // container type.
            _statisticsInc.Fire("player.loot." + _container.Uid);
            _statisticsInc.Fire("dropcontainers.get");
            _interstitialController.Show();
            _transitions.Back.Fire();
            _stateChange.Fire(ScreenState.None);
            // The container is destroyed last, after the back transition and the screen-state
            // reset.
            _containerManager.Destroy(_container);
        }

        /// <summary>
        /// Holds the back signal injected for this window; only Back is kept.
        /// </summary>
        public class Transitions
        {
            public readonly OnBack Back;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
            }
        }

        #endregion
    }
}
