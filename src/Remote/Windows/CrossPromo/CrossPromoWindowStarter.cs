using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using UnityEngine;

namespace Plugins.Extensions.CrossPromoModule.CrossPromoWindow
{
    public class CrossPromoWindowStarter
    {
        private readonly Transitions _transitions;
        private readonly IDataService _dataService;
        private bool _isCrosspromAlreadyStarted;

        private const string SAVE_SHOW_COUNTER = "crosspromo.show.counter";
        
        public class Transitions
        {
            //open cross promo
            public readonly OpenSignal<CrossPromoWindowManager, int> CrossPromo;
            public Transitions(WindowsController window)
            {
                CrossPromo = window.Window<CrossPromoWindowManager, int>();
            }
        }

        public CrossPromoWindowStarter(
            Transitions transitions,
            IDataService dataService)
        {
            _transitions = transitions;
            _dataService = dataService;
        }

        public void Start()
        {
            if(_isCrosspromAlreadyStarted)
                return;
            
            if (!IsNeedShow())
                return;
            
            var randomApp = AppWithFreeImpressions();

            if (randomApp == -1)
                return;

            _transitions.CrossPromo.Fire(randomApp);
            _isCrosspromAlreadyStarted = true;
        }

        private int AppWithFreeImpressions()
        {
            var startFrom = Random.Range(0, CrossPromoManager.Instance.GetCount());

            for (int i = 0; i < CrossPromoManager.Instance.GetCount(); i++)
            {
                var index = startFrom + i;
                
                if (index >= CrossPromoManager.Instance.GetCount())
                    index -= CrossPromoManager.Instance.GetCount();

                if (CrossPromoManager.Instance.IsFreeImpressions(index))
                    return index;
            }

            return -1;
        }
        
        private bool IsNeedShow()
        {
            if (!CrossPromoManager.Instance.IsLoaded)
                return false;

            int counter = -1;
            
            if (_dataService.Has(SAVE_SHOW_COUNTER))
                counter = _dataService.GetInt(SAVE_SHOW_COUNTER);

            counter++;
            _dataService.SetInt(SAVE_SHOW_COUNTER, counter);
            _dataService.Save();

            if (counter % CrossPromoManager.Instance.GetFrequency() != 0)
                return false;

            return true;
        }
    }
}
