/*
 * Alert window that shows the player's health as a whole percentage, computed when Show runs.
 * Closing fires back and sets the screen state to None. The inventory button first performs that
 * close. It then sets the screen state to Backpack through an observable value, logs a "ui.open"
 * analytics event and opens the backpack with "InventoryInfoNEW".
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Observer.Models;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using Zenject;
using Analytics = Acme.Analytics;

namespace Survival.Windows
{
    public class HpAlertManager : AbstractWindowManager
    {
        private readonly UIHpAlertView _view;
        private readonly OnBack _onBack;
        private readonly PlayerStatus _status;
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _screenState;
        private readonly Analytics.AnalyticsManager _analytics;

        /// <summary>
        /// Backing store for _state; reads and writes of _state go through this observable named
        /// after ScreenState.
        /// </summary>
        private Observable<ScreenState> _observableScreenState = new Observable<ScreenState>(nameof(ScreenState), true); 
        private ScreenState _state
        {
            get => _observableScreenState.Value;
            set => _observableScreenState.SetValue(value);
        }
        
        public HpAlertManager(UIHpAlertView view, OnBack onBack, PlayerStatus status,
            Transitions transitions, ScreenStateChange screenState, Analytics.AnalyticsManager analytics) 
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _status = status;
            _transitions = transitions;
            _screenState = screenState;
            _analytics = analytics;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnInventory);
        }

        private void OnClose()
        {
            _onBack.Fire();
            _screenState.Fire(ScreenState.None);
        }

        private void OnInventory()
        {
            OnClose();
            // OnClose has just fired None, so the state ends as Backpack because this second
            // signal comes after it.
            _state = ScreenState.Backpack;
            _screenState.Fire(_state);
            _analytics.Event("ui.open", new System.Collections.Generic.Dictionary<string, object>()
            {
                {"name", "backpack.open"}
            });
            _transitions.Backpack.Fire("InventoryInfoNEW");
        }

        public override void Show()
        {
            // The cast truncates; for example, a normalized health of 0.456 gives 45.6 and shows
            // 45.
            var value = (int) (_status.Health.Normalized() * 100);
            _view.SetHp(value);
            base.Show();
        }

        /// <summary>
        /// Gets from WindowsController an open signal for BackpackManager that takes a string
        /// argument.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;

            public Transitions(WindowsController window)
            {
                Backpack = window.Window<BackpackManager, string>();
            }
        }
    }
}
