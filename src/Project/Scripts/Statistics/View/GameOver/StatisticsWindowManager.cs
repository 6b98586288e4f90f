/*
 * Fills the game-over window with three local statistics and a death-reason heading taken from the
 * saved player. When the next button is pressed, it marks the player dead, clears saved items,
 * saves and reloads the Game scene. Show must run before the button can be used, since Respawn
 * works on the player object that Show loads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Adrvertise;
using LoadLevelManager;
using Save.Models;
using Survival.Controllers;
using Things.Models;
using UnityEngine;

namespace Survival.GameOver
{
    public class StatisticsWindowManager : AbstractWindowManager
    {
        private readonly StatisticsWindowView _view;
        private readonly LocalizationManager _localization;
        private readonly Statistics.StatisticsManager _statisticsManager;
        private readonly AnalyticsManager _analytics;
        private readonly LevelManager _levelManager;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsRaft _analyticsRaft;
        
        private PlayerJson _player;
        
        public StatisticsWindowManager(
            StatisticsWindowView view,
            LocalizationManager localization,
            Statistics.StatisticsManager statisticsManager,
            AnalyticsManager analytics,
            LevelManager levelManager,
            PlayerManager playerManager,
            AnalyticsRaft analyticsRaft
        ) : base(view)
        {
            _view = view;
            _localization = localization;
            _statisticsManager = statisticsManager;
            _analytics = analytics;
            _levelManager = levelManager;
            _playerManager = playerManager;
            _analyticsRaft = analyticsRaft;
        }

        public override void Show()
        {
            var currentStatistic = new List<long>();
            _player = _playerManager.GetPlayerJson();
            // The game-time total is divided by 900 and truncated when cast to long, so a total of
            // 9000 shows as 10.
            double seconds = _statisticsManager.GetLocalEntry("player.gameTime").Total / 900d;
            double kills = _statisticsManager.GetLocalEntry("player.enemyKills").Total;
            double resources = _statisticsManager.GetLocalEntry("resource.collected.all").Total;
            currentStatistic.Add((long) seconds);
            currentStatistic.Add((long) kills);
            currentStatistic.Add((long) resources);

            var deathType = _player.Death;
            var deathText = _localization.Get("GameOver.Reason", deathType);

            // Every death type except "Shark" sets the weapon hint subheader.
            if (deathType != "Shark")
            {
                var hintText = _localization.Get("GameOver.WeaponHint");
                _view.SetSubheader(hintText);
            }
            
            if (deathType == "SpiderTutorial")
            {
                _analyticsRaft.OnDeathInTutorial();
            }
            
            _view.SetHeading(deathText.ToUpper(CultureInfo.InvariantCulture));
        
            // The numbers go to the view in the order it reads them: time, kills, resources.
            _view.Show(currentStatistic.ToArray());
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnNext);
        }

        /// <summary>
        /// Unlistens first, so a second click cannot start another respawn.
        /// </summary>
        private void OnNext()
        {
            _view.Unlisten();
            Respawn();
        }

        /// <summary>
        /// The player is marked dead, set to a one-way respawn and stripped of saved items, then
        /// saved before the scene load starts.
        /// </summary>
        private void Respawn()
        {
            _analytics.Event("player.respawn");
            _player.RespawnType =  RespawnType.OneWay;
            _player.IsDie = true;
            _player.SavedItems = new List<Ingredient>(); 
            _playerManager.Save();
            _levelManager.LoadScene("Game");
        }

        private static void RateUs()
        {
            Application.OpenURL("market://details?id=com.example.app");
        }

        private void OnShare()
        {
            RateUs();
        }
    }
}
