/*
 * Raises each registered Status by one at a time, on a per-status interval that skips time spent
 * paused. The Pause signal and MovementController.IsOnIsland() returning true both count as
 * paused. Each read of IsPaused while paused adds the frame's deltaTime to every status's pause
 * allowance, and Step adds that allowance to the interval. Both signal subscriptions are dropped
 * on UnloadLevel.
 */
using System.Collections.Generic;
using Acme.Gui.Signals;
using DefaultNamespace;
using LoadLevelManager.Signals;
using Setting.Models;
using Signals;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using UnityEngine.Playables;
using Zenject;

namespace Survival.Windows
{
    public class RegenerateManager : IStepable {
        private readonly MovementController _movement;
        private readonly Pause _pause;
        private readonly UnloadLevel _unloadLevel;
        private bool _isPause;
        private Dictionary<Status, Data> _statuses = new Dictionary<Status, Data>();

        public RegenerateManager(Pause pause, UnloadLevel unloadLevel, MovementController movement) {
            _movement = movement;
            _pause = pause;
            _unloadLevel = unloadLevel;
            _pause.Listen(OnPause);
            _unloadLevel.Listen(OnUnloadLevel);
        }

        public bool IsPaused {
            get {
                // Reading this property has a side effect: pause time builds up only when
                // something reads it, once per read.
                var pause = _isPause || _movement.IsOnIsland();
                if (pause) {
                    foreach (var status in _statuses) {
                        status.Value.PauseTime += Time.deltaTime;
                    }
                }
                return pause;
            }
        }
        
        public void Step() {
            foreach (var status in _statuses) {
                // A status is due after RegeneratePeriod / Regenerate seconds plus its pause
                // allowance. With a period of 60 and Regenerate of 2 that is 30 s, so with 4 s
                // paused the status rises at 34 s, after which the allowance resets to zero.
                if (Time.time - status.Value.LastUpdate >= status.Key.RegeneratePeriod / status.Key.Regenerate + status.Value.PauseTime) {
                    status.Key.Change(1);
                    _statuses[status.Key].LastUpdate = Time.time;
                    status.Value.PauseTime = 0;
                }
            }
        }

        public void Register(Status status) {
                
            // Registering the same status twice keeps its first timing.
            if (_statuses.ContainsKey(status)) {
                return;
            }
                
            _statuses.Add(status, new Data {
                LastUpdate = Time.time,
                PauseTime = 0
            });
        }
        
        private void OnPause(bool pause) {
            _isPause = pause;
        }

        private void OnUnloadLevel() {
            _pause.Unlisten(OnPause);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        private class Data {
                
            public float PauseTime;
            public float LastUpdate;
        }
    }
}
