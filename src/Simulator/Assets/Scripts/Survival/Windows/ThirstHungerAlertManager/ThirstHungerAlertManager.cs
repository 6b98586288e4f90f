/*
 * Shows an alert window for low hunger or thirst. Show draws both statuses as whole percentages in
 * their current colours, and Open stores the Status it is given. Closing fires the back signal and
 * resets the screen state to None. The inventory button does the same, then switches the screen
 * state to Backpack, logs the open and opens the backpack window. It also fires the low-status
 * signal with the stored status's Uid.
 */
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Observer.Models;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;

namespace Survival.Windows
{
    public class ThirstHungerAlertManager : AbstractWindowManager, IOpen<Status>
    {
        private readonly UIThirstHungerAlertView _view;
        private readonly OnBack _onBack;
        private readonly PlayerStatus _status;
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _screenState;
        /// <summary>
        /// Backed by an Observable named ScreenState, so assignments go through SetValue rather
        /// than a plain field.
        /// </summary>
        private ScreenState _state
        {
            get => _observableScreenState.Value;
            set => _observableScreenState.SetValue(value);
        }
        
        private Observable<ScreenState> _observableScreenState = new Observable<ScreenState>("ScreenState", true);
        private readonly AnalyticsManager _analytics;
        private readonly Survival.Signals.LowStatusSignal _lowStatus;
        private Status _currentStatus;

        public ThirstHungerAlertManager(
            UIThirstHungerAlertView view,
            OnBack onBack,
            PlayerStatus status,
            Transitions transitions,
            Survival.Signals.ScreenStateChange screenState,
            Acme.Analytics.AnalyticsManager analytics,
            Survival.Signals.LowStatusSignal lowStatus) : base(view) {
            _view = view;
            _onBack = onBack;
            _status = status;
            _transitions = transitions;
            _screenState = screenState;
            _analytics = analytics;
            _lowStatus = lowStatus;
        }

        public override void Listen() {
            _view.Listen(OnClose, OnInventory);
        }

        private void OnClose() {
            _onBack.Fire();
            _screenState.Fire(ScreenState.None);
        }

        private void OnInventory() {
            // Closes first, so None is fired before Backpack and Backpack is the last state sent.
            OnClose();
            _state = ScreenState.Backpack;
            _screenState.Fire(_state);
            _analytics.Event("ui.open", new System.Collections.Generic.Dictionary<string, object>{{"name", "backpack.open"}});
            _transitions.Backpack.Fire("InventoryInfoNEW");
            // Needs Open to have set _currentStatus before the button is pressed.
            _lowStatus.Fire(true,_currentStatus.Uid);
        }
               
        public override void Show() {
            // The normalized value is scaled by 100 and truncated by the int cast, so 0.456 shows
            // as 45.
            var hunger = (int) (_status.Hunger.Normalized() * 100);
            var thirst = (int) (_status.Thirst.Normalized() * 100);

            _view.SetHunger(hunger, _status.Hunger.CurrentColor());
            _view.SetThirst(thirst, _status.Thirst.CurrentColor());
            
            
            base.Show();
        }
        
        public void Open(Status value) {
            _currentStatus = value;
        }

        public class Transitions {
            public readonly OpenSignal<BackpackManager, string> Backpack;

            public Transitions(WindowsController window) {
                Backpack = window.Window<BackpackManager, string>();
            }
        }
    }
}
