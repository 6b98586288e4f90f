/*
 * Copies the saved world time from a player save into the shared "WorldTime" observable; the
 * registered observer must be an Observable<float> for the cast to succeed.
 */
using Observer;
using Observer.Models;
using Save.Models;

namespace Other
{
    public class WorldTimeManager
    {
        private readonly ObserverManager _observers;

        public WorldTimeManager(ObserverManager observers)
        {
            _observers = observers;
        }

        public void SetTime(PlayerJson json)
        {
            ((Observable<float>) _observers.GetObserver<float>("WorldTime")).SetValue(json.CurrentWorldTime);
        }
    }
}
