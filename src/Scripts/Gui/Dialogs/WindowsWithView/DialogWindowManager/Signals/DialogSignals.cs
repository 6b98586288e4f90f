/*
 * Holds the start-dialog signal, which carries the event uid of the dialog to start.
 */
using Zenject;

namespace Dialogs.Signals {
    public class DialogSignals {
        public StartDialog Start;

        public DialogSignals(StartDialog start) {
            Start = start;
        }

        public class StartDialog : Signal<string, StartDialog> {
        }
    }
}
