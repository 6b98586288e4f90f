/*
 * Activity that is actual only while the last swimming signal reported swimming, whatever the
 * screen state. It has an empty icon and a high priority, and acting on it only logs a message.
 */
namespace Survival.Activities
{
    using Signals;
    using Windows;

    public class Swimming : IActivity
    {
        private readonly Signals.Swimming _onSwimming;

        private bool _isSwim;

        public Swimming(Signals.Swimming onSwimming)
        {
            _onSwimming = onSwimming;
            _onSwimming.Listen(OnSwimming);
        }

        private void OnSwimming(bool isSwim)
        {
            _isSwim = isSwim;
        }

        // Вернуть пустую иконку
        public string Icon => "icon-empty";
        public int Priority => 990;

        public bool IsActual(ScreenState state)
        {
            return _isSwim;
        }

        public void Act()
        {
            D.Log("Does nothing");
        }

        public bool Check()
        {
            // Always false, whatever the swimming state.
            return false;
        }
    }
}
