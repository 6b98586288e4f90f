/*
 * Keeps one EventData per configured map event and saves each event's finish time through the data
 * service under "MapEvents." plus the uid. The constructor restores the saved times. Start, quick
 * finish, finish and Clear all go through SetFinish, which updates memory and saves at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Survival.Map.Model;
using Random = UnityEngine.Random;

namespace Survival.MapEvents
{
    public class MapEventsManager
    {
        private const string Key = "MapEvents.";

        private readonly LocationEventsSetting _settings;
        private readonly IDataService _data;
        private readonly Dictionary<string, EventData> _events = new Dictionary<string, EventData>();

        public MapEventsManager(LocationEventsSetting settings, IDataService data)
        {
            _settings = settings;
            _data = data;

            foreach (var setting in settings.Events)
            {
                _events[setting.Uid] = new EventData(setting.Uid, settings.DublonPrice,
                    setting.Reward.Select(r => r.Uid).ToList())
                {
                    Finish = data.GetLong(Key + setting.Uid)
                };
            }
        }

        public EventData GetEvent(string uid)
        {
            // Null and unknown uids both return null; the null check is needed because a
            // dictionary throws on a null key.
            return uid != null && _events.TryGetValue(uid, out var data) ? data : null;
        }

        public bool IsEventStarted()
        {
            return _events.Values.Any(e => e.IsStarted);
        }

        public void StartEvent(string uid)
        {
            // First throws if no setting has this uid.
            EventSetting setting = _settings.Events.First(e => e.Uid == uid);
            // Unity's integer Random.Range excludes its upper bound, so +1 makes MaxTime
            // reachable: MinTime 60 and MaxTime 120 give 60 to 120 seconds.
            var seconds = Random.Range(setting.MinTime, setting.MaxTime + 1);
            SetFinish(uid, DateTime.UtcNow.AddSeconds(seconds).Ticks);
        }

        public void QuickFinishEvent(string uid)
        {
            // Setting the finish to now makes IsFinished true at once, so the panel shows the
            // reward button.
            SetFinish(uid, DateTime.UtcNow.Ticks);
        }

        public void FinishEvent(string uid)
        {
            // 0 returns the event to its not-started state.
            SetFinish(uid, 0);
        }

        public int GetRandomAmount()
        {
            return Random.Range(0, _settings.MaxExtraAmount + 1);
        }

        public void Clear()
        {
            foreach (var uid in _events.Keys.ToList())
            {
                SetFinish(uid, 0);
            }
        }

        private void SetFinish(string uid, long finish)
        {
            _events[uid].Finish = finish;
            _data.SetLong(Key + uid, finish);
            _data.Save();
        }
    }
}
