/*
 * Holds the four replace signals in one injectable object. Init, reset and rotate carry no data,
 * while choose carries the ConstructionInstance that was picked, so managers listen and fire
 * through these fields.
 */
using Construct.Model;
using Zenject;

namespace Construct.Replace.Signals
{
    public class ReplaceSignals
    {
        public Init InitReplace;
        public Choose ChooseReplace;

        public Reset ResetReplace;
        public Rotate RotateBuilding;

        public ReplaceSignals(Init init, Reset reset, Rotate rotate, Choose choose)
        {
            InitReplace = init;
            ChooseReplace = choose;

            ResetReplace = reset;
            RotateBuilding = rotate;
        }

        public class Init : Signal<Init>
        {
        }

        public class Reset : Signal<Reset>
        {
        }

        public class Rotate : Signal<Rotate>
        {
        }

        public class Choose : Signal<ConstructionInstance, Choose>
        {
        }
    }
}
