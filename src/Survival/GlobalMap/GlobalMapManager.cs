/*
 * Thin facade for the map UI. Region discovery queries go to RegionsManager. Anchor, trip, island
 * and player-state calls go to JourneyManager, and the facade holds no state beyond the two
 * references.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.GlobalMap {
    public class GlobalMapManager {
        private readonly JourneyManager _journeyManager;
        private readonly RegionsManager _regionsManager;
        public GlobalMapManager(JourneyManager journeyManager, RegionsManager regionsManager) {
            _journeyManager = journeyManager;
            _regionsManager = regionsManager;
        }
        /// <summary>
        /// ToArray gives callers a new array rather than the manager's collection.
        /// </summary>
        public int[] GetAvailableToDiscoverRegions() {
            var list = _regionsManager.GetAvailableForDiscover();
            return list.ToArray();
        }
        public List<int> GetOpenRegion() => _journeyManager.GetOpenRegions();
        public List<int> GetAvailableAnchors() => _journeyManager.GetAvailableAnchors();
        public List<int> GetVisitedAnchors() => _journeyManager.GetVisitedAnchors();
        public void SetRegionOpen(int region) {
            _journeyManager.SetRegionOpen(region);
        }
        public void MoveToAnchor(int anchor) {
            _journeyManager.MoveToAnchor(anchor);
        }
        /// <summary>
        /// Returns trip progress while travelling and only the current anchor otherwise, as
        /// JourneyManager.GetCurrentAnchor decides.
        /// </summary>
        public TripModel GetCurrentAnchor() {
            return _journeyManager.GetCurrentAnchor();
        }

        public int GetAnchorTripTime(int toAnchor) {
            return _journeyManager.GetAnchorTripTime(toAnchor);
        }

        public void TryVisitIsland(Survival.Islands.Data.Index island) {
            _journeyManager.TryVisitIsland(island);
        }

        /// <summary>
        /// Returns only the Position state, not an anchor or coordinates.
        /// </summary>
        public Survival.GlobalMap.Data.Position GetPlayerState() {
            return _journeyManager.GetPlayerPosition();
        }
    }
}
