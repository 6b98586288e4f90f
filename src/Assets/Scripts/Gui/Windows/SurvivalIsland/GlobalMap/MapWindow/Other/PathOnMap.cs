/*
 * Moves the player marker along per-anchor paths on the map and marks path end points as open or
 * closed. Each entry of _placesOnPath is one path, and its Transforms from
 * GetComponentsInChildren, root first, form a PathPoints whose last element carries the
 * AnchorViewUid. FindPlace maps an anchor number to a path index through those end points. The
 * public methods use it to place the marker instantly at a fraction of a path, tween it point by
 * point, or attach UIMapButton listeners. The point and end-point lists are built lazily.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.GlobalMap.MapView.Other;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator
{
    public class PathOnMap : MonoBehaviour
    {
        [SerializeField]
        private GameObject          _player;
        
        [SerializeField]
        private Sprite              _openRegion;
        [SerializeField]
        private Sprite              _closeRegion;
    
        [SerializeField]
        private GameObject[]        _placesOnPath;

        /// <summary>
        /// World positions of the path being tweened, copied in Move; _currentPoint indexes into
        /// this list.
        /// </summary>
        private List<Vector3>                   _movePoints;
        private List<PathPoints>                _points;
        /// <summary>
        /// One AnchorViewUid per path, taken from that path's last Transform; index i matches
        /// _points[i].
        /// </summary>
        private List<AnchorViewUid>               _endPoints;

        private int                 _currentPlace;
        private int                 _currentPoint;
        
        /// <summary>
        /// Returns the last child of the anchor's path object; an unmatched anchor resolves to path
        /// 0 through FindPlace.
        /// </summary>
        public GameObject GetAnchor(int anchor)
        {
            var place = _placesOnPath[FindPlace(anchor)].transform;
            var cout = place.childCount;
            return place.GetChild(cout - 1).gameObject;
        }
        
        /// <summary>
        /// Maps each anchor to its path and gives that path's first UIMapButton the click callback
        /// with the anchor number; paths without a button are skipped.
        /// </summary>
        public void Listen(Action<int> clickOnRegionPlace, List<int> anchorForDiscover)
        {
            for (int i = 0; i < anchorForDiscover.Count; i++)
            {
                var point = FindPlace(anchorForDiscover[i]);
                var button = _placesOnPath[point].GetComponentInChildren<UIMapButton>();
                if (button != null)
                    button.Listen(clickOnRegionPlace, anchorForDiscover[i]);
            }
        }

        /// <summary>
        /// Clears the button on every path, not only those set by Listen.
        /// </summary>
        public void Unlisten()
        {
            for (int j = 0; j < _placesOnPath.Length; j++)
            {
                var button = _placesOnPath[j].GetComponentInChildren<UIMapButton>();
                if (button != null)
                    button.Unlisten();
            }
        }

        /// <summary>
        /// Builds the point lists once, then the end-point list from them; later calls reuse both.
        /// </summary>
        public void Initialiaze()
        {
            if (_points == null)
            {
                _points = new List<PathPoints>();
                for (int i = 0; i < _placesOnPath.Length; i++)
                {
                    var points = _placesOnPath[i].GetComponentsInChildren<Transform>();
                    _points.Add(new PathPoints(points));
                }
            }

            if (_endPoints == null)
            {
                GetAllAnchorView();
            }
        }

        /// <summary>
        /// Shows every end point, then gives the open sprite to paths whose anchor is in
        /// visibleAnchors and the closed sprite to the rest. With visibleAnchors [4] and anchor 4
        /// on path 2, only path 2 is open.
        /// </summary>
        public void SetVisiblePoints(List<int> visibleAnchors)
        {
            if (_endPoints == null)
            {
                GetAllAnchorView();
            }

            for (int i = 0; i < _endPoints.Count; i++)
            {
                _endPoints[i].gameObject.SetActive(true);
            }

            var visiblePlaces = new List<int>();
            foreach (var index in visibleAnchors)
            {
                visiblePlaces.Add(FindPlace(index));
            }

            if (_points == null)
            {
                Initialiaze();
            }

            for (int i = 0; i < _points.Count; i++)
            {
                var sprite = _endPoints[i].GetComponent<SpriteRenderer>();
                sprite.sprite = visiblePlaces.IndexOf(i) == -1 ? _closeRegion : _openRegion;
            }
        }

        public void InstantMoveToAnchor(int anchor, float shift = 0f)
        {
            InstantMoveToPlace(FindPlace(anchor), shift);
        }

        public void MoveToAnchor(int anchor)
        {
            MoveToPlace(FindPlace(anchor));
        }

        /// <summary>
        /// Reads _points, so the point lists must exist before this runs.
        /// </summary>
        private void GetAllAnchorView()
        {
            _endPoints = new List<AnchorViewUid>();
            for (int i = 0; i < _points.Count; i++)
            {
                var comp  = _points[i].Points[_points[i].Points.Length - 1].GetComponent<AnchorViewUid>();
                _endPoints.Add(comp);
            }
        }

        /// <summary>
        /// Linear search over the end points; an unmatched anchor logs an error and returns 0, so
        /// callers then act on the first path.
        /// </summary>
        private int FindPlace(int anchor)
        {
            if (_endPoints == null)
            {
                Initialiaze();
            }
            
            for (int i = 0; i < _points.Count; i++)
            {
                var end = _endPoints[i];
                if (end != null && end.Anchor == anchor)
                {
                    return i;
                }
            }
            
            Debug.LogError("Не найден путь для якоря " + anchor);
            return 0;
        }

        /// <summary>
        /// A shift of 0 targets the last point, the anchor, and hides that path's marker while
        /// showing every other path's marker. Otherwise the index is round(length × shift): 6
        /// points with shift 0.5 gives 3, and shift 1 gives 6, past the end, so the marker does not
        /// move. Index 0 becomes 1 because element 0 is the path object itself.
        /// </summary>
        public void InstantMoveToPlace(int place, float shift = 0f)
        {
            if (_endPoints == null)
            {
                GetAllAnchorView();
            }
            
            int point = shift == 0 ? _points[place].Points.Length - 1 : 
                Mathf.RoundToInt(_points[place].Points.Length * shift);
            for (int i = 0; i < _points.Count; i++)
            {
                _points[i].Points[_points[i].Points.Length - 1].gameObject.SetActive(!(i == place && shift == 0f));
            }

            if (point > _points[place].Points.Length - 1)
            {
                return;
            }

            if (point == 0)
            {
                point = 1;
            }
            _player.transform.position = _points[place].Points[point].position;
        }

        public Vector3 GetPlayerPosition()
        {
            return _player.transform.position;
        }

        public void MoveToPlace(int place)
        {
            Move(place, 1);
        }

        /// <summary>
        /// Copies the path's world positions and starts a chain of tweens at fromPoint; MoveToPlace
        /// passes 1 to skip the path object itself.
        /// </summary>
        private void Move(int place, int fromPoint)
        {
            _currentPlace = place;
            _movePoints = new List<Vector3>();
            foreach (var point in _points[place].Points)
            {
                _movePoints.Add(point.position);
            }

            _currentPoint = fromPoint;
            MoveToPoint();
        }

        /// <summary>
        /// Each leg is a 0.5-second linear DOTween whose completion starts the next one, so a path
        /// of n points started at 1 takes (n − 1) × 0.5 seconds.
        /// </summary>
        private void MoveToPoint()
        {
            _player.transform.DOMove(_movePoints[_currentPoint], 0.5f).SetEase(Ease.Linear)
                .OnComplete(EndMovePoint);
        }

        private void EndMovePoint()
        {
            _currentPoint++;
            Debug.Log("current=" + _currentPoint);

            if (_currentPoint < _movePoints.Count)
            {
                MoveToPoint();
            }
        }

        /// <summary>
        /// Shows the marker of the path before _currentPlace with the open sprite; does nothing
        /// when _currentPlace is 0.
        /// </summary>
        private void EnablePreviousRegionMarker()
        {
            if (_currentPlace < 1)
            {
                return;
            }
            
            _points[_currentPlace - 1].Points[_points[_currentPlace - 1].Points.Length - 1].gameObject.SetActive(true);
            _points[_currentPlace - 1].Points[_points[_currentPlace - 1].Points.Length - 1].gameObject
                .GetComponent<SpriteRenderer>().sprite =
                _openRegion;
        }

        /// <summary>
        /// Hides the end marker of the path last passed to Move.
        /// </summary>
        private void DisableRegionMarker()
        {
            _points[_currentPlace].Points[_points[_currentPlace].Points.Length - 1].gameObject.SetActive(false);
        }

        /// <summary>
        /// Transforms of one path in GetComponentsInChildren order; the last one is treated as the
        /// anchor end point.
        /// </summary>
        class PathPoints
        {
            public Transform[]               Points;

            public PathPoints(Transform[] points)
            {
                Points = points;
            }
        }
    }
}
