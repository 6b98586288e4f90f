/*
 * Opens and closes the global map scene and keeps its markers in step with the player's trip.
 * Listen stores three click callbacks. Show then pauses the game, hides the sun, shows the map and
 * calls ShowInitial, which places the player marker, sets visible regions and anchors, and wires
 * the anchor, island and cloud buttons. While the window is open and the player swims toward an
 * anchor, Step moves the marker every tick and reruns ShowInitial once that state ends. OnClose
 * reverses Show.
 */
using System;
using Index = Survival.Islands.Data.Index;
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace.MapView;
using DefaultNamespace.Survival.Islands;
using Acme.Gui;
using Acme.Gui.Signals;
using Survival.GlobalMap.MapView;
using Survival.GlobalMap.MapView.Other;
using Spreadsheets.Stepables;
using Survival.Islands.Data;
using Survival.Widgets.UI.Controll;
using Other;
using Survival.GlobalMap.Data;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap.MapView.MapWindowView
{
    public class MapWindowManager : IStepable
    {
        private readonly MapWindowView 		    _view;
        private readonly Sun 				    _sun;
        private readonly MapIslandGenerator     _mapGenerator;
        private readonly Pause				    _pause;
        private readonly IslandsSystem _islandsSystem;
        private readonly IslandPrefabs _islandPrefabs;
        private readonly GlobalMapManager _globalMapManager;

        /// <summary>
        /// Set by Listen and handed to the generator in ShowInitial and CreateIslands, so Listen
        /// has to run before Show.
        /// </summary>
        private Action<int>                     _onCloudClick;
        private Action<Index>                   _onIslandClick;
        private Action<int>                     _onAnchorClick;
        
        
        /// <summary>
        /// Gate for Step: true from Show until OnClose.
        /// </summary>
        private bool                            _isWindowOpen;
        /// <summary>
        /// True while GetPlayerState reports Position.ToAnchor; Step does nothing while it is
        /// false.
        /// </summary>
        private bool _isSwimToAnchor;

        public MapWindowManager(
            MapWindowView 				        view,
            Sun 						        sun,
            MapIslandGenerator			        mapGenerator,
            Pause 						        pause,
            IslandsSystem                       islandsSystem,
            IslandPrefabs                       islandPrefabs,
            GlobalMapManager                    globalMapManager)
        {
            _view = view;
            _sun = sun;
            _mapGenerator = mapGenerator;
            _pause = pause;
            _islandsSystem = islandsSystem;
            _islandPrefabs = islandPrefabs;
            _globalMapManager = globalMapManager;
        }

        public void Show()
        {
            _pause.Fire(true);
            _sun.Show(false);
            _view.Show(true);
            
            ShowInitial();

            _isWindowOpen = true;
        }

        private void ShowInitial()
        {
            _mapGenerator.Show(true);

            var currentAnchor = _globalMapManager.GetCurrentAnchor();
            var endPlace = GetEndPlace(currentAnchor);
            float shift = GetShift(currentAnchor);
            
            var openRegions = _globalMapManager.GetOpenRegion();
            SetRadarVisibleRegions(openRegions);

            var visitedAnchors = _globalMapManager.GetVisitedAnchors();
            SetAnchorsVisible(visitedAnchors);
            
            // Places the player marker partway along the path ending at endPlace; a shift of 0
            // puts it on the anchor point itself.
            _mapGenerator.InstantMoveToAnchor(endPlace, shift);

            var availableAnchors = _globalMapManager.GetAvailableAnchors();
            // Clears the generator's button listeners before new ones are attached, since
            // ShowInitial also reruns from Step.
            UnlistenButtons();
            // Anchor buttons get listeners only while the player stands at an anchor (shift 0),
            // not mid-swim.
            if (shift == 0)
            {
                _mapGenerator.ListenAnchorButtons(_onAnchorClick, availableAnchors);
            }
        
            CreateIslands(endPlace, shift);

            var regions = _globalMapManager.GetAvailableToDiscoverRegions().ToList();
            _mapGenerator.ListenCloudButtons(_onCloudClick, regions);

            var playerState = _globalMapManager.GetPlayerState();
            _isSwimToAnchor = playerState == Position.ToAnchor;
        }

        public void UnlistenButtons()
        {
            _mapGenerator.Unlisten();
        }

        public void Listen(Action<int> onCloudClick, Action<Index> onIslandClick,
            Action<int> onAnchorClick)
        {
            _onCloudClick = onCloudClick;
            _onIslandClick = onIslandClick;
            _onAnchorClick = onAnchorClick;
        }

        public void OnClose()
        {
            _isWindowOpen = false;
            _view.Show(false);
            _sun.Show(true);
            _pause.Fire(false);
            _mapGenerator.Show(false);
        }
        
        /// <summary>
        /// For each island index below the generator's maximum, sets its map icon by island type
        /// and attaches the click callback. The last argument is true only for islands on the
        /// anchor the player stands at; place 3 with shift 0 marks only islands whose Anchor is 3.
        /// </summary>
        public void CreateIslands(int place, float shift)
        {
            for (int i = 0; i < _mapGenerator.GetMaxIslands(); i++)
            {
                var island = _islandsSystem.GetModelIsland(new Survival.Islands.Data.Index(i));
                var sprite = _islandPrefabs.GetMapIcon(island.Type);
                _mapGenerator.SetIslandSprite(i, sprite);
                _mapGenerator.ListenIslandButtons(_onIslandClick, i, island.Island, island.Anchor == place && shift == 0);
            }
        }

        public void SetRadarVisibleRegions(List<int> visibleRegions)
        {
            _mapGenerator.SetVisibleRegions(visibleRegions);
        }

        public void SetAnchorsVisible(List<int> visibleAnchors)
        {
            _mapGenerator.SetVisibleAnchors(visibleAnchors);
        }

        /// <summary>
        /// The larger of Start and End, so a trip from 2 to 5 and one from 5 to 2 both end at place
        /// 5.
        /// </summary>
        private int GetEndPlace(TripModel currentAnchor)
        {
            return currentAnchor.Start > currentAnchor.End ? currentAnchor.Start : currentAnchor.End;
        }

        /// <summary>
        /// Progress measured toward the larger place: Start 2, End 5, Progress 0.4 gives 0.4, while
        /// Start 5, End 2, Progress 0.4 gives 0.6.
        /// </summary>
        private float GetShift(TripModel currentAnchor)
        {
            return currentAnchor.Start < currentAnchor.End ? currentAnchor.Progress : 1 - currentAnchor.Progress;
        }

        #region IStepable
        /// <summary>
        /// No code in this class sets it, so it keeps its default of false.
        /// </summary>
        public bool IsPaused { get; private set; }

        /// <summary>
        /// Runs only while the window is open and the player swims toward an anchor. It moves the
        /// marker while shift is non-zero, then refreshes the swim state. Once the state no longer
        /// reads ToAnchor, it calls ShowInitial a single time to rebuild the buttons for the
        /// arrival.
        /// </summary>
        public void Step()
        {
            if (!_isWindowOpen)
            {
                return;
            }
    
            if (!_isSwimToAnchor)
            {
                return;
            }
            
            var currentAnchor = _globalMapManager.GetCurrentAnchor();
            var endPlace = GetEndPlace(currentAnchor);
            float shift = GetShift(currentAnchor);
            
            if (shift != 0f)
            {
                _mapGenerator.InstantMoveToAnchor(endPlace, shift); 
            }

            var playerState = _globalMapManager.GetPlayerState();
            _isSwimToAnchor = playerState == Position.ToAnchor;

            if (!_isSwimToAnchor)
            {
                ShowInitial();
            }
        }
        #endregion
    }
}
