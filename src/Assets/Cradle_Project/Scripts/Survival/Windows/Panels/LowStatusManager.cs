/*
 * Watches the player's health, thirst and hunger each step and opens alert windows, pausing the
 * screen, when a value drops to its current alert threshold. The constructor subscribes to
 * swimming, pause and level-unload signals and drops all three on unload, so none of them outlives
 * the level. Initialize builds the per-event state from EventParams. The event-message helpers
 * then use that state to send timed, start and finish messages keyed by status uid. Flags stop a
 * message from repeating until consuming food or drink re-arms it.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Observer;
using Observer.Interfaces;
using Spreadsheets.Stepables;
using Survival.Models;
using Survival.Signals;
using Survival.Windows.Panels;
using Things.Models;
using Zenject;
using LoadLevelManager.Signals;
using Quests;

namespace Survival.Windows.Panels
{
    public class LowStatusManager: IStepable, IInitializable
    {
        private readonly Transitions _transitions;
        private readonly PlayerStatus _statusPlayer;
        private readonly Signals.Swimming _onSwimming;
        private readonly EventParams _eventParams;
        private readonly Signals.EventMessage _eventMessage;
        private readonly Signals.Consume _onConsume;
        private readonly ObserverManager _observerManager;
        private readonly UnloadLevel _unloadLevel;
        private readonly TutorialManager _tutorialManager;
        private readonly Pause _pause;
        
        /// <summary>
        /// Mirrors the last Swimming signal; Step raises no alerts while it is true.
        /// </summary>
        private bool _isSwim;
        /// <summary>
        /// True once a zero-value message has started; it blocks further ones until consumption
        /// clears it.
        /// </summary>
        private bool _isShow;
        private bool _isPause;
        
        private Param[] _params;
        
        /// <summary>
        /// Shared observer keyed "UseActivity"; while its value is true, Step raises no alerts.
        /// </summary>
        private IObserver<bool> _isUseActivity;
        private ScreenStateChange _screenState;

        private bool _isAlreadyOpenAlert;
        
        public LowStatusManager
        (
            Transitions transitions,
            PlayerStatus statusPlayer,
            Survival.Signals.Swimming onSwimming,
            EventParams eventParams,
            Signals.EventMessage eventMessage,
            Signals.Consume onConsume,
            ObserverManager observerManager,
            UnloadLevel unloadLevel,
            TutorialManager tutorialManager,
            Pause pause,
            ScreenStateChange screenState
        )
        {
            _transitions = transitions;
            _statusPlayer = statusPlayer;
            _onSwimming = onSwimming;
            _eventParams = eventParams;
            _eventMessage = eventMessage;
            _onConsume = onConsume;
            _observerManager = observerManager;
            _unloadLevel = unloadLevel;
            _screenState = screenState;
            _tutorialManager = tutorialManager;
            _pause = pause;
            _isUseActivity = _observerManager.GetObserver<bool>("UseActivity");
            _onSwimming.Listen(OnSwim);
            _unloadLevel.Listen(OnUnloadLevel);
            _pause.Listen(OnPause);
        }

        public bool IsPaused => _isPause;

        public void Step()
        {
            // Returns early when the tutorial record reports done, while swimming, or during an
            // activity.
            if (_tutorialManager.GetJson().IsTutorialDone || _isSwim || _isUseActivity.Value)
            {
                return;
            }

            // Health is checked first. On a single step the health alert and a thirst or hunger
            // alert can both fire, and each is followed by a pause.
            if (CheckStatus(_statusPlayer.Health))
            {
                _transitions.HpAlertManager.Fire();
                _screenState.Fire(ScreenState.Pause);
            }

            foreach (var status in new[] { _statusPlayer.Thirst, _statusPlayer.Hunger })
            {
                if (CheckStatus(status))
                {
                    _transitions.ThirstHungerAlertManager.Fire(status);
                    _screenState.Fire(ScreenState.Pause);
                }
            }
        }

        private void OnPause(bool cond) => _isPause = cond;

        private void OnUnloadLevel()
        {
            _onSwimming.Unlisten(OnSwim);
            _unloadLevel.Unlisten(OnUnloadLevel);
            _pause.Unlisten(OnPause);
        }

        private void OnSwim(bool isSwim)
        {
            _isSwim = isSwim;
        }

        /// <summary>
        /// Re-arms events that the consumed item lifts the status past. The projected level is the
        /// normalized value plus the item's gain divided by the maximum. At 0.1 with a gain of 30
        /// out of 100 it is 0.4, so a Hunger event at 0.25 can fire again while one at 0.5 stays
        /// spent. Any positive gain also finishes the zero message and clears the show flag.
        /// </summary>
        private void CheckStatusOnConsume(Item item)
        {
            if (item.OnConsume.Hunger > 0)
            {
                foreach (var eventParam in _params)
                {
                    if (eventParam.EventParam.Status == "Hunger" && (_statusPlayer.Hunger.Normalized() + (item.OnConsume.Hunger / _statusPlayer.Hunger.Maximum)) > eventParam.EventParam.Value)
                    {
                        eventParam.IsHappen = false;
                    }
                }
                _eventMessage.Fire("Hunger0", EventMessageType.Finish);
                _isShow = false;
            }

            if (item.OnConsume.Thirst > 0)
            {
                foreach (var eventParam in _params)
                {
                    if (eventParam.EventParam.Status == "Thirst" && (_statusPlayer.Thirst.Normalized() + (item.OnConsume.Thirst / _statusPlayer.Thirst.Maximum)) > eventParam.EventParam.Value)
                    {
                        eventParam.IsHappen = false;
                    }
                }
                _eventMessage.Fire("Thirst0", EventMessageType.Finish);
                _isShow = false;
            }
        }

        /// <summary>
        /// True when the normalized value is at or below the threshold for CurrentAlertStep. The
        /// step then advances, so the next check uses the threshold for the following step.
        /// </summary>
        private bool CheckStatus(Status status)
        {
            if (status.Normalized() <= status.CurrentAlertNormilized())
            {
                status.CurrentAlertStep++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends at most one timed message per call. It picks the first unspent event for this
        /// status whose value the status has dropped to, keys the message as status plus message
        /// key, and marks that event spent.
        /// </summary>
        private void CheckStatusForEvents(Status status)
        {
            if (_params == null)
            {
                return;
            }
            foreach (var eventParam in _params)
            {
                if (status.Uid == eventParam.EventParam.Status && status.Normalized() <= eventParam.EventParam.Value && !eventParam.IsHappen)
                {
                    _eventMessage.Fire(eventParam.EventParam.Status + eventParam.EventParam.MessageKey, EventMessageType.Timer);
                    eventParam.IsHappen = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Starts the zero message, keyed as status plus "0", for the first event entry matching
        /// this status once the status is empty. It relies on Initialize having filled the event
        /// list.
        /// </summary>
        private void CheckStatusFor0(Status status)
        {
            if (_isShow)
            {
                return;
            }
                
            foreach (var param in _params)
            {
                if (status.Uid == param.EventParam.Status && status.Normalized() <= 0)
                {
                    _eventMessage.Fire(param.EventParam.Status + "0", EventMessageType.Start);
                    _isShow = true;
                    break;
                }
            }
        }

        public void Initialize() => SetParams();
        
        private void SetParams()
        {
            _params = new Param[_eventParams.Params.Length];
            for (var i = 0; i < _params.Length; i++)
            {
                _params[i] = new Param(_eventParams.Params[i]);
            }
        }

        /// <summary>
        /// Wraps one configured event with a spent flag that starts false.
        /// </summary>
        private class Param
        {
            public readonly string Uid;
            public readonly global::Things.Models.EventParams.EventMessageParam EventParam;
            public bool IsHappen;

            public Param(global::Things.Models.EventParams.EventMessageParam eventParam)
            {
                EventParam = eventParam;
                Uid = eventParam.Status + eventParam.Condition;
                IsHappen = false;
            }
        }
        
        
        /// <summary>
        /// Alert window signals; the thirst-hunger one carries the Status that triggered it.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<HpAlertManager> HpAlertManager;
            public readonly OpenSignal<ThirstHungerAlertManager, Status> ThirstHungerAlertManager;

            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                HpAlertManager = window.Window<HpAlertManager>();
                ThirstHungerAlertManager = window.Window<ThirstHungerAlertManager, Status>();
            }
        }
    }
}
