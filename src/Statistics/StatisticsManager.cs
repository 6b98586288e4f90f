/*
 * Keeps statistics in two stores persisted through IDataService: a local set that every increment
 * and add signal updates, and a global set that local figures are merged into by SaveGlobal. Both
 * are loaded at construction, or start empty if nothing is stored. Listen marks keys whose updates
 * also fire StatisticEvent with the updated entry. Dispose detaches the signal handlers attached
 * in the constructor.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Statistics.Models;
using Statistics.Signals;

namespace Statistics
{
    public class StatisticsManager : IDisposable
    {
        private const string LocalKey = "Statistics.Local";
        private const string GlobalKey = "Statistics.Global";

        private readonly IDataService _dataService;
        private readonly StatisticsInc _inc;
        private readonly StatisticsAdd _add;
        private readonly StatisticEvent _event;
        private readonly Entries _local;
        private readonly Entries _global;
        /// <summary>
        /// A key may be added more than once; Unlisten removes one occurrence, so a key stays
        /// listened until each Listen is matched.
        /// </summary>
        private readonly List<string> _listened = new List<string>();

        public StatisticsManager(IDataService dataService, StatisticsInc inc, StatisticsAdd add, StatisticEvent statisticEvent)
        {
            _dataService = dataService;
            _inc = inc;
            _add = add;
            _event = statisticEvent;
            _local = _dataService.GetObject<Entries>(LocalKey) ?? new Entries();
            _global = _dataService.GetObject<Entries>(GlobalKey) ?? new Entries();
            _inc.Listen(OnInc);
            _add.Listen(OnAdd);
        }

        public void Dispose()
        {
            _inc.Unlisten(OnInc);
            _add.Unlisten(OnAdd);
        }

        /// <summary>
        /// Reads only the local store and truncates Total toward zero, e.g. 2.9 gives 2; an unknown
        /// key gives 0.
        /// </summary>
        public int Get(string key)
        {
            return (int)GetLocalEntry(key).Total;
        }

        /// <summary>
        /// Builds a new combined entry: totals and counts add, and Last comes from local when it
        /// has the key, else from global; e.g. global 10/2 and local 3/1 with Last 3 give Total 13,
        /// Count 3, Last 3. Changing the result leaves both stores untouched.
        /// </summary>
        public StatisticEntry GetEntry(string key)
        {
            var entry = new StatisticEntry();
            foreach (var part in new[] { _global.Find(key), _local.Find(key) })
            {
                if (part != null)
                {
                    entry.Total += part.Total;
                    entry.Count += part.Count;
                    entry.Last = part.Last;
                }
            }

            return entry;
        }

        public StatisticEntry GetLocalEntry(string key)
        {
            return _local.Find(key) ?? new StatisticEntry();
        }

        /// <summary>
        /// Returns null rather than an empty entry for an unknown key.
        /// </summary>
        public StatisticEntry GetGlobalEntry(string key)
        {
            return _global.Find(key);
        }

        public void Listen(string key)
        {
            _listened.Add(key);
        }

        public void Unlisten(string key)
        {
            _listened.Remove(key);
        }

        public void SaveLocal()
        {
            _dataService.SetObject(LocalKey, _local);
            _dataService.Save();
        }

        /// <summary>
        /// Adds local totals and counts into global, takes local Last, then saves both stores;
        /// local figures stay in place, so ClearLocal is needed before the next merge to avoid
        /// adding them into global again.
        /// </summary>
        public void SaveGlobal()
        {
            foreach (var item in _local.Items)
            {
                var entry = _global.GetOrAdd(item.Key);
                entry.Total += item.Entry.Total;
                entry.Count += item.Entry.Count;
                entry.Last = item.Entry.Last;
            }

            _dataService.SetObject(LocalKey, _local);
            _dataService.SetObject(GlobalKey, _global);
            _dataService.Save();
        }

        /// <summary>
        /// Clears memory only; the stored local copy changes on the next SaveLocal or SaveGlobal.
        /// </summary>
        public void ClearLocal()
        {
            _local.Items.Clear();
        }

        private void OnInc(string key)
        {
            // An increment is an add of 1.
            OnAdd(key, 1d);
        }

        private void OnAdd(string key, double value)
        {
            // A key's entry is created on first use, so every fired key is recorded; the event
            // fires after the update and passes the live entry.
            var entry = _local.GetOrAdd(key);
            entry.Add(value);
            if (_listened.Contains(key))
            {
                _event.Fire(key, entry);
            }
        }

        [Serializable]
        private class Item
        {
            public string Key;
            public StatisticEntry Entry;
        }

        /// <summary>
        /// Serializable wrapper so the list can pass through the data service; Find returns the
        /// first item with the key, and GetOrAdd appends only when Find finds none.
        /// </summary>
        [Serializable]
        private class Entries
        {
            public List<Item> Items = new List<Item>();

            public StatisticEntry Find(string key)
            {
                return Items.Find(i => i.Key == key)?.Entry;
            }

            public StatisticEntry GetOrAdd(string key)
            {
                var entry = Find(key);
                if (entry == null)
                {
                    entry = new StatisticEntry();
                    Items.Add(new Item { Key = key, Entry = entry });
                }

                return entry;
            }
        }
    }
}
