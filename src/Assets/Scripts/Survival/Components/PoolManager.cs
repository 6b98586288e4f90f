/*
 * Spawns prefabs by uid through the DI container and parents them under this transform. It caps
 * how many mining spawns exist, using a counter saved through IDataService, and destroys
 * everything it spawned when the RenewSpawnFloatingItems signal fires. Get clears inactive
 * leftovers, checks the cap, instantiates, files the instance per uid (mining) or in a shared
 * list, and passes it to the callback set by Listen. Listen must be called first, both for spawned
 * objects to reach that callback and for Renew to be subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using DG.Tweening;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.Components
{
    public class PoolManager : MonoBehaviour
    {
        [Inject] private PickableSpawner.Settings _settiings;
        [Inject] private IPrefabProvider _provider;
        [Inject] private DiContainer _diContainer;
        [Inject] private RenewSpawnFloatingItems _renew;
        [Inject] private IDataService _dataService;
        [Inject] private EventMessage _eventMessage;
        /// <summary>
        /// Key of the saved mining-spawn count; Get restores it and Renew writes it back as 0.
        /// </summary>
        private const string SAVE_COUNT = "save.count.floating";
        /// <summary>
        /// Key of how many times the spawn-limit hint has fired; Start reads it once and Get caps
        /// it at 3.
        /// </summary>
        private const string SHOW_COUNT = "save.count.floating.hint";
        public PickableSpawner Spawner { get; set; }

        private Action<GameObject> _onInstantiate;
        /// <summary>
        /// Mining spawns keyed by uid; Find creates each list lazily, and only RemoveAllProps
        /// destroys the whole set.
        /// </summary>
        private readonly Dictionary<string, List<GameObject>> _dictionary = new Dictionary<string, List<GameObject>>();
        /// <summary>
        /// Non-mining spawns; each Get destroys the ones that have become inactive.
        /// </summary>
        private readonly List<GameObject> _props = new List<GameObject>();

        private int _hintShowCount;
        private bool _isShow;

        private void Start()
        {
            transform.SetAsLastSibling();
            // Presizes the transform's hierarchy storage for the children that Get parents here.
            transform.hierarchyCapacity = 100;
            _hintShowCount = _dataService.GetInt(SHOW_COUNT, 0);
        }

        public void Listen(Action<GameObject> onInstantiate)
        {
            // Replaces any earlier callback; it receives every object that Get instantiates from
            // now on.
            _onInstantiate = onInstantiate;
            _renew.Listen(Renew);
        }

        public void Unlisten()
        {
            _onInstantiate = null;
            _renew.Unlisten(Renew);
        }

        /// <summary>
        /// Runs on RenewSpawnFloatingItems: destroys all spawned objects and saves a zero count, so
        /// the cap also starts over after a reload.
        /// </summary>
        private void Renew()
        {
            RemoveAllProps();
            _countSpawn = 0;
            _dataService.SetInt(SAVE_COUNT, _countSpawn);
            _dataService.Save();
        }

        /// <summary>
        /// Mining spawns counted against _settiings.MaxSpawnObjects; Get also reads 0 as "not yet
        /// restored".
        /// </summary>
        private int _countSpawn;

        public GameObject Get(string uid, bool forMining)
        {
            var props = Find(uid);
            // An inactive mining instance for this uid is destroyed and the call returns null
            // without spawning, so repeated calls remove such instances one at a time.
            var first = props.FirstOrDefault(x => !x.activeSelf);

            if (first != null)
            {
                props.Remove(first);
                Destroy(first);
                return null;
            }

            RemoveInactiveProps();
            
            // A zero counter is re-read from storage; if the saved value is also 0, nothing
            // changes.
            if( _countSpawn == 0 && _dataService.Has(SAVE_COUNT))
            {
                _countSpawn = _dataService.GetInt(SAVE_COUNT);
            }

            // Example: with MaxSpawnObjects 20 and 20 mining spawns counted, every Get, mining or
            // not, returns null here until Renew resets the counter.
            if (_countSpawn >= _settiings.MaxSpawnObjects)
            {              
                // The hint fires at most three times across sessions, since the count is saved
                // under SHOW_COUNT. _isShow limits it to once per blocked streak until a
                // successful spawn clears it at the end of Get.
                if (_hintShowCount < 3 && !_isShow)
                {
                    _isShow = true;
                    _dataService.SetInt(SHOW_COUNT, ++_hintShowCount);
                    // The StopSpawning timer message is sent 60 seconds later; passing false makes
                    // that delay follow Time.timeScale.
                    DOVirtual.DelayedCall(60, (() =>
                    {
                        _eventMessage.Fire("StopSpawning", EventMessageType.Timer);
                    }), false);
                }

                return null;
            }
            
            // Only mining spawns count toward the cap, and the new count is saved before the
            // prefab is instantiated.
            if (forMining)
            {
                _countSpawn += 1;
                _dataService.SetInt(SAVE_COUNT, _countSpawn);
                _dataService.Save();
            }
           
           first = _diContainer.InstantiatePrefab(_provider.Get(uid));
            
            // Passing false keeps the prefab's local position, rotation and scale, now relative to
            // this pool.
            first.transform.SetParent(transform, false);
            if (forMining)
            {
                props.Add(first);
                first.name += "ActiveSpawn";
            }
            else
            {
                _props.Add(first);
            }

            _onInstantiate?.Invoke(first);
            _isShow = false;
            return first;
        }

        private void RemoveInactiveProps()
        {
            // Inactive objects are collected first so each one can be destroyed, then removed from
            // the list with the same predicate.
            var results = _props.FindAll(x => !x.activeSelf);
            for (int i = 0; i < results.Count; i++)
            {
                Destroy(results[i]);
            }

            _props.RemoveAll(x => !x.activeSelf);
        }

        private void RemoveAllProps()
        {
            var dictionaries = _dictionary.Values;
            foreach (var props in dictionaries)
            {
                foreach (var prop in props)
                {
                    Destroy(prop);
                }
            }

            _dictionary.Clear();

            foreach (var prop in _props)
            {
                Destroy(prop);
            }

            _props.Clear();
        }

        /// <summary>
        /// Stores an empty list on first use, so callers can add to the returned list directly.
        /// </summary>
        private List<GameObject> Find(string uid)
        {
            if (!_dictionary.ContainsKey(uid))
            {
                _dictionary[uid] = new List<GameObject>();
            }

            return _dictionary[uid];
        }
    }
}
