/*
 * Delays each requested dialog. The start signal looks up a dialog by event uid and arms a timer;
 * Step, called once per frame, opens the dialog window through Transitions after four seconds have
 * built up. Screen state changes are recorded, so IsPaused is true whenever the state is anything
 * other than None.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Dialogs.Models;
using Dialogs.Signals;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;

namespace Dialogs.Managers {
    public class StartDialogManager : IStepable {
        private const float TimePeriod = 4f;

        private readonly DialogSignals _dialogSignals;
        private readonly Dialogs _dialogs;
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _stateChange;

        private ScreenState _state;

        private bool _isDialogTime;
        private Dialog _dialog;
        private float _timer;

        public StartDialogManager(
            DialogSignals dialogSignals,
            Transitions transitions,
            ScreenStateChange stateChange,
            Dialogs dialogs) {
            _dialogSignals = dialogSignals;
            _transitions = transitions;
            _dialogs = dialogs;
            _stateChange = stateChange;

            _dialogSignals.Start.Listen(OnStartDialog);
            _stateChange.Listen(OnStateChange);
        }

        public bool IsPaused {
            get { return _state != ScreenState.None; }
        }

        public void Step() {
            if (_isDialogTime) {
                // Time builds up only while armed; the window opens once, and then the timer
                // disarms and resets.
                _timer += Time.deltaTime;
                if (_timer >= TimePeriod) {
                    _transitions.Dialog.Fire(_dialog);
                    _isDialogTime = false;
                    Debug.Log("Timer = " + _timer);
                    _timer = 0;
                }
            }
        }

        /// <summary>
        /// A new request replaces any pending one and restarts the timer. An unknown event uid
        /// leaves the manager disarmed.
        /// </summary>
        private void OnStartDialog(string eventUid) {
            _dialog = _dialogs.GetDialog(eventUid);
            _isDialogTime = _dialog != null;
            _timer = 0;
            Debug.Log("Start Timer");
        }

        private void OnStateChange(ScreenState state) {
            _state = state;
        }

        /// <summary>
        /// Wraps the window controller's open signal for DialogWindowManager with a Dialog
        /// argument.
        /// </summary>
        public class Transitions {
            public readonly OpenSignal<DialogWindowManager, Dialog> Dialog;

            public Transitions(WindowsController window) {
                Dialog = window.Window<DialogWindowManager, Dialog>();
            }
        }
    }
}
