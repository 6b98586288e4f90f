/*
 * Holds the player's status values and keeps Health's maximum in step with the player's level. The
 * constructor subscribes to the level-up and unload-level signals, and the unload handler removes
 * both subscriptions. Level-up events that arrive after that no longer change Health.
 */
using Survival.Signals;
using System;
using System.Collections.Generic;
using Things.Models;
using LoadLevelManager.Signals;
using System.Linq;

namespace Survival.Models
{
    [Serializable]
    public class PlayerStatus
    {
        public readonly Status Health;
        public readonly Status Hunger;
        public readonly Status Thirst;

        private readonly LevelUp _levelUp;
        private readonly PlayerLevels _levels;
        private readonly UnloadLevel _unloadLevel;
        private List<Status> _statuses;

        /// <summary>
        /// statuses must hold exactly one status each with the uids "Health", "Hunger" and
        /// "Thirst", or Single throws.
        /// </summary>
        public PlayerStatus(List<Status> statuses, LevelUp levelUp, UnloadLevel unloadLevel, PlayerLevels levels)
        {
            Health = statuses.Single(x => x.Uid.Equals("Health"));
            Hunger = statuses.Single(x => x.Uid.Equals("Hunger"));
            Thirst = statuses.Single(x => x.Uid.Equals("Thirst"));
            _levels = levels;
            _levelUp = levelUp;
            _unloadLevel = unloadLevel;
            _statuses = statuses;
            _unloadLevel.Listen(OnUnloadLevel);
            _levelUp.Listen(OnLevelUp);
            // These maxima are set here whatever they were on the passed statuses, while Health's
            // maximum changes only on level-up.
            Hunger.Maximum = 10;
            Thirst.Maximum = 10;
        }

        public Status GetStatus(string uid)
        {
            // Single throws if the uid is missing or appears more than once.
            return _statuses.Single(x => x.Uid.Equals(uid));
        }

        private void OnUnloadLevel()
        {
            _unloadLevel.Unlisten(OnUnloadLevel);
            _levelUp.Unlisten(OnLevelUp);
        }

        private void OnLevelUp(int level, bool isStartGame)
        {
            // level is used directly as an index into Levels, so it must be in range. isStartGame
            // does not change what happens here.
            Health.Maximum = _levels.Levels[level].HitPoints;
        }
    }
}
