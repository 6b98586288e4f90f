/*
 * Handles the Die signal, which the constructor subscribes to. It logs analytics, marks the saved
 * player as dead with the reason, saves, bumps the death statistic and loads the GameOver scene.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Adrvertise;
using LoadLevelManager;
using Quests;
using Save.Models;
using Statistics;
using Statistics.Signals;
using Survival.Signals;

namespace Survival.Controllers
{
    public class DeathController
    {
        private readonly LevelManager _levelManager;
        private readonly Die _die;
        private readonly AnalyticsManager _analytics;
        private readonly SaveGameManager _save;
        private readonly StatisticsManager _statisticsManager;
        private readonly QuestManager _questManager;
        private readonly StatisticsInc _statisticsInc;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly MovementController _movementController;

        public DeathController(
            LevelManager levelManager,
            Die die,
            AnalyticsManager analytics,
            SaveGameManager save,
            StatisticsManager statisticsManager,
            QuestManager questManager,
            StatisticsInc statisticsInc,
            AnalyticsRaft analyticsRaft,
            MovementController movementController
        )
        {
            _levelManager = levelManager;
            _die = die;
            _analytics = analytics;
            _save = save;
            _statisticsManager = statisticsManager;
            _questManager = questManager;
            _statisticsInc = statisticsInc;
            _analyticsRaft = analyticsRaft;
            _movementController = movementController;

            _die.Listen(OnDie);
        }

        private void OnDie(string kind)
        {
            _analytics.Event("game.session.die", new Dictionary<string, object> { { "reason", kind } });
            var player = _save.GetPlayer();

            // A position more than 250 units from the world origin counts as an island death for
            // raft analytics.
            if (_movementController.GetPosition().magnitude > 250)
            {
                _analyticsRaft.OnIslandDie();
            }
            // These flags are set before _save.Save below, so the GameOver scene and later
            // sessions read the player as dead with this reason.
            player.IsDie = true;
            player.RespawnType = RespawnType.None;
            player.Death = kind;

            // A zombie death is also logged as a lost fight.
            if (player.Death == "Zombie")
            {
                _analytics.Event("fight.end", new Dictionary<string, object> { { "result", "lose" } });
            }

            // Saving happens before LoadScene, so the death state is stored before the scene
            // changes.
            _save.Save();


            _statisticsInc.Fire("player.death");
            _statisticsManager.SaveGlobal();

            // Loaded last, after both save files and the death statistic are written.
            _levelManager.LoadScene("GameOver");
        }
    }
}
