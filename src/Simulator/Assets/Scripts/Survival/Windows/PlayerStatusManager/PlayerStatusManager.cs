/*
 * Drives the player's hunger, thirst and health over time and reacts to game signals. The
 * constructor subscribes to damage and pause signals. Init then routes hunger and thirst output
 * into the damage signal, routes consume events into health, and registers health for
 * regeneration. Tick adds frame time to the hunger and thirst timers. LateStep updates all three
 * stats unless paused. Unloading the level removes the signal listeners added here.
 */
using Acme.Gui.Signals;
using LoadLevelManager.Signals;
using Other;
using Setting.Models;
using Signals;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Models;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    public class PlayerStatusManager : ILateStepable, ITickable {
        private readonly PlayerStatus _status;
        private readonly Consume _consume;
        private readonly Die _die;
        private readonly Damage _damage;
        private readonly Pause _onPause;
        private readonly StatisticsAdd _onStatisticsAdd;
        private readonly GameSettings _settings;
        private readonly UnloadLevel _unLoadLevel;
        private readonly RegenerateManager _regenerate;
        private bool _isPause;

        public PlayerStatusManager(
            PlayerStatus status,
            Consume consume,
            Die die,
            Damage damage,
            Pause onPause,
            StatisticsAdd onStatisticsAdd,
            GameSettings settings,
            UnloadLevel unLoadLevel,
            RegenerateManager regenerate
        ) {
            _status = status;
            _consume = consume;
            _die = die;
            _damage = damage;
            _onPause = onPause;
            _onStatisticsAdd = onStatisticsAdd;
            _settings = settings;
            _unLoadLevel = unLoadLevel;
            _regenerate = regenerate;
            
            _damage.Listen(OnDamage);
            _onPause.Listen(OnPause);
            
            Init();
        }

        private void OnPause(bool onPause) {
            _isPause = onPause;
            _status.Hunger.OnPause(onPause);
            _status.Thirst.OnPause(onPause);
            _status.Health.OnPause(onPause);
        }

        /// <summary>
        /// Health drops by amount, and Die fires only if health then reads exactly zero; for
        /// example, 10 health with 4 damage leaves 6 and no death. Vibration and a statistic follow
        /// every hit, keyed by the lowercased kind, so kind "Hunger" records
        /// "player.damage.hunger".
        /// </summary>
        private void OnDamage(string kind, int amount) {
            _status.Health.Change(-amount);
            if (_status.Health.Value == 0 ) {
                _die.Fire(kind);
            }
            _settings.HandleVibration();
            _onStatisticsAdd.Fire("player.damage." + kind.ToLower(), amount);
        }
        
        private void Init() {
            // Hunger and thirst fire the shared damage signal, so their damage goes through
            // OnDamage like any other hit.
            _status.Hunger.Listen(_damage.Fire);
            _status.Thirst.Listen(_damage.Fire);
            _consume.Listen(OnConsume);
            _unLoadLevel.Listen(Dispose);
            _regenerate.Register(_status.Health);
        }

        private void Dispose() {
            _status.Hunger.Unlisten();
            _status.Thirst.Unlisten();
            _consume.Unlisten(OnConsume);
            _damage.Unlisten(OnDamage);
            _onPause.Unlisten(OnPause);
            _unLoadLevel.Unlisten(Dispose);
        }

        /// <summary>
        /// Always reports false; pausing is tracked by _isPause, which LateStep checks instead.
        /// </summary>
        public bool IsPaused => false;
        
        public void LateStep() {
            if (_isPause) {
                return;
            }
            _status.Hunger.Update();
            _status.Thirst.Update();
            _status.Health.Update();
        }

        /// <summary>
        /// Health changes directly, not through OnDamage, so no death check, vibration or statistic
        /// follows.
        /// </summary>
        private void OnConsume(Item item) {
            _status.Health.Change(item.OnConsume.Health);
        }

        /// <summary>
        /// This method does not check _isPause, so the timers keep growing while paused.
        /// </summary>
        public void Tick() {
            _status.Hunger.TimerAdv += Time.deltaTime;
            _status.Thirst.TimerAdv += Time.deltaTime;
        }
    }
}
