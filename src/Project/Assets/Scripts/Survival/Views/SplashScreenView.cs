/*
 * When the splash scene starts, this logs session analytics, shows the localized version label,
 * updates stored launch counters and records whether the app version has changed. After _pause
 * real seconds, Update loads the "Game" scene if the player has no saved JSON, or "Map" if it has,
 * and then turns itself off.
 */
#region

using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Adrvertise;
using Statistics;
using Statistics.Signals;
using Survival.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

#endregion

namespace Survival.Views {
    public class SplashScreenView : MonoBehaviour {
        [SerializeField]
        private Text _labelVersion;
        [SerializeField]
        private float _pause = .1f; // в секундах

        private float _time;

        private const string SAVE_VERSION = "save.version.game";

        [Inject]
        private AnalyticsManager _analitics;
        [Inject]
        private StatisticsManager _statistics;
        [Inject]
        private LoadLevelManager.LevelManager _levelManager;
        [Inject]
        private LocalizationManager _localization;
        [Inject]
        private PlayerManager _playerManager;
        [Inject]
        private StatisticsAdd _statisticsAdd;
        [Inject]
        private IDataService _dataService;
        [Inject]
        private AnalyticsRaft _analyticsRaft;


        private void Start() {
            // A new player gets both events, because the continue event below fires for every
            // player.
            if ( _playerManager.IsNewPlayer ) {
                _analitics.Event( "game.session.start" );
            }

            _analitics.Event( "game.session.continue" );
            // realtimeSinceStartup ignores Time.timeScale, so the pause still runs while the game
            // is paused.
            _time                                         = Time.realtimeSinceStartup;
            _analyticsRaft.OnTutorialEvent( "splashscreen" );
            _analyticsRaft.PlayerInGame72Hour();
            _labelVersion.text = string.Format( _localization.Get( "GameOver", "Version" ), Application.version );

            // The first launch stores 0 and each later launch adds 1, so the third launch stores
            // 2.
            if ( !_dataService.Has( SpecialOfferModul.SpecialOfferStarter.GAME_STARTED_COUNT ) ) {
                _dataService.SetInt( SpecialOfferModul.SpecialOfferStarter.GAME_STARTED_COUNT, 0 );
            }
            else {
                _dataService.SetInt( SpecialOfferModul.SpecialOfferStarter.GAME_STARTED_COUNT,
                    _dataService.GetInt( SpecialOfferModul.SpecialOfferStarter.GAME_STARTED_COUNT ) + 1 );
            }

            _statisticsAdd.Fire( "player.gameStart", 1 );

            // This resets the counter only if the key already exists; a missing key stays missing.
            if ( _dataService.Has( "show.count.interstitial" ) ) {
                _dataService.SetInt( "show.count.interstitial", 0 );
            }

            ActionAfterUpdateGame();
        }

        private void ActionAfterUpdateGame() {
            // A missing or different saved version deletes the island save, sets IsGameUpdate to
            // the new version string and stores that version; a matching version sets IsGameUpdate
            // to "No".
            if ( !_dataService.Has( SAVE_VERSION ) || _dataService.GetString( SAVE_VERSION ) != Application.version ) {
                _dataService.Delete( Islands.IslandsGenerator.ISLANDS_SAVE_KEY );
                _playerManager.IsGameUpdate = Application.version;
                _dataService.SetString( SAVE_VERSION, Application.version );
            }
            else {
                _playerManager.IsGameUpdate = "No";
            }
        }

        private void Update() {
            if ( Time.realtimeSinceStartup - _time > _pause ) {
                if ( _playerManager.GetPlayerJson() == null ) {
                    _levelManager.LoadScene( "Game" );
                }
                else {
                    _levelManager.LoadScene( "Map" );
                }

                // Turning the component off stops Update, and pushing _time about 10000 seconds
                // ahead keeps the check false if it is turned back on.
                enabled = false;
                _time = Time.realtimeSinceStartup + 10000f;
            }
        }
    }
}
