/*
 * Runs the lifecycle of one island on the map. CreateIsland instantiates the prefab for the
 * model's type, spawns its trash and registers a clickable marker. A marker click passes the
 * activity, distance and requirement checks, hands this manager to the swim window and opens it.
 * MovingToIsland starts an optional game timer, and after a shading transition MoveToIsland puts
 * the boat near the island and starts the swim while the game stays paused. When the swim window
 * reports the end, EndMoveToIsland unpauses and StartScene spawns the island content, places the
 * player and saves through the callback given to the constructor.
 */
using System;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Utils;
using Adrvertise;
using Containers.Models;
using DefaultNamespace;
using DefaultNamespace.Survival.Islands;
using Markers.Models;
using Markers.Signals;
using Observer;
using Observer.Models;
using Setting.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Islands.Data;
using Survival.Islands.View;
using Survival.Signals;
using Survival.Windows;
using Object = UnityEngine.Object;
using Survival.Islands.View.Windows.View;
using Survival.Islands.View.Windows.Managers;

namespace Survival.Islands
{
    using Markers;
    using Quests;
    using System.Collections.Generic;
    using UnityEngine;
    using Zenject;

    public class IslandManager
    {
        [Inject] private DiContainer _di;
        [Inject] private ListenMarker _listenMarker;
        [Inject] private UnlistenMarker _unlistenMarker;
        [Inject] private IslandPrefabs _islandPrefabs;
        [Inject] private MovementController _movement;
        [Inject] private View.Boat _boat;
        [Inject] private IslandCheckConditions _checkConditions;
        [Inject] private View.Shading _shading;
        [Inject] private WindowsController _windows;
        [Inject] private SwimToIslandWindowManager _swimToIslandWindow;
        [Inject] private SwimIslandWindow _swimWindow;
        [Inject] private AnalyticsManager _analytics;
        [Inject] private AnalyticsRaft _analyticsRaft;
        [Inject] private Pause _pause;
        [Inject] private ScreenStateChange _screenState;
        [Inject] private ObserverManager _observerManager;
        [Inject] private GameSettings _gameSettings;
        [Inject] private AdvertiseShow _advertise;
        [Inject] private CraftBuilding _craftBuilding;
        [Inject] private HudMarkerManager _hudMarkerManager;
        [Inject] private TutorialQuestStart _questStart;
        [Inject] private Quests.TutorialManager _tutorialManager;
        [Inject] private StatisticsInc _statisticsInc;
        [Inject] private SpawingObjectsManagerForIsland _spawing;
        [Inject] private EventMessage _eventMessage;
        [Inject] private GameTimer _gameTimer;
        [Inject] private PlayerOnIsland _playerOnIsland;
        [Inject] private JourneyManager _journeyManager;
        private Marker _marker;
        private OpenSignal<SwimToIslandWindowManager> _swimIsland;
        private IslandModel _model;
        private GameObject _island;
        private BoatView _boatView;
        private IslandGameObject _islandGameObject;
        private float _isStart = 0;
        /// <summary>
        /// Until CreateIsland swaps in the shared "UseActivity" observer, this local one reads
        /// true, so clicks before then are ignored.
        /// </summary>
        private Observable<bool> _observableIsUseActivity = new Observable<bool>("UseActivity", true);
        /// <summary>
        /// Invoked at the end of StartScene, once the player is on the island.
        /// </summary>
        private Action _save;

        private bool _isUseActivity
        {
            get { return _observableIsUseActivity.Value; }
        }

        public IslandManager(Action save)
        {
            _save = save;
        }

        public void CreateIsland(IslandModel model, Transform parent)
        {
            // Replaces the local observable with the observer manager's shared one, so later reads
            // follow activity changes made elsewhere.
            _observableIsUseActivity = (Observable<bool>)_observerManager.GetObserver<bool>("UseActivity");
            _isStart = 0;
            _model = model;
            _islandGameObject = _islandPrefabs.GetPrefab(model.IslandType);
            _island = _di.InstantiatePrefab(_islandGameObject, parent);
            _island.gameObject.SetActive(true);
            _boatView = _island.GetComponentInChildren<BoatView>();
            // The island's boat stays hidden until StartScene shows it on arrival.
            _boatView.gameObject.SetActive(false);
            _island.transform.position = model.Position;
            _model.id = "Island" + _island.GetInstanceID();
            DefaultNamespace.Survival.Islands.EnvironmentModel em =
                    _island.GetComponentInChildren<DefaultNamespace.Survival.Islands.EnvironmentModel>()
                ;
            // Trash is spawned as soon as the island exists; animals and resources come later,
            // during the trip and on arrival.
            _spawing.CreateTrash(_model, em);
            if (model.Index.IsTutorial())
            {
                CreateTutorialMarker();
            }
            else
            {
                CreateMarker();
            }
        }

        /// <summary>
        /// Set only when the boat marker is made before the tutorial is done, so that clicking it
        /// still opens the return popup.
        /// </summary>
        private bool _questWithNameExitFromIsland;

        public void SetMarker()
        {
            if (_marker == null)
                return;
            string name = string.Empty;
            // Islands of archipelago 2 use the "island_marker3" graphic and all others use
            // "island_marker".
            if (_model.Index.Archipelago == 2)
            {
                name = "island_marker3";
            }
            else
            {
                name = "island_marker";
            }

            // An empty NewRomb means the marker is not registered yet, so it is set directly;
            // otherwise the HUD marker manager swaps the graphic of the registered marker.
            if (string.IsNullOrEmpty(_marker.NewRomb))
            {
                _marker.NewRomb = name;
            }
            else
            {
                _hudMarkerManager.ChangeMarker(_marker.Uid, name);
            }
        }

        public void DestroyIsland()
        {
            DestroyMarkers();
            _spawing.DestroyTrash(_model.id);
            _spawing.DestroyResourcesOnIsland(_model.id);
            // Markers and spawned objects are released first because they are keyed by the model
            // id and the marker uids, not by the instance.
            Object.Destroy(_island);
        }

        public void CreateTutorialMarker()
        {
            Debug.Log("[IslandManager] Create tutorial marker");

            _marker = new Marker("Tutorialisland", null,
                _island.transform.position + Vector3.up * 33f, Color.white, Color.white, OnIslandClick);
            _marker.SupportUid = "Tutorialisland";
            _marker.NewRomb = "island_marker";
            _marker.WithArrow = true;
            _marker.ArrowSize = 25;
            _listenMarker.Fire(_marker);
        }

        private void CreateMarker()
        {
            _marker = new Marker(_model.id, null,
                _island.transform.position + Vector3.up * 33f, Color.white, Color.white, OnIslandClick);
            // Called before Fire, so SetMarker takes the direct NewRomb path.
            SetMarker();
            _listenMarker.Fire(_marker);
        }

        public void OnIslandClick()
        {
            if (_isUseActivity)
            {
                return;
            }

            // Ignores clicks while the player's position is more than 350 units from the world
            // origin.
            if (_movement.GetPosition().magnitude > 350f)
            {
                return;
            }

            // CheckRequirements opens its own explanatory window when it fails, so nothing more is
            // shown here.
            if (!_checkConditions.CheckRequirements(_model))
            {
                return;
            }

            // The swim window is configured with this manager, the cost and the description before
            // it opens.
            _swimToIslandWindow.SetIslandManager(this);
            _swimToIslandWindow.SetParameters(_checkConditions.GetCost(_model.Index));
            _swimToIslandWindow.SetDescription(_model.GetDescription());
            _swimIsland = _windows.Window<SwimToIslandWindowManager>();
            _swimIsland.Fire();
            Debug.Log("Island index = " + _model.Index.GetUid() + "\n");
        }

        public void MovingToIsland(int time = 0)
        {
            _journeyManager.MoveToIsland(_model.Index);
            _playerOnIsland.Fire(true);
            // With time 0 no timer is started and TimerId keeps its previous value, which
            // GetRemainTime then reads.
            if (time != 0)
            {
                _model.TimerId = _gameTimer.Start(time, false);
            }

            D.Plain("[Raft.IslandManager.StartMovingtToIsland] start move!").Red.Log();
            _analytics.Event("travel.click",
                new Dictionary<string, object>()
                {
                    {"location", _model.GetDescription()}
                });
            // Finishes this tutorial step only when it is the active one.
            if (_tutorialManager.CurrentTutorialName() == "Tutorial35_NewIsland")
            {
                _eventMessage.Fire("Tutorial35_NewIsland", EventMessageType.Finish);
            }

            _craftBuilding.Fire(null, () => { }, () => { });
            _spawing.CreateAnimals(_island.transform.position);
            _swimWindow.SetFastMoved(GetRemainTime());
            // The boat is moved only after the shading transition, through its callback.
            _shading.ShowShading(MoveToIsland);
        }

        private int GetRemainTime()
        {
            return _gameTimer.GetRemainingTimeInInteger(_model.TimerId);
        }

        private void MoveToIsland()
        {
            _movement.StopMoving(true);
            _boat.gameObject.SetActive(true);
            // For an island at (300, 5, 200) the boat starts at (215, 0, 115) and swims to (253,
            // 0, 153), on the water plane.
            _boat.transform.position = _model.Position - new Vector3(85, 0, 85);
            _boat.transform.position = new Vector3(_boat.transform.position.x, 0, _boat.transform.position.z);
            _boat.transform.LookAt(_model.Position);
            // Turns the boat 90 degrees left of facing the island.
            _boat.transform.Rotate(new Vector3(0, -90f, 0));
            _movement.SetPosition(_boat.transform.position);
            _movement.LookAt(_model.Position);
            Vector3 pos = new Vector3(_model.Position.x, 0, _model.Position.z) - new Vector3(47f, 0, 47f);
            _boat.Swim(pos, GetRemainTime());
            // OnPause keeps re-pausing if anything unpauses during the trip, until EndMoveToIsland
            // unlistens.
            _pause.Fire(true);
            _pause.Listen(OnPause);
            _swimWindow.SetTimer(GetRemainTime());
            // The swim window calls EndMove when the trip ends.
            _swimWindow.Listen(EndMove);
            _screenState.Listen(OnScreenStateChange);
        }

        private void OnShowInterstial()
        {
            _analyticsRaft.OnTutorialEvent("ad.Interstitial.first");
        }

        private void EndMove()
        {
            Debug.Log("EndMove");
            // Unlistened first so that hiding the swim window below is not undone by a later Raft
            // screen state.
            _screenState.Unlisten(OnScreenStateChange);
            _boat.Stop();
            _swimWindow.gameObject.SetActive(false);
            _statisticsInc.Fire("island.arrived");
            _shading.ShowShading(EndMoveToIsland, false);
        }

        private void EndMoveToIsland()
        {
            Debug.Log("EndMove2");

            _journeyManager.VisitIsland(_model.Index);
            _boat.SetPlayer();
            // Must come before Fire(false); otherwise OnPause would pause the game again at once.
            _pause.Unlisten(OnPause);
            _pause.Fire(false);
            _movement.StopMoving(false);
            _boat.gameObject.SetActive(false);
            StartScene();
        }

        public void StartScene()
        {
            // StartScene is public and reads _islandGameObject, so it is fetched again from the
            // model's type when it is null.
            if (_islandGameObject == null)
            {
                _islandGameObject = _islandPrefabs.GetPrefab(_model.IslandType);
                Debug.LogError("[IslandManager] удали этот лог. Эти строки всё-таки нужны.");
            }

            DefaultNamespace.Survival.Islands.EnvironmentModel environmentModel =
                _island.GetComponentInChildren<DefaultNamespace.Survival.Islands.EnvironmentModel>()
                ;
            _spawing.Create(environmentModel, _model);
            // The prefab asset's PlayerPoint position is treated as an offset from the island root
            // and added to the instance position.
            Vector3 playerPoint = _islandGameObject.PlayerPoint.position + _island.transform.position;

            _movement.SetPosition(playerPoint);

            _swimWindow.gameObject.SetActive(false);
            // Assumes an ExitFromScene exists in the scene; with none, FindObjectOfType returns
            // null and the next line throws.
            ExitFromScene exit = GameObject.FindObjectOfType<ExitFromScene>();
            exit.enabled = true;
            _boatView.gameObject.SetActive(true);
            // From this path the boat marker is made only after the tutorial; CreateBoatMarker,
            // being public, keeps its own branch for the tutorial case.
            if (TutorDone())
            {
                CreateBoatMarker();
            }

            _spawing.CreateResources(_model, environmentModel);
            _model.InMoving = false;
            // Saves after InMoving is cleared, so the stored model shows the island as reached.
            _save.Invoke();
            _analyticsRaft.OnIslandStart();
        }

        private void OnScreenStateChange(ScreenState obj)
        {
            // Whether the swim window is active records whether the trip is running: Pause hides
            // it and suspends boat and timer, Raft shows it again and resumes both.
            if (_swimWindow.gameObject.activeSelf && obj == ScreenState.Pause)
            {
                _swimWindow.Pause();
                _boat.Pause();
                _swimWindow.gameObject.SetActive(false);
            }

            if (!_swimWindow.gameObject.activeSelf && obj == ScreenState.Raft)
            {
                _swimWindow.gameObject.SetActive(true);
                _boat.Resume();
                _swimWindow.Resume();
            }
        }

        private void OnPause(bool pauseState)
        {
            // Only an unpause reacts, by firing pause again.
            if (!pauseState)
                _pause.Fire(true);
        }

        public void ShowMarker(bool show)
        {
            if (_marker != null)
                _marker.Hide = !show;
        }

        public void CreateBoatMarker()
        {
            Debug.Log("create boat marker, tutor done= " + TutorDone());
            // After the tutorial the marker has no arrow; during it the marker gets an arrow and
            // the flag that lets ActionOnMarker open the popup.
            if (TutorDone())
                _boatMarker = new Marker("Boat" + _boatView.gameObject.GetInstanceID(),
                    "boat",
                    _boatView.gameObject.transform.position + Vector3.up,
                    7.5f,
                    true,
                    false,
                    false,
                    ActionOnMarker
                );
            else
            {
                _boatMarker = new Marker("Boat" + _boatView.gameObject.GetInstanceID(),
                    "boat",
                    _boatView.gameObject.transform.position + Vector3.up,
                    40,
                    true,
                    false,
                    false,
                    ActionOnMarker
                );
                _boatMarker.WithArrow = true;
                _boatMarker.ArrowSize = 2f;
                _questWithNameExitFromIsland = true;
            }

            _boatMarker.SupportUid = "ReturnRaft";
            _listenMarker.Fire(_boatMarker);
            // Cached here for ActionOnMarker, which only fires it.
            _openSignal = _windows.Window<BackToRaftPopupManager>();
        }

        public void DestroyMarkers()
        {
            // Markers are unlistened but not cleared, so a second call unlistens them again.
            if (_boatMarker != null)
                _unlistenMarker.Fire(_boatMarker);
            if (_marker != null)
                _unlistenMarker.Fire(_marker);
        }

        private OpenSignal<BackToRaftPopupManager> _openSignal;
        private Marker _boatMarker;

        private void ActionOnMarker()
        {
            Debug.Log("Click me " + TutorDone() + "," + _questWithNameExitFromIsland);
            if (TutorDone() || _questWithNameExitFromIsland)
            {
                _openSignal.Fire();
            }
        }

        private bool TutorDone()
        {
            // Equivalent to GetJson() == null || GetJson().IsTutorialDone: missing tutorial data
            // counts as done.
            return !(_tutorialManager.GetJson() != null && !_tutorialManager.GetJson().IsTutorialDone);
        }

        public IslandModel GetModel()
        {
            return _model;
        }
    }
}
