/*
 * Groups the show and hide message signals passed to its constructor into one object. ShowMessage
 * carries a string plus an object array, and HideMessage carries nothing.
 */
namespace Survival.Signals
{
    public class TextMessageSignals
    {
        public readonly ShowMessage Show;
        public readonly HideMessage Hide;

        public TextMessageSignals(ShowMessage show, HideMessage hide)
        {
            Show = show;
            Hide = hide;
        }
    }
    
    public class ShowMessage : Zenject.Signal<string, object[], ShowMessage>
    {
    }

    public class HideMessage : Zenject.Signal<HideMessage>
    {
    }
}
