/*
 * Drives the popup shown after a main box prize is opened. Open fills the view with the prize
 * item, its count and a localized reopen label. Listen wires the view's again and close buttons.
 * Again fires one back signal, while close fires it twice and then sets the screen state to None.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;

namespace Survival.Windows
{
    public class MainBoxPrizeOpenManager : AbstractWindowManager, IOpen<MainBoxPrizeOpenManager.PrizeForMainBox>, IPopUp
    {
        private readonly UIMainBoxPrizeOpen _view;
        private readonly LocalizationManager _localization;
        private readonly MainBoxOpenManager.Settings _settings;
        private readonly OnBack _onBack;
        private readonly ScreenStateChange _stateChange;
        
        
        public MainBoxPrizeOpenManager(UIMainBoxPrizeOpen view, LocalizationManager localization, 
            MainBoxOpenManager.Settings settings, OnBack onBack, ScreenStateChange stateChange) : base(view)
        {
            _view = view;
            _localization = localization;
            _settings = settings;
            _onBack = onBack;
            _stateChange = stateChange;
        }

        public override void Listen()
        {
            _view.Listen(OnAgain, OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
            _onBack.Fire();
            _stateChange.Fire(ScreenState.None);
        }

        private void OnAgain()
        {
            _onBack.Fire();
        }
        
        
        public void Open(PrizeForMainBox value)
        {
            // The localized MainBox/Reopen pattern gets the repeat count as argument 0 and the
            // number of configured costs as argument 1, so againCount 2 with three costs passes
            // (2, 3).
            _view.SetAgainText(string.Format(_localization.Get("MainBox", "Reopen"),
                value._againCount, _settings.Costs.Length));
            _view.SetItem(value.Item, value.Count);
        }

        /// <summary>
        /// Carries the data Open needs: the repeat count, the prize item and how many of it were
        /// won.
        /// </summary>
        public class PrizeForMainBox
        {
            public int _againCount;
            public Item Item;
            public int Count;

            public PrizeForMainBox(int againCount, Item item, int count)
            {
                _againCount = againCount;
                Item = item;
                Count = count;
            }
        }
    }
}
