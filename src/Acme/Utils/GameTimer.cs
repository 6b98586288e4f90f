using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Installers;
using UnityEngine;
using Zenject;

namespace Acme.Utils
{
    /// <summary>
    /// Saved timers persist under SaveKey, while unsaved ones live only in memory. Both draw ids
    /// from one counter that starts at 1.
    /// </summary>
    public class GameTimer : MonoBehaviour
    {
        private const string SaveKey = "GameTimer.Data";

        private IDataService _dataService;
        private EndGameTimer _endGameTimer;
        private Pause _pause;

        private Data _data = new Data();
        private readonly List<Timer> _unsaved = new List<Timer>();

        public bool IsPause { get; private set; }

        [Inject]
        private void Construct(IDataService dataService, EndGameTimer endGameTimer, Pause pause)
        {
            _dataService = dataService;
            _endGameTimer = endGameTimer;
            _pause = pause;
            // GetObject yields null when nothing was saved, so a first run starts from empty data.
            _data = _dataService.GetObject<Data>(SaveKey) ?? new Data();
            _pause.Listen(OnPause);
        }

        private void OnDestroy()
        {
            _pause?.Unlisten(OnPause);
        }

        public int Start(float seconds, bool useStop = true, bool useTick = true)
        {
            var timer = new Timer { Id = ++_data.LastId, Duration = seconds, UseStop = useStop, UseTick = useTick, Started = DateTime.Now.Ticks };
            _data.Timers.Add(timer);
            Store();
            return timer.Id;
        }

        public int StartWithoutSave(float seconds, bool useStop = false, bool useTick = true)
        {
            var timer = new Timer { Id = ++_data.LastId, Duration = seconds, UseStop = useStop, UseTick = useTick, Started = DateTime.Now.Ticks };
            _unsaved.Add(timer);
            return timer.Id;
        }

        public void StopTimer(int id)
        {
            _unsaved.RemoveAll(x => x.Id == id);
            if (_data.Timers.RemoveAll(x => x.Id == id) > 0)
            {
                Store();
            }
        }

        public float GetRemainingTime(int id)
        {
            var timer = Find(id);
            // Unknown or finished ids give 0, and the result is never negative. For example,
            // Duration 10 and Elapsed 7.4 give 2.6.
            return timer == null ? 0f : (float)Math.Max(0d, timer.Duration - timer.Elapsed);
        }

        public int GetRemainingTimeInInteger(int id)
        {
            // Rounds up, so 2.6 shows as 3 and any fraction above 0 shows as at least 1.
            return (int)Math.Ceiling(GetRemainingTime(id));
        }

        public float GetTimeInInteger(int id)
        {
            var timer = Find(id);
            // Truncates, so 7.9 seconds elapsed gives 7.
            return timer == null ? 0f : (int)timer.Elapsed;
        }

        public long GetSecondsNow()
        {
            return (long)_data.Now;
        }

        public void AddTicks(int id, long ticks)
        {
            var timer = Find(id);
            if (timer != null)
            {
                timer.Duration += ticks;
            }
        }

        private void Update()
        {
            float delta = Time.deltaTime;
            _data.Now += delta;
            var ended = new List<int>();
            Advance(_data.Timers, delta, ended);
            Advance(_unsaved, delta, ended);
            // Saves every frame while a saved timer runs, so ticking progress survives a quit. It
            // also saves once more on the frame the last timers end.
            if (_data.Timers.Count > 0 || ended.Count > 0)
            {
                Store();
            }

            // Handlers run only after both lists are updated and saved, so they may start or stop
            // timers freely.
            foreach (var id in ended)
            {
                _endGameTimer.Fire(id);
            }
        }

        private void Advance(List<Timer> timers, float delta, List<int> ended)
        {
            // Runs backwards so that RemoveAt does not skip the element after the removed one.
            for (int i = timers.Count - 1; i >= 0; i--)
            {
                var timer = timers[i];
                // Only UseStop timers freeze during a pause.
                if (timer.UseStop && IsPause)
                {
                    continue;
                }

                // a timer that does not tick follows the real clock, over a quit too, as the stations' slots do
                timer.Elapsed = timer.UseTick ? timer.Elapsed + delta : (double)(DateTime.Now.Ticks - timer.Started) / TimeSpan.TicksPerSecond;
                // A zero-length timer ends on its first Update.
                if (timer.Elapsed >= timer.Duration)
                {
                    timers.RemoveAt(i);
                    // Unsaved ids end up ahead of saved ones, each group in list order. For
                    // example, saved [A, B] and unsaved [C] give [C, A, B].
                    ended.Insert(0, timer.Id);
                }
            }
        }

        private Timer Find(int id)
        {
            // Saved timers are searched first.
            return _data.Timers.Find(x => x.Id == id) ?? _unsaved.Find(x => x.Id == id);
        }

        private void Store()
        {
            _dataService.SetObject(SaveKey, _data);
        }

        private void OnPause(bool pause)
        {
            IsPause = pause;
        }

        [Serializable]
        private class Data
        {
            public int LastId;
            public double Now;
            public List<Timer> Timers = new List<Timer>();
        }

        /// <summary>
        /// Started is in DateTime ticks of local time, while Duration and Elapsed are in seconds.
        /// </summary>
        [Serializable]
        private class Timer
        {
            public int Id;
            public double Duration;
            public double Elapsed;
            public bool UseStop;
            public bool UseTick = true;
            public long Started;
        }
    }
}
