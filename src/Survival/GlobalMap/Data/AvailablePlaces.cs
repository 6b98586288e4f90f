using System.Collections.Generic;
using Survival.GlobalMap.Data.Interfaces;
using Survival.Islands.Data;
using UnityEngine;

namespace Survival.GlobalMap.Data
{
    [System.Serializable]
    public class AvailablePlaces
    {
        /// <summary>
        /// The three lists hold places identified by Uid; AddIsland, AddAnchor and AddRegion skip
        /// any place whose Uid is already present, so lookups by Uid find at most one entry added
        /// through them.
        /// </summary>
        [SerializeField] private List<PlaceIndex> _islands;
        [SerializeField] private List<PlaceInt> _anchors;
        [SerializeField] private List<PlaceInt> _regions;
        
        /// <summary>
        /// The islands list passed in is stored by reference rather than copied, so later AddIsland
        /// calls also add to the caller's list. Anchors and regions start empty.
        /// </summary>
        public AvailablePlaces(List<PlaceIndex> islands)
        {
            _anchors = new List<PlaceInt>();
            _regions = new List<PlaceInt>();
            
            _islands = islands;
        }

        public bool IslandIsOpen(Index island)
        {
            // Takes the first island whose Uid equals the given one.
            PlaceIndex placeIndex = _islands.Find(i => i.Uid == island);
            return placeIndex.Open;
        }
        
        public bool VisitIsland(Index island)
        {
            PlaceIndex placeIndex = _islands.Find(i => i.Uid == island);
            return Visit(placeIndex);
        }

        public bool VisitAnchor(int anchorUid, int regionsUid)
        {
            var anchor = _anchors.Find(a => a.Uid == anchorUid) ;
            var region = _regions.Find(a => a.Uid == regionsUid);

            // The single & evaluates both Visit calls, so the region is visited even when the
            // anchor's Visit returns false. The result is true only if both calls return true,
            // e.g. anchor true and region false gives false.
            return Visit(anchor) & Visit(region);
        }

        /// <summary>
        /// Routes islands, anchors and regions through their shared IVisit interface; the return
        /// value is whatever the place's own Visit reports.
        /// </summary>
        private static bool Visit(IVisit place)
        {
            return place.Visit();
        }
        
        public void AddIsland(PlaceIndex island)
        {
            if (!_islands.Exists(x => x.Uid == island.Uid))
            {
                _islands.Add(island);
            }
        }
        
        /// <summary>
        /// Each entry passes the same Uid check as AddIsland, so if the input repeats a Uid, only
        /// the first occurrence is added.
        /// </summary>
        public void AddIslands(List<PlaceIndex> islands)
        {
            foreach (PlaceIndex island in islands)
            {
                AddIsland(island);
            }
        }
        
        public void AddAnchor(PlaceInt anchor)
        {
            if (!_anchors.Exists(x => x.Uid == anchor.Uid))
            {
                _anchors.Add(anchor);
            }
        }

        public void AddRegion(PlaceInt region)
        {
            if (!_regions.Exists(x => x.Uid == region.Uid))
            {
                _regions.Add(region);
            }
        }
        
        public PlaceIndex GetIsland(Index island)
        {
            return _islands.Find(i => i.Uid == island);
        }

        public PlaceInt GetRegion(int region)
        {
            // A missing Uid returns null. Otherwise the list is scanned a second time to fetch the
            // match.
            if (!_regions.Exists(a => a.Uid == region))
                return null;
            
            return _regions.Find(a => a.Uid == region);
        }
        
        public List<int> GetOpenRegions()
        {
            // Keeps list order and returns only the Uids of regions whose Open flag is set.
            List<PlaceInt> openRegions = _regions.FindAll(r => r.Open);
            return GetIndexFromList(openRegions);
        }

        public PlaceInt GetAnchor(int anchor)
        {
            if (!_anchors.Exists(a => a.Uid == anchor))
                return null;
            
            return _anchors.Find(a => a.Uid == anchor);
        }
        
        public List<int> GetAvailableAnchors()
        {
            List<PlaceInt> anchors = _anchors.FindAll(a => a.Open);
            return GetIndexFromList(anchors);
        }

        public List<int> GetVisitedAnchors()
        {
            // Visited anchors are those that are both open and have a VisitCount above zero. A
            // closed anchor with visits is left out.
            List<PlaceInt> availableAnchors = _anchors.FindAll(a => a.Open);
            List<PlaceInt> visitedAnchors = availableAnchors.FindAll(a => a.VisitCount > 0);
            return GetIndexFromList(visitedAnchors);
        }
        
        /// <summary>
        /// Copies each Uid in list order. An empty input gives an empty list.
        /// </summary>
        private static List<int> GetIndexFromList(List<PlaceInt> list)
        {
            var result = new List<int>();
            foreach (PlaceInt item in list)
            {
                result.Add(item.Uid);
            }

            return result;
        }

        private static List<Index> GetIndexFromList(List<PlaceIndex> list)
        {
            var result = new List<Index>();
            foreach (PlaceIndex item in list)
            {
                result.Add(item.Uid);
            }

            return result;
        }

        public void SetRegionOpen(int region)
        {
            // Finds the region with this Uid and calls Unlock on it.
            PlaceInt regionPlace = _regions.Find(r => r.Uid == region);
            regionPlace.Unlock();
        }
        
        public override string ToString()
        {
            var s = string.Empty;
            // Builds one tab-indented line per list for logging, in the order islands, anchors,
            // regions.
            s += "\n\tIslands: " + ToString(_islands);
            s += "\n\tAnchors: " + ToString(_anchors);
            s += "\n\tRegions: " + ToString(_regions);
            return s;
        }

        private static string ToString(List<PlaceInt> list)
        {
            if (list == null)
                return "null list";
            
            var s = string.Empty;
            foreach (var item in list)
            {
                // Each entry is written as Uid.Open.VisitCount followed by "; ". For example, open
                // place 3 with two visits appears as "3.True.2; ".
                s += string.Format("{0}.{1}.{2}; ", item.Uid, item.Open, item.VisitCount);
            }
            return s;
        }
        
        private static string ToString(List<PlaceIndex> list)
        {
            // A null list prints "null list" instead of an empty string, which keeps it distinct
            // from an empty list.
            if (list == null)
                return "null list";
            
            var s = string.Empty;
            foreach (var item in list)
            {
                s += string.Format("{0}.{1}.{2}; ", item.Uid, item.Open, item.VisitCount);
            }
            return s;
        }
    }
}
