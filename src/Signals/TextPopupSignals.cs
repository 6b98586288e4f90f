/*
 * Declares ShowStatus and HideStatus, Zenject signals that each carry a string. StatusSignals
 * holds one of each, passed in through its constructor.
 */
namespace Survival.Signals
{
    public class ShowStatus : Zenject.Signal<string, ShowStatus>{}

    public class HideStatus : Zenject.Signal<string, HideStatus>{}

    public class StatusSignals
    {
        public readonly ShowStatus Show;
        public readonly HideStatus Hide;

        public StatusSignals(ShowStatus show, HideStatus hide)
        {
            Show = show;
            Hide = hide;
        }
    }
}
