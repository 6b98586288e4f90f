/*
 * Keeps one on-screen marker panel per Marker, keyed by Uid, and moves it as the camera moves.
 * OnCreate clones a panel from the _marker template and wires its icon, colours, clicks and arrow.
 * For Bubble markers it also caches the station timer entries in _data, and OnRemove destroys the
 * panel. On every other LateUpdate each marker is drawn or hidden, and DrawMarker projects world
 * positions to the UI, hiding markers blocked by walls and pinning always-visible ones outside the
 * forward view into an edge box. Pause and shark-attack signals hide markers in bulk, and any
 * visibility change sets a flag that FixedUpdate turns into one delayed interface-tree refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Acme;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Markers.Models;
using Other.UISupport;
using Survival.Ai.Enemy.Models;
using Survival.Models;
using Survival.Views;
using Survival.Views.Panels;
using UnityEngine;
using Zenject;

namespace Markers
{
    public class UIHudMarkerView : AbstractPanel
    {
        /// <summary>
        /// Template panel cloned for each marker in OnCreate; its Size also insets the clamping box
        /// computed in Start.
        /// </summary>
        [SerializeField]
        private UIMarkerPanel _marker;
        [Inject]
        private Movement _movement;
        [Inject]
        private UiPointer _uiPointer;
        [Inject]
        private InteractableInterface.Signals.UpdateInterfaceTree _updateInterfaceTree;
        [Inject]
        private Acme.Gui.Signals.Pause _pause;
        [Inject]
        private Acme.Gui.Signals.SharkAttacked _sharkAttacked;
        [Inject]
        private Survival.Views.UIView.UIHudControlsPanel _controlsPanel;
        [Inject]
        private EnemyModels _enemyModels;
        
        /// <summary>
        /// Camera transform, used as the player position and facing for the distance, dot-product
        /// and raycast checks.
        /// </summary>
        private Transform _player;

        /// <summary>
        /// Markers whose panels are in _objects; OnCreate rejects duplicates both by reference and
        /// by Uid.
        /// </summary>
        private List<Marker> _markers = new List<Marker>();
        private Dictionary<string, UIMarkerPanel> _objects = new Dictionary<string, UIMarkerPanel>();
        /// <summary>
        /// Station timer entries cached only for Bubble markers; DrawMarker reads them through
        /// GetTimer and NormalTime.
        /// </summary>
        private Dictionary<Marker, Data> _data = new Dictionary<Marker, Data>();
        
        private Vector3 _lookDirection;
        private Vector3 _uiDirection;
        private Vector3 _vector3;
        /// <summary>
        /// _vector3Min and _vector3Max bound the box that out-of-view markers are clamped into, and
        /// _circleRad is a squared radius, compared only against squared lengths in DrawMarker.
        /// </summary>
        private Vector3 _vector3Max;
        private Vector3 _vector3Min;
        private float _vectorLenght;
        private float _circleRad;
        private float _dot;
        /// <summary>
        /// Toggled on each LateUpdate so marker placement runs only on alternate frames.
        /// </summary>
        private bool _update;
        private Camera _cam;
        private Coroutine _routineWaitUpdate;

        private bool _isPause;
        private bool _isAttack;
        /// <summary>
        /// Set whenever a panel is activated or deactivated; UpdateInterface clears it once its
        /// delay counter reaches 50.
        /// </summary>
        private bool _needUpdateInterface;
        private int _delayUpdateInterface;
        
        /// <summary>
        /// Subscribes in Awake so pause or attack signals that fire before Start still update the
        /// flags.
        /// </summary>
        private void Awake()
        {
            _pause.Listen(Pause);
            _sharkAttacked.Listen(SharkAttacked);
        }

        private void Start()
        {
            _cam = Camera.main;
            _player = _cam.transform;
            // Half the template size insets the clamping box. With UiPosition (540, 960) and Size
            // 100 the offset is (490, 910), so _vector3Max is (1030, 1870), _vector3Min is (50,
            // 50) and _circleRad is 490 squared plus 910 squared, 1,068,200.
            float sizeMarker = _marker.Size / 2f;
            _vector3Max = _uiPointer.UiPosition + new Vector3(_uiPointer.UiPosition.x - sizeMarker, _uiPointer.UiPosition.y - sizeMarker, 0);
            _vector3Min = _uiPointer.UiPosition - new Vector3(_uiPointer.UiPosition.x - sizeMarker, _uiPointer.UiPosition.y - sizeMarker, 0);
            _circleRad = (_vector3Max - _uiPointer.UiPosition).sqrMagnitude;
            
            // Reparents under the controls panel at sibling index 2, which fixes its draw order
            // among that panel's children.
            transform.SetParent(_controlsPanel.transform);
            transform.SetSiblingIndex(2);
        }

        public void OnCreate(Marker marker)
        {
            if (marker == null)
            {
                Debug.LogErrorFormat("[{0}] in OnCreate marker is null", GetType());
                return;
            }

            // A marker is rejected if the same instance, or another with the same Uid, is already
            // registered, so Uid stays a unique key in _objects.
            if (_markers.Contains(marker))
            {
                return;
            }

            if (_objects.ContainsKey(marker.Uid))
            {
                return;
            }

            // The panel prefab must carry an InteractableComponentMarker, and a UISimpleButton
            // whenever a click handler is set below.
            UIMarkerPanel uiMarkerPanel = Instantiate(_marker, transform, false);
            InteractableInterface.StandartView.InteractableComponentMarker interactable = 
                uiMarkerPanel.transform.GetComponent<InteractableInterface.StandartView.InteractableComponentMarker>();
            interactable.SetComponentUid(marker);
            
            if (!string.IsNullOrEmpty(marker.Icon))
            {
                uiMarkerPanel.SetIcon(marker.Icon);
            }
            if (!string.IsNullOrEmpty(marker.NewRomb))
            {
                uiMarkerPanel.SetRomb(marker.NewRomb);
            }

            uiMarkerPanel.SetColor(marker.IconColor, marker.CircleColor);
            
            // Pulsing markers start selected; IsAlwaysSelect is copied only for them.
            if (marker.IsPulse)
            {
                interactable.Select();
                interactable.IsAlwaysSelect = marker.IsAlwaysSelect;
            }
            if (marker.OnClick != null)
            {
                uiMarkerPanel.GetComponent<Survival.Widgets.UI.Button.UISimpleButton>().Listen(marker.OnClick);
            }
            if (marker.OnClickWithUID != null)
            {
                uiMarkerPanel.GetComponent<Survival.Widgets.UI.Button.UISimpleButton>().Listen(marker.OnClickWithUID, marker.Uid);
            }

            if (marker.WithArrow)
            {
                // An ArrowSize of 0 is treated as 1.
                uiMarkerPanel.CreateArrow(marker.Position, marker.ArrowSize == 0 ? 1 : marker.ArrowSize);
            }
            
            _objects.Add(marker.Uid, uiMarkerPanel);
            _markers.Add(marker);

            // Bubble markers must be StationMarker instances whose Data holds a Recipie entry plus
            // Duration and Timestamp entries. The filtered arrays keep Data's order, so GetTimer
            // can index both with the recipe value.
            if (marker.MarkerType == Marker.Type.Bubble)
            {
                StationInstance instance = (marker as StationMarker)?.Instance;

                var durations = instance.Data.Where(le => le.Key.Contains("Duration")).ToArray();
                var timeStamps = instance.Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
                var recipe = instance.Data.First(le => le.Key.Equals("Recipie"));

                _data[marker] = new Data{Durations = durations, TimeStamps = timeStamps, Recipe = recipe};
            }
            // && binds tighter than ||, so a new marker starts hidden, arrow included, during a
            // pause, or during an attack unless it is an enemy marker.
            if (_isPause || _isAttack && !IsEnemyMarker(marker))
            {
                DisableMarker(marker.Uid, true);
            }
        }

        public void ChangeMarker(string uid, string newRomb)
        {
            UIMarkerPanel uiMarkerPanel;
            
            if (!_objects.TryGetValue(uid, out uiMarkerPanel))
            {
                return;
            }
            
            if (uiMarkerPanel != null)
            {
                uiMarkerPanel.SetRomb(newRomb);
            }
        }

        public void ChangeMarkerColor(string uid, Color color)
        {
            UIMarkerPanel uiMarkerPanel;
            
            if (!_objects.TryGetValue(uid, out uiMarkerPanel))
            {
                return;
            }
            
            if (uiMarkerPanel != null)
            {
                // The circle colour is always set to red here; only the icon colour comes from the
                // caller.
                uiMarkerPanel.SetColor(color, Color.red);
            }
        }
        
        /// <summary>
        /// Removes by reference; if the panel has already been destroyed, the method returns before
        /// touching _objects.
        /// </summary>
        public void OnRemove(Marker marker)
        {
            if (!_markers.Contains(marker))
            {
                return;
            }
            _markers.Remove(marker);
            
            if (_objects[marker.Uid] == null)
            {
                return;
            }
            _objects[marker.Uid].Destroy();
            _objects.Remove(marker.Uid);
        }

        private class Data
        {
            public LongEntry[] Durations;
            public LongEntry[] TimeStamps;
            public LongEntry Recipe;
        }

        /// <summary>
        /// Nothing is placed while paused. Otherwise the _update toggle lets only every other frame
        /// through, and during an attack non-enemy markers are left as SharkAttacked hid them.
        /// </summary>
        public void LateUpdate()
        {
            if (_isPause)
            {
                return;
            }
            _update = !_update;
            if (!_update)
            {
                return;
            }
            
            foreach (var marker in _markers)
            {
                if (_isAttack && !IsEnemyMarker(marker))
                {
                    continue;
                }

                // Hidden markers are deactivated but keep their arrow, since withArrow is false.
                if (marker.Hide)
                {
                    DisableMarker(marker.Uid, false);
                    continue;
                }
                
                float distance = Vector3.Distance(_player.position, marker.Position);
                
                // Island markers ignore DrawDistance and show only while the camera is within 300
                // units of the world origin.
                if (marker.NewRomb.Contains("island"))
                {
                    if (_player.position.magnitude > 300f)
                    {
                        DisableMarker(marker.Uid, false);
                    }
                    else
                    {
                        DrawMarker(marker);
                    }
                    continue;
                }

                // With Less false the marker shows only when at least DrawDistance away, and with
                // Less true only when no farther than DrawDistance. With DrawDistance 50 and a
                // distance of 30, the first case hides and the second draws.
                if (marker.Less == false)
                {
                    if (distance < marker.DrawDistance)
                    {
                        DisableMarker(marker.Uid, false);
                        continue;
                    }
                    DrawMarker(marker);
                }
                else
                {
                    if (distance > marker.DrawDistance)
                    {
                        DisableMarker(marker.Uid, false);
                        continue;
                    }
                    DrawMarker(marker);
                }
            }
        }

        private void FixedUpdate()
        {
            if (_needUpdateInterface)
                UpdateInterface();
        }

        /// <summary>
        /// Counts FixedUpdate calls while a refresh is pending and fires UpdateInterfaceTree on the
        /// 50th, so a burst of activations causes a single refresh.
        /// </summary>
        private void UpdateInterface()
        {
            _delayUpdateInterface++;
            if (_delayUpdateInterface < 50)
            {
                return;
            }

            _delayUpdateInterface = 0;
            _needUpdateInterface = false;
            _updateInterfaceTree.Fire();
        }

        /// <summary>
        /// A marker counts as an enemy marker when its Icon matches the MarkerIcon of any enemy
        /// model; a marker without an icon never counts.
        /// </summary>
        private bool IsEnemyMarker(Marker marker)
        {
            if (marker.Icon == null)
            {
                return false;
            }
            foreach (var model in _enemyModels.GetAll())
            {
                if (marker.Icon == model.MarkerIcon)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Pause signals during an attack are dropped entirely, including the _isPause flag, so a
        /// pause ending cannot undo the attack's hiding.
        /// </summary>
        private void Pause(bool pause)
        {
            if (_isAttack)
                return;
            
            _isPause = pause;
            
            foreach (var marker in _markers)
            {
                if (pause)
                {
                    DisableMarker(marker.Uid, true);
                }
                else
                {
                    DrawMarker(marker);
                }
            }
        }

        /// <summary>
        /// Ending an attack redraws every marker at once, without the Hide and distance checks that
        /// LateUpdate applies.
        /// </summary>
        private void SharkAttacked(bool isAttack)
        {
            _isAttack = isAttack;
            Debug.Log("SharkAtttack = " + isAttack);

            
            foreach (var marker in _markers)
            {
                if (_isAttack)
                {
                    if (IsEnemyMarker(marker))
                    {
                        continue;
                    }
                    DisableMarker(marker.Uid, true);
                }
                else
                {
                    DrawMarker(marker);
                }
            }
        }
        
        /// <summary>
        /// Looks up with the indexer, so the uid must be in _objects. Deactivation is skipped when
        /// the panel is already inactive, so the refresh flag is set only on a real change.
        /// </summary>
        private void DisableMarker(string uid, bool withArrow)
        {
            var panel = _objects[uid];

            if (panel == null)
            {
                return;
            }
            if (panel.gameObject.activeSelf)
            {
                panel.Deactivate();
                _needUpdateInterface = true;
            }

            if (withArrow)
            {
                panel.ShowArrow(false);
            }
        }
        
        private void DrawMarker(Marker marker)
        {
            if (marker == null)
            {
                return;
            }
            
            var panel = _objects[marker.Uid];

            if (panel == null)
            {
                return;
            }
            
            // The arrow is re-enabled on every draw, undoing the arrow hiding done by
            // DisableMarker with withArrow true.
            panel.ShowArrow(true);
            
            _vector3 = _uiPointer.WorldToScreenPoint(marker.Position);
            _lookDirection = marker.Position - _player.position;
            // A positive dot means the marker lies within 90 degrees of the camera's forward
            // direction.
            _dot = Vector3.Dot(_player.forward, _lookDirection.normalized);
            
            if (_dot > 0)
            {
                // A marker in front is hidden when the Wall, Foundation or Tools layers block the
                // line to it within its distance; its position is still updated either way.
                var raycast =
                    Physics.Raycast(_player.position, _lookDirection, _lookDirection.magnitude, LayerMask.GetMask("Wall", "Foundation", "Tools"));

                if (raycast)
                {
                    if (panel.gameObject.activeSelf)
                    {
                        panel.Deactivate();
                        _needUpdateInterface = true;
                    }
                }
                else
                {
                    if (!panel.gameObject.activeSelf)
                    {
                        panel.Activate();
                        _needUpdateInterface = true;
                    }
                }

                panel.SetPosition(_vector3);
                
                if (marker.Scale != 1 )
                {
                    panel.Scale(marker.Scale);
                }
                
                if (marker.MarkerType == Marker.Type.Bubble)
                {
                    var time = GetTimer(marker);
                    // Timer returns an empty string once the countdown is over, which starts the
                    // flash; an idle station returns a single space and does not flash.
                    _objects[marker.Uid].DoFlash(time.Equals(string.Empty));
                    panel.SetTimer(time, NormalTime(marker));
                }
            }
            else
            {
                // Out-of-view markers flagged IsAlwaysVisible are mirrored through UiPosition and
                // pushed outward; all others are hidden.
                if (marker.IsAlwaysVisible)
                {
                    _uiDirection = _vector3 - _uiPointer.UiPosition;
                    _uiDirection.z = 0;

                    // Offsets whose squared length exceeds _circleRad keep factor 1, and shorter
                    // ones are multiplied by _circleRad over their squared length, so a squared
                    // length of _circleRad / 4 gives factor 4. The result is then clamped into the
                    // min-max box.
                    _vectorLenght = _uiDirection.sqrMagnitude > _circleRad ? 1f : _circleRad / _uiDirection.sqrMagnitude;
                    _vector3 = _uiPointer.UiPosition - _uiDirection * _vectorLenght;
                    _vector3 = UiPointer.ClampVector(_vector3, _vector3Min, _vector3Max);
                    
                    if (!panel.gameObject.activeSelf)
                    {
                        panel.Activate();
                        _needUpdateInterface = true;
                    }
                    panel.SetPosition(_vector3);
                    if (marker.MarkerType == Marker.Type.Bubble)
                    {
                        var time = GetTimer(marker);
                        _objects[marker.Uid].DoFlash(time.Equals(string.Empty));
                        _objects[marker.Uid].SetTimer(time, NormalTime(marker));
                    }
                }
                else
                {
                    if (panel.gameObject.activeSelf)
                    {
                        panel.Deactivate();
                        _needUpdateInterface = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the fraction of the current recipe's duration elapsed since its timestamp,
        /// capped at 1, or 0 when no recipe runs. A duration of 600,000,000 ticks (60 s) with
        /// 150,000,000 ticks elapsed gives 0.25. DrawMarker calls GetTimer first, so an
        /// out-of-range recipe index is already reset to -1 here.
        /// </summary>
        private float NormalTime(Marker marker)
        {
            long recipe = _data[marker].Recipe.Value;
            if (recipe == -1)
            {
                return 0;
            }
            
            long duration = _data[marker].Durations[recipe].Value;
            long timeStamp = _data[marker].TimeStamps[recipe].Value;
            
            float normalTime = (float)(System.DateTime.Now.Ticks - timeStamp) / duration;
            normalTime = normalTime > 1 ? 1 : normalTime;
            return normalTime;
        }
        
        /// <summary>
        /// Remaining time is the duration minus the ticks elapsed since the timestamp. An
        /// out-of-range recipe index is written back as -1, so later frames take the early return.
        /// </summary>
        private string GetTimer(Marker marker)
        {
            long recipe = _data[marker].Recipe.Value;
            if (recipe == -1)
            {
                return " ";
            }
            if (recipe >= _data[marker].Durations.Length || recipe < 0)
            {
                _data[marker].Recipe.Value = -1;
                return " ";
            }
            
            long duration = _data[marker].Durations[recipe].Value;
            long timeStamp = _data[marker].TimeStamps[recipe].Value;
                
            long time = duration - (System.DateTime.Now.Ticks - timeStamp);
            
            return Timer(time);
        }
        
        /// <summary>
        /// Shows only the minutes and seconds components, so 754 seconds gives 12:34 and 1 h 2 min
        /// 5 s gives 02:05; zero or negative time gives an empty string.
        /// </summary>
        private string Timer(long time)
        {
            if (time <= 0)
            {
                return string.Empty;
            }
            System.TimeSpan t = System.TimeSpan.FromTicks(time);
            string answer = string.Format("{0:00}:{1:00}",
                t.Minutes, t.Seconds);
            return answer;
        }
        
        /// <summary>
        /// Unsubscribes both handlers that Awake registered.
        /// </summary>
        private void OnDestroy()
        {
            if (_pause.Contains(Pause))
            {
                _pause.Unlisten(Pause);
            }
            _sharkAttacked.Unlisten(SharkAttacked);
        }
    }
}
