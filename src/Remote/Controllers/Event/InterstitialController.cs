using Acme.Cloud.DataService.Interfaces;
using DefaultNamespace;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Quests;
using Statistics;
using Statistics.Signals;
using Zenject;

namespace Survival.Helpers
{
    public class InterstitialController
    {
        private const float TIME_TO_NEXT_ADV = 180f;
        private const int STEPS_TO_NEXT_ADV = 3;

        private readonly TutorialDone _tutorialDone;
        private readonly PlayerManager _playerManager;
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsManager _statistics;
        private readonly TutorialManager _tutorialManager;
        private readonly IDataService _dataService;
        private readonly StatisticsInc _statisticsInc;
        
        private bool _tutorDone;
        private float _time;
        private int _step;
        private int _showCount;
        private int _currestStartGame;

        public InterstitialController(
            TutorialDone tutorialDone, 
            PlayerManager playerManager, 
            AdvertiseShow advertise,
            StatisticsManager statistics,
            IDataService dataService,
            TutorialManager tutorialManager,
            StatisticsInc statisticsInc)
        {
            _tutorialDone = tutorialDone;
            _playerManager = playerManager;
            _advertise = advertise;
            _statistics = statistics;
            _dataService = dataService;
            _statisticsInc = statisticsInc;
            _tutorialManager = tutorialManager;

            if (_tutorialManager.GetJson() != null)
                _tutorDone = _tutorialManager.GetJson().IsTutorialDone;
            else
                _tutorDone = false;
            
            _tutorialDone.Listen(OnTutorDone);

            InitParameters();

            _time = 0f;
        }

        public void Show()
        {
            if (!_tutorDone)
            {
                return;
            }

            _step++;
            if (_step < STEPS_TO_NEXT_ADV || Time.time < _time)
            {
                return;
            }

            InitParameters();
            _showCount++;
            _advertise.ShowInterstitial("interstitial");
        }

        private void InitParameters()
        {
            _time = Time.time + TIME_TO_NEXT_ADV;
            _step = 0;
        }
    
        private void OnTutorDone()
        {
            _tutorDone = true;
        }
    }
}
