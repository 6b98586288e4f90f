/*
 * Keeps the player's map progress (anchors, regions and islands) in an AvailablePlaces object and
 * stores it under one key in the data service. Load must run first, either restoring the saved
 * object or building a new one from anchor 0's islands plus the first places. Each method that
 * changes progress saves straight away.
 */
using Survival.GlobalMap.Data;
using UnityEngine;
using Acme.Cloud.DataService.Interfaces;

namespace Survival.GlobalMap
{
    public class AvailablePlacesManager
    {
        public AvailablePlaces Places;

        private readonly IDataService _dataService;

        private readonly IslandsSystem _islandsSystem;
        private readonly AnchorsTrip _anchorsTrip;

        private readonly string SAVE_KEY = "AvailablePlaces.Data";

        public AvailablePlacesManager(IDataService dataService,
            IslandsSystem islandsSystem, 
            AnchorsTrip anchorsTrip
        )
        {
            _dataService = dataService;
            _islandsSystem = islandsSystem;
            _anchorsTrip = anchorsTrip;
        }

        public void Save()
        {
            Debug.LogFormat("[{0}] Save {1}\n", GetType(), Places);
            _dataService.SetObject(SAVE_KEY, Places);
        }

        public void Load()
        {
            if (_dataService.Has(SAVE_KEY))
            {
                Places = _dataService.GetObject<AvailablePlaces>(SAVE_KEY);
            }
            else
            {
                // New progress starts with anchor 0's islands, and AddFirstPlaces then adds anchor
                // 1's islands, places and regions.
                Places = new AvailablePlaces(_islandsSystem.GetIslandsFromAnchor(0));
                AddFirstPlaces();
            }

            string s = string.Format("[{0}] Load {1}", GetType(), Places);
            Debug.Log(s);
        }

        /// <summary>
        /// Needs Places to exist already, which Load ensures. It saves at the end, so a fresh load
        /// writes the data immediately.
        /// </summary>
        public void AddFirstPlaces()
        {
            PlaceInt firstAnchor = new PlaceInt(1, true, 1);
            PlaceInt firstRegion = new PlaceInt(2, false, 0);

            Places.AddIslands(_islandsSystem.GetIslandsFromAnchor(1));
            Places.AddAnchor(firstAnchor);
            Places.AddRegion(firstAnchor);
            Places.AddRegion(firstRegion);

            Save();
        }

        public bool IslandIsOpen(Islands.Data.Index island)
        {
            return Places.IslandIsOpen(island);
        }

        public void VisitIsland(Islands.Data.Index island)
        {
            Places.VisitIsland(island);
            Save();
        }

        /// <summary>
        /// Reads VisitCount directly, so the anchor must already be in Places. On the first visit,
        /// every neighbouring anchor in the trip graph is added if it is missing. Every visit then
        /// adds the anchor's region, records the visit and adds the anchor's islands before saving.
        /// </summary>
        public void VisitAnchor(int anchor)
        {
            // First visit of anchor. Add next anchors
            if (Places.GetAnchor(anchor).VisitCount == 0)
            {
                var nextAnchors = _anchorsTrip.GetNextAnchors(anchor);
                
                foreach (int nextAnchor in nextAnchors)
                {
                    var p = Places.GetAnchor(nextAnchor);
                    
                    if(p == null)
                        Places.AddAnchor(new PlaceInt(nextAnchor, true, 0));
                }
            }
            
            int region = _islandsSystem.GetRegion(anchor);

            Places.AddRegion(new PlaceInt(region, false));
            Places.VisitAnchor(anchor, region);

            var islands = _islandsSystem.GetIslandsFromAnchor(anchor);
            Places.AddIslands(islands);

            Save();
        }

        public override string ToString()
        {
            return Places.ToString();
        }
    }
}
