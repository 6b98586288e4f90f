/*
 * Offers a chest of dublons in exchange for watching a rewarded video. The amount is fixed at 3 in
 * the constructor and written to the view on Listen. On a finished video, the drop container is
 * removed, and the amount is added to the saved player's Dublon total and shown as a HUD notice.
 * Statistics are updated and the current container is destroyed. Every video result, finished or
 * not, then runs OnClose, which resets the screen state, shows an interstitial and fires back.
 */
#region Imports

using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using DefaultNamespace;
using Installers;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using Other;
using Zenject;
using Item = Survival.Views.PrimitiveView.Models.ItemAdd;
using StatisticsAdd = Statistics.Signals.StatisticsAdd;
using StatisticsInc = Statistics.Signals.StatisticsInc;

#endregion

namespace Survival.Windows
{
    public class DublonChestOpenManager : AbstractWindowManager
    {
        #region Properties

        private readonly UIDublonChestOpenView _view;
        private readonly Transitions _transitions;
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsInc _statisticsInc;
        private readonly InterstitialController _interstitialController;
        private readonly ScreenStateChange _stateChange;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly SaveGameManager _saveGame;
        private readonly UIHudControlsPanel _uiHud;
        private readonly LocalizationManager _localization;
        private readonly DropContainerManager _containerManager;
        private readonly RemoveDropContainer _removeDropContainer;
        private bool _isAdvEnable;
        /// <summary>
        /// Dublons granted per finished video; set to 3 in the constructor and not changed in this
        /// class.
        /// </summary>
        private int _value;

        #endregion

        #region Constructors

        public DublonChestOpenManager(
            UIDublonChestOpenView view,
            AdvertiseShow advertise,
            StatisticsInc statisticsInc,
            InterstitialController interstitialController,
            ScreenStateChange stateChange,
            StatisticsAdd statisticsAdd,
            SaveGameManager saveGame,
            UIHudControlsPanel uiHud,
            LocalizationManager localization,
            DropContainerManager containerManager,
            RemoveDropContainer removeDropContainer,
            Transitions transitions
        ) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _advertise = advertise;
            _statisticsInc = statisticsInc;
            _interstitialController = interstitialController;
            _stateChange = stateChange;
            _statisticsAdd = statisticsAdd;
            _saveGame = saveGame;
            _uiHud = uiHud;
            _localization = localization;
            _containerManager = containerManager;
            _removeDropContainer = removeDropContainer;
            _value = 3;
        }

        #endregion

        #region Methods

        public override void Listen()
        {
            _view.Listen(OnClose, OnVideo);
            // The view is given the amount as text, for example "3".
            var text = _value.ToString();
            _view.SetText(text.ToUpper());
        }

        private void OnClose()
        {
            _stateChange.Fire(ScreenState.None);
            _interstitialController.Show();
            _transitions.Back.Fire();
        }

        private void OnVideo()
        {
            // Requests a rewarded video under the "box" placement; OnComplete receives the result.
            _advertise.ShowVideo("box", OnComplete);
        }

        private void OnComplete(Advertising.Enums.Result advertiseResult)
        {
            if (advertiseResult == Advertising.Enums.Result.Finished)
            {
                _removeDropContainer.Fire();
                // The player object from the save is changed in place; for example, a Dublon total
                // of 10 becomes 13.
                _saveGame.GetPlayer().Dublon += _value;
                // The notice text is "+" and the amount followed by the localized dublon name, for
                // example "+3 " plus that name.
                _uiHud.ShowItemGet(new Item(Other.UISupport.UISupport.GetSprite("coins_chest_01"),
                    $"+{_value} {_localization.Get("Dublon", "Name")}"));
                // The first statistic adds the amount gained, while the next only increments a
                // loot counter.
                _statisticsAdd.Fire("player.collected.dublon", _value);
                _statisticsInc.Fire("player.loot.Dublons");
                _stateChange.Fire(ScreenState.None);
                _containerManager.DestroyCurrent();
            }

            // Runs for every result, so a skipped or failed video still closes the window, just
            // without the reward.
            OnClose();
        }

        /// <summary>
        /// Wraps the back signal used by OnClose; only Back is kept from the arguments.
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
