/*
 * Keeps the cloud objects over map regions and finds them by each cloud's region uid rather than
 * array position, using a linear search.
 */
using System;
using System.Collections.Generic;
using Survival.GlobalMap.MapView.Other;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator {
    
    public class CloudsOnMapView : MonoBehaviour {

        [SerializeField]
        private MapCloud[] _regions;

        public void Listen(Action<int> onCloudClick, List<int> availableForDiscover) {
            for (int i = 0; i < availableForDiscover.Count; i++) {
                var ind = GetIndex(availableForDiscover[i]);
                // Uids with no matching cloud are skipped.
                if(ind != -1) _regions[ind].Listen(onCloudClick);
            }
        }

        public void SetVisible(int region, bool visible) {
            var index = GetIndex(region);
            if (index < 0 || index >= _regions.Length) return;
            // The flag is inverted: visible true deactivates the cloud object and false
            // reactivates it.
            _regions[index].gameObject.SetActive(!visible);
        }

        private int GetIndex(int region) {
            for (int i = 0; i < _regions.Length; i++) {
                if (_regions[i].RegiounUid == region) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The array length, which MapIslandGenerator uses as the highest region id it queries.
        /// </summary>
        public int GetMaxRegions() {
            return _regions.Length;
        }

        public void Unlisten() {
            for (int i = 0; i < _regions.Length; i++) {
                _regions[i].Unlisten();
            }
        }
    }
}
