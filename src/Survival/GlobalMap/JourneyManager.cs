/*
 * Coordinates the player's movement over the global map. On Initialize it restores saved state in
 * a fixed order: player position, then available places, then the death handling or the saved trip
 * depending on respawn type, then the island generator's swim check. Each step reads what the
 * earlier ones loaded. The rest of the class answers map queries and applies player actions by
 * combining the island records, the anchor trip table and the places record.
 */
using System;
using System.Collections.Generic;
using Survival.Controllers;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Models;
using UnityEngine;
using Zenject;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap {
    public class JourneyManager : IInitializable {
        private readonly Survival.GlobalMap.Data.AnchorsTrip _anchorsTrip;
        
        private readonly Survival.GlobalMap.Data.IslandsSystem _islandsSystem;

        private readonly PlayerPositionManager _playerPositionManager;
        private readonly AvailablePlacesManager _availablePlacesManager;
        private readonly TripManager _tripManager;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly PlayerManager _playerManager;
        
        public JourneyManager(AnchorsTrip anchorsTrip, IslandsSystem islandsSystem, PlayerPositionManager playerPositionManager, AvailablePlacesManager availablePlacesManager, 
            TripManager tripManager, IslandsGenerator islandsGenerator, PlayerManager playerManager) {
            _anchorsTrip = anchorsTrip;
            _islandsSystem = islandsSystem;
            _playerPositionManager = playerPositionManager;
            _availablePlacesManager = availablePlacesManager;
            _tripManager = tripManager;
            _islandsGenerator = islandsGenerator;
            _playerManager = playerManager;
        }

        /// <summary>
        /// Zenject calls this at startup; Load repeats the same restore sequence if called again.
        /// </summary>
        public void Initialize() {
            Load();
        }

        public void Load() {
            //Переносим актуальное игрока на нужный остров или точку на карте
            _playerPositionManager.Load();
            
            //Базовые точки доступные для резмещения на карте
            _availablePlacesManager.Load();
            
            var player = _playerManager.GetPlayerJson();
            if (player.RespawnType == RespawnType.OneWay) {
                //При респавне, проигрывается смерть, вид с дороги перелезти(плыть) до якоря
                //Если игрок был в процессе передвижения к якорю и умер,
                //ему начисляется прогресс передвижения и телепортируется к якорю
                _tripManager.AfterDie();
                // The anchor is read after AfterDie has run, so the player is placed at whatever
                // anchor the position manager holds at that point.
                _playerPositionManager.StandToAnchor(_playerPositionManager.GetAnchor());
            }
            else {
                _tripManager.Load();
            }
            
            // Runs after the trip state is settled on either branch.
            _islandsGenerator.CheckSwimToIsland();
        }

        public List<int> GetOpenRegions() => _availablePlacesManager.Places.GetOpenRegions();

        public void SetRegionOpen(int region) {
            // Registers the region as a closed place, then asks the places record to open it.
            _availablePlacesManager.Places.AddRegion(new PlaceInt(region, false));
            _availablePlacesManager.Places.SetRegionOpen(region);
            var anchors = _islandsSystem.GetAnchorsFromRegion(region);
            // For each anchor in the region, each neighbouring anchor is checked; a visited
            // neighbour makes this anchor an open place. Example: region 2 holds anchors 4 and 5,
            // and only anchor 4 borders visited anchor 3, so anchor 4 is added open and anchor 5
            // is not.
            foreach (var anchor in anchors) {
                var next = _anchorsTrip.GetNextAnchors(anchor);
                foreach (var n in next) {
                    var a = _availablePlacesManager.Places.GetAnchor(n);
                    if (a != null && a.VisitCount > 0) {
                        var pAnchor = _availablePlacesManager.Places.GetAnchor(anchor);
                        if (pAnchor == null) {
                            var place = new PlaceInt(anchor, true);
                            _availablePlacesManager.Places.AddAnchor(place);
                        }
                    }

                    // Each neighbour's region is recorded as a closed place if it is not there
                    // yet. When the neighbour has no island record, GetRegion logs and returns 0,
                    // and region 0 is looked up instead.
                    var r = _islandsSystem.GetRegion(n);
                    var pRegion = _availablePlacesManager.Places.GetRegion(r);
                    if (pRegion == null) {
                        var place = new PlaceInt(r, false);
                        _availablePlacesManager.Places.AddRegion(place);
                    }
                }
            }
            // A single save after all additions.
            _availablePlacesManager.Save();
        }

        public void TryVisitIsland(Index island) {
            // Closed islands are ignored; only open ones are handed to the generator.
            if (!_availablePlacesManager.IslandIsOpen(island)) return;
            _islandsGenerator.StartIsland(island);
        }

        public void MoveToIsland(Index island) {
            _playerPositionManager.MoveToIsland(island);
        }

        public void VisitIsland(Index island) {
            _availablePlacesManager.VisitIsland(island);
            _playerPositionManager.VisitIsland(island);
        }

        public void MoveToAnchor(int anchor) {
            // A wrong state is only logged, and the trip still starts from the stored anchor.
            if(_playerPositionManager.GetState() != Position.Anchor) Debug.LogErrorFormat("[{0}] current Player Position State != anchor", GetType());
            _tripManager.StartTrip(_playerPositionManager.GetAnchor(), anchor);
        }

        public void BoostTrip() {
            _tripManager.Boost();
        }
        
        public Position GetPlayerPosition() {
            return _playerPositionManager.GetState();
        }

        public TripModel GetCurrentAnchor() {
            // While travelling the model is the live trip progress; at rest it is built from the
            // current anchor alone.
            if (_playerPositionManager.InTrip()) {
                return _tripManager.GetCurrentProgress();
            }
            else {
                return new TripModel(_playerPositionManager.GetAnchor());
            }
        }

        public int GetTripRemainingTime() {
            return _tripManager.GetRemainingTime();
        }

        public int GetAnchorTripTime(int toAnchor) {
            // Time is measured from the End of the model GetCurrentAnchor returns, so during a
            // trip it counts from that trip's End.
            return _anchorsTrip.GetTime(GetCurrentAnchor().End, toAnchor);
        }

        public List<int> GetAvailableAnchors() => _availablePlacesManager.Places.GetAvailableAnchors();
        public List<int> GetVisitedAnchors() => _availablePlacesManager.Places.GetVisitedAnchors();
    }
}
