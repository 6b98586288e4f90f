/*
 * Holds the services needed to open the updates announcement window. The nested Transitions class
 * gets that window's open signal from the windows controller at injection time, and the private
 * Anounce routine fires it.
 */
using Acme.Cloud.DataService.Interfaces;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.Map 
{
    public class AnnounceManager
    {
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly Statistics.StatisticsManager _statistics;
        private readonly MapSignals.ZoomIn _zoomIn;

        private bool _anounceOpened = false;
        
        public AnnounceManager(IDataService dataService, Transitions transitions, Statistics.StatisticsManager statistics)
        {
            _dataService = dataService;
            _transitions = transitions;
            _statistics = statistics;
        }
        
        public void Initialize()
        {
        }

        private void Anounce()
        {
            _transitions.Announce.Fire();
        }

        /// <summary>
        /// Built by injection. It asks the windows controller once for the UpdatesAnnounceManager
        /// open signal, so Announce is set before any Anounce call fires it.
        /// </summary>
        public class Transitions
        {
            public readonly Acme.Gui.Signals.OpenSignal<UpdatesAnnounceManager> Announce;

            [Inject]
            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                Announce = window.Window<UpdatesAnnounceManager>();
            }
        }
    }
}
