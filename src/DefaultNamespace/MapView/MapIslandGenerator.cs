/*
 * Drives the world-map scene object: it turns island numbers and anchor numbers into world
 * positions, hands path movement and anchor visibility to the PathOnMap component, and switches
 * region clouds through CloudsOnMapView. Island buttons and sprite renderers are collected from
 * the children of _islandPositions on first use. Array order is therefore the scene's child order,
 * and indices passed in must follow it. MinCoords and MaxCoords read the sprite array, so
 * SetIslandSprite must have run at least once before either is called.
 */
using System;
using System.Collections.Generic;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.Other;
using Survival.Islands.Data;
using Survival.Models;
using UnityEngine;
using Index = Survival.Islands.Data.Index;

namespace DefaultNamespace.MapView {
    public class MapIslandGenerator : MonoBehaviour {
        [SerializeField]
        private GameObject _islandPositions;
        
        [SerializeField]
        private CloudsOnMapView _clouds;

        [SerializeField]
        private PathOnMap _path;

        /// <summary>
        /// Filled on the first SetIslandSprite call and reused afterwards, so children added later
        /// are not picked up.
        /// </summary>
        private SpriteRenderer[] _sprites;
        private UIMapButton[] _islandButtons;

        /// <summary>
        /// Vector2.zero means "not computed yet", so a bound that really is zero is recomputed on
        /// every call.
        /// </summary>
        private Vector2 _maxCoords = Vector2.zero;
        private Vector2 _minCoords = Vector2.zero;
        
        private void Start() {
            // Activating here also initializes the path, so the map is usable as soon as the scene
            // starts.
            Show(true);
        }

        /// <summary>
        /// Island numbers start at 1 while child indices start at 0, so island number 3 resolves to
        /// child 2 of _islandPositions.
        /// </summary>
        public Vector3 GetIsland(Index island) {
            int ind = island.GetNumber();
            return _islandPositions.transform.GetChild(ind-1).transform.position;
        }

        public Vector3 GetAnchor(int anchor) {
            GameObject gameObject = _path.GetAnchor(anchor);
            return gameObject.transform.position;
        }

        public void MoveTo(int place) {
            _path.MoveToPlace(place);
        }
        
        public void InstantMoveToAnchor(int anchor, float shift = 0f) {
            _path.InstantMoveToAnchor(anchor,shift);
        }

        public Vector3 GetPlayerPosition() {
            return _path.GetPlayerPosition();
        }

        public void ListenIslandButtons(Action<Index> onIslandClick, int index, Index uid, bool active) {
            if (_islandButtons == null) {
                _islandButtons = _islandPositions.GetComponentsInChildren<UIMapButton>();
            }
            // Indices outside the cached button array are ignored instead of throwing.
            if (index < 0 || index >= _islandButtons.Length) return;

            if (active) {
                _islandButtons[index].Listen(onIslandClick, uid);
            }
            else {
                _islandButtons[index].Unlisten();
            }
        }

        /// <summary>
        /// Counts the UIMapButton children and subtracts one, so ten buttons give 9.
        /// </summary>
        public int GetMaxIslands() {
            return _islandPositions.GetComponentsInChildren<UIMapButton>().Length-1;
        }

        public void Show(bool show) {
            gameObject.SetActive(show);
            if (show) {
                _path.Initialiaze();
            }
        }
        
        public void SetIslandSprite(int index, Sprite sprite) {
            if (_sprites == null) {
                _sprites = _islandPositions.GetComponentsInChildren<SpriteRenderer>();
            }
            if(index <0 || index >= _sprites.Length) return;
            _sprites[index].sprite = sprite;

        }

        public void SetVisibleRegions(List<int> visibleRegions) {
            // Region ids are queried from 1 up to the cloud count. With 4 clouds, ids 1..4 are
            // each made visible exactly when the list contains them, and a cloud whose id is
            // outside that range is never changed.
            for (int i = 1; i <= _clouds.GetMaxRegions(); i++) {
                _clouds.SetVisible(i,visibleRegions.IndexOf(i) == -1 ? false : true);
            }
        }

        public void SetVisibleAnchors(List<int> visibleAnchors) {
            _path.SetVisiblePoints(visibleAnchors);
        }
        
        public Vector2 MaxCoords() {
            if (_maxCoords != Vector2.zero) return _maxCoords;
            
            _maxCoords = new Vector2(_sprites[0].transform.position.x, _sprites[0].transform.position.y);
            // Starts from the first sprite and widens x and y separately, so the result is a
            // corner that need not belong to any one island: sprites at (1,5) and (4,2) give
            // (4,5).
            for (int i = 0; i < _sprites.Length; i++) {
                if (_sprites[i].transform.position.x > _maxCoords.x) _maxCoords = new Vector2( _sprites[i].transform.position.x, _maxCoords.y);
                if (_sprites[i].transform.position.y > _maxCoords.y) _maxCoords = new Vector2(_maxCoords.x, _sprites[i].transform.position.y);
            }
            return _maxCoords;

        }

        public Vector2 MinCoords() {
            if (_minCoords != Vector2.zero) return _minCoords;

            _minCoords = new Vector2(_sprites[0].transform.position.x, _sprites[0].transform.position.y);
            // Same scan as MaxCoords with the comparisons reversed, so the sprites at (1,5) and
            // (4,2) give (1,2).
            for (int i = 0; i < _sprites.Length; i++) {
                if (_sprites[i].transform.position.x < _minCoords.x) _minCoords = new Vector2( _sprites[i].transform.position.x, _minCoords.y);
                if (_sprites[i].transform.position.y < _minCoords.y) _minCoords = new Vector2(_minCoords.x, _sprites[i].transform.position.y);
            }
            return _minCoords;
        }

        public void ListenAnchorButtons(Action<int> onAnchorClick, List<int> openForSwim) {
            _path.Listen(onAnchorClick, openForSwim);
        }

        public void Unlisten() {
            _path.Unlisten();
            // Island buttons are cached only after ListenIslandButtons has run, so before that
            // only the path listeners are removed.
            if (_islandButtons == null) return;
            for (int i = 0; i < _islandButtons.Length; i++) {
                _islandButtons[i].Unlisten();
            }
        }

        public void ListenCloudButtons(Action<int> onClick, List<int> discover) {
            _clouds.Listen(onClick, discover);
        }
    }
}
