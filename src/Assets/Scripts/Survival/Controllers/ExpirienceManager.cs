/*
 * Tracks the player's experience and level: the constructor subscribes to the experience signal,
 * and each award is shown as a "+ amount" popup and added to the saved player record. Crossing the
 * current level's threshold raises the level and carries the remainder over. Progress bar, level
 * label, level-up signal and analytics are all driven along that path. Initialize restores the
 * view from the saved level.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Adrvertise;
using Save.Models;
using Spreadsheets.Stepables;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class ExpirienceManager : IHud, IInitializable
    {
        private readonly UIHudStatusBar _view;
        private readonly AddExpirience _addExpirience;
        private readonly PlayerLevels _levels;
        private readonly Survival.Controllers.PlayerManager _playerManager;
        private readonly AnalyticsManager _analytics;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly LevelUp _levelUp;

        public ExpirienceManager(
            UIHudStatusBar view,
            AddExpirience addExpirience,
            PlayerLevels levels,
            Survival.Controllers.PlayerManager playerManager,
            LevelUp levelUp,
            AnalyticsManager analytics,
            AnalyticsRaft analyticsRaft
        )
        {
            _view = view;
            _addExpirience = addExpirience;
            _levels = levels;
            _playerManager = playerManager;
            _analytics = analytics;
            _analyticsRaft = analyticsRaft;
            _levelUp = levelUp;

            _addExpirience.Listen(AddExpirience);
        }


        /// <summary>
        /// Fetched anew on every access, so each property below reads whatever record the player
        /// manager returns at that moment.
        /// </summary>
        private PlayerJson Player => _playerManager.GetPlayerJson();

        /// <summary>
        /// Indexed by the zero-based stored level; Initialize clamps that level to the last index
        /// so this lookup stays in range.
        /// </summary>
        private float ExpirienceForLevel => _levels.Levels[Player.Level].Expirience;

        private float CurrentExpirience
        {
            get => Player.CurrentExpirience;
            set
            {
                Player.CurrentExpirience = value;
                // Levels up only while the stored level is below the last index. Example:
                // threshold 100, experience 90, award 30 gives 120, so 20 is kept, the level rises
                // and AddExp re-adds 20 against the next threshold, repeating if that overflows
                // too.
                if (_levelMax > _level && CurrentExpirience >= ExpirienceForLevel)
                {
                    var expirience = CurrentExpirience - ExpirienceForLevel;
                    UpLevel();
                    AddExp((int) expirience);
                }
            }
        }

        private int _levelMax => _levels.Levels.Length;

        /// <summary>
        /// One-based level for display, capped at the number of levels; stored level 4 shows as 5.
        /// </summary>
        private int _level => Mathf.Min(Player.Level + 1, _levelMax);

        public string Uid => "Expirience";

        public void Attach(Transform parent)
        {
        }

        public void Detach()
        {
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        private void Show(int amount)
        {
            if (amount <= 0)
            {
                return;
            }

            _view.ShowExpirience($"+ {amount}");
        }

        private void AddExpirience(int amount)
        {
            Show(amount);
            AddExp(amount);
        }

        private void AddExp(int amount)
        {
            CurrentExpirience += amount;
            _view.SetProgress(CurrentExpirience / ExpirienceForLevel);
        }

        private void UpLevel()
        {
            if (Player.Level >= _levels.Levels.Length - 1)
            {
                return;
            }

            // Pre-increment sends the new stored level with false, unlike Initialize, which sends
            // true.
            _levelUp.Fire(++Player.Level, false);
            if (Player.Level == 4)
            {
                _analyticsRaft.UpLevel5();
            }

            // Goes through the setter, which re-checks against the new level's threshold before
            // the carried remainder is added.
            CurrentExpirience = 0f;
            var level = _level;
            _view.SetLevel(level);

            var param = new Dictionary<string, object>
            {
                {"Level", level.ToString()}
            };
            _analytics.Event("player.level.up", param);
        }

        public void Initialize()
        {
            if (Player.Level >= _levels.Levels.Length - 1)
            {
                Player.Level = _levels.Levels.Length - 1;
            }

            _view.SetLevel(_level);
            // With the level clamped above, _level minus one equals the stored level.
            _levelUp.Fire(_level - 1, true);
            _view.SetProgress(CurrentExpirience / ExpirienceForLevel);
        }
    }
}
