/*
 * Drives the scripted tutorial in the scene by reacting to quest signals. On Awake it subscribes
 * to quest start and done signals and the global-map swim signal, and destroys every object tagged
 * "Item" already in the scene. Quest starts are routed by id to handlers that fire Start/Finish
 * event messages, spawn tutorial props, or make the player look at a target while input is briefly
 * locked. The field _go is shared between the spawning handlers and ClearScene, so the prop
 * spawned for Tutorial01 or Tutorial08 is destroyed when that quest is done.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Collections;
using Acme.Analytics;
using Construct.Model;
using InteractableInterface.Signals;
using Stories.Signals;
using Things.Models;
using Markers;
using Quests.Signals;
using Statistics.Signals;
using Survival;
using Survival.Components;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Islands.Data;
using Acme.Helpers;
using Survival.Signals;
using Survival.UIController;
using Survival.Views.Panels;
using Survival.Windows;
using Zenject;

namespace DefaultNamespace.Tutorial
{
    public class TutorialScene : MonoBehaviour
    {
        /// <summary>
        /// OnTutorial01 reads a PickableComponent from the root of this prefab and injects it.
        /// </summary>
        [SerializeField]
        GameObject _tutorialBox;
        /// <summary>
        /// Prefab group spawned for Tutorial08; each PickableComponent anywhere under it is
        /// injected and gets a HUD marker.
        /// </summary>
        [SerializeField]
        GameObject _tutorialThachGroup;

        [Inject]
        private Acme.Analytics.AnalyticsManager _analyticsManager;

        [Inject]
        private LoadLevelManager.Signals.UnloadLevel _unloadLevel;

        [Inject]
        private QuestSignals _questSignals;

        [Inject]
        private global::Survival.Signals.PlayerLookAt _playerLookAt;

        [Inject]
        private global::Survival.Signals.LockInput _lockInput;

        [Inject]
        private global::Survival.Signals.EventMessage _eventMessage;

        [Inject]
        private DiContainer _di;

        [Inject]
        private Builder _builder;

        [Inject]
        private Items _items;

        [Inject]
        private UIHudMarkerView _markerView;

        [Inject]
        private UpdateInterfaceTree _updateTree;

        [Inject]
        private PickableSpawner _pickableSpawner;

        [Inject]
        private Stories.Signals.StoriesSignals.Story _storySignals;

        [Inject]
        private Statistics.Signals.StatisticsInc _statisticsInc;

        [Inject]
        private Adrvertise.AnalyticsRaft _analyticsRaft;

        [Inject]
        private global::Survival.GlobalMap.GlobalMapSignals _mapSignals;
        
        /// <summary>
        /// Last prop spawned by OnTutorial01 or OnTutorial08; a second spawn overwrites the
        /// reference, and ClearScene destroys only the one held here.
        /// </summary>
        private GameObject _go;

        private void Awake()
        {
            // Dispose runs on level unload and removes only this unload listener.
            _unloadLevel.Listen(Dispose);
            
            _questSignals.Awake.Listen(OnQuestStart);
            _questSignals.Done.Listen(OnQuestDone);

            _mapSignals.StartSwim.Listen(OnStartSwim);
            
            // Any Item-tagged object present at Awake is destroyed; the pickables the tutorial
            // uses are spawned later from the serialized prefabs.
            var items = GameObject.FindGameObjectsWithTag("Item");
            foreach (var item in items)
            {
                Destroy(item);
            }
        }

        private void OnStartSwim(int from, int to)
        {
            // Closes the swim hint for the destination index: swimming to island 2 fires
            // "Anchor.Swim.2" with Finish, matching the Start fired in OnTutorial45.
            _eventMessage.Fire($"Anchor.Swim.{to}", EventMessageType.Finish);
        }

        private void OnQuestStart(string quest)
        {
            // Quest ids without a case are ignored; Tutorial33 removes the boat instead of showing
            // a hint.
            switch (quest)
            {
                case "Tutorial01":
                    OnTutorial01();
                    break;
                case "Tutorial04":
                    OnTutorial04();
                    break;
                case "Tutorial05":
                    OnTutorial05();
                    break;
                case "Tutorial08":
                    OnTutorial08();
                    break;
                case "Tutorial07":
                    OnTutorial07();
                    break;
                case "Tutorial35_NewIsland":
                    OnTutorial35();
                    break;
                case "Tutorial33":
                    DestroyBoat();
                    break;
                case "Tutorial39":
                    OnTutorial39();
                    break;
                case "Tutorial40":
                    OnTutorial40();
                    break;
                case "Tutorial41":
                    // OnTutorial41() only creates the iterator here; its body runs only if
                    // OnStartStatusQuest starts it.
                    OnStartStatusQuest("FishNet", OnTutorial41());
                    break;
                case "Tutorial42":
                    OnStartStatusQuest("RainCatcher", OnTutorial42());
                    break;
                case "Tutorial45_Swim":
                    OnTutorial45();
                    break;
            }
        }

        /// <summary>
        /// If the station is not built yet, runs the coroutine that fires its statistics; otherwise
        /// makes the player look at the first built instance of that station.
        /// </summary>
        private void OnStartStatusQuest(string stationName, IEnumerator coroutine)
        {
            if (!_builder.IsItemAlreadyBuilded(stationName))
            {
                StartCoroutine(coroutine);
            }
            else
            {
                var station = _builder.GetFirst(stationName);
                if (station)
                {
                    // Aims 0.8 units above the station's pivot, e.g. a station at y = 2 gives a
                    // look target at y = 2.8, with 0.8 passed as the animation time.
                    var target = new Vector3(station.transform.position.x,
                                             station.transform.position.y + 0.8f,
                                             station.transform.position.z);
                    _playerLookAt.Fire(target, 0.8f);
                }
            }
        }

        private void OnQuestDone(string obj)
        {
            // Tutorial01 and Tutorial08 destroy the prop held in _go; Tutorial08 also starts
            // Storyline001 through OnEndTutorial42.
            switch (obj)
            {
                case "Tutorial01":
                    ClearScene();
                    break;
                case "Tutorial08":
                    ClearScene();
                    OnEndTutorial42();
                    break;
                case "Tutorial39":
                    OnEndTutorial39();
                    break;
                case "Tutorial40":
                    OnEndTutorial40();
                    break;
            }
        }

        private void OnEndTutorial39()
        {
            _eventMessage.Fire("CookFish", EventMessageType.Finish);
        }

        private void OnTutorial45()
        {
            _eventMessage.Fire("Anchor.Swim.2", EventMessageType.Start);
        }
        
        private void OnEndTutorial40()
        {
            _eventMessage.Fire("FillBottle", EventMessageType.Finish);
        }

        private void OnTutorial04()
        {
            _eventMessage.Fire("CraftFishingrod", EventMessageType.Start);
            // Only scrolls when a recipes panel exists and is active; the value passed is the
            // Fishingrod position in the recipe list.
            var panel = FindObjectOfType<UIRecipesPanel>();
            if (panel && panel.gameObject.activeInHierarchy)
            {
                var r = panel.GetComponent<ScrollToObject>();
                r.MoveToObject(_items.Recipes.FindIndex(s => s.Uid == "Fishingrod"));
            }
        }

        private void OnEndTutorial42()
        {
           ShowStory();
        }

        private void ShowStory()
        {
            _storySignals.Start.Fire("Storyline001");
        }

        private void OnTutorial01()
        {
            // Stored in _go so ClearScene can destroy the box when Tutorial01 completes.
            _go = Instantiate(_tutorialBox);
            
            var component = _go.GetComponent<PickableComponent>();
            // Unity's Instantiate does not run Zenject injection, so the pickable is injected
            // explicitly through the container.
            _di.Inject(component);
            
            const float animationTime = 0.8f;

            // Input stays locked for the same 0.8 used as the look-at animation time.
            _lockInput.Fire(animationTime);
            _playerLookAt.Fire(_go.transform.position, animationTime);
            
            _analyticsRaft.OnTutorialEvent("box.arrow");
        }

        private void OnTutorial07()
        {
            // If the rain catcher already exists the hint skips to filling a bottle, otherwise it
            // asks to craft the catcher first; Tutorial40 reuses this branch.
            if (_builder.IsItemAlreadyBuilded("RainCatcher"))
            {
                _eventMessage.Fire("FillBottle",EventMessageType.Start);
            }
            else
            {
                _eventMessage.Fire("CraftRainCatcher", EventMessageType.Start);
            }
            
        }

        private void OnTutorial39()
        {
            // Same pattern for the fish net: cooking hint if it is built, crafting hint otherwise.
            if (_builder.IsItemAlreadyBuilded("FishNet"))
            {
                _eventMessage.Fire("CookFish", EventMessageType.Start);
            }
            else
            {
                _eventMessage.Fire("CraftFishNet", EventMessageType.Start);
            }
        }

        private void OnTutorial40()
        {
            OnTutorial07();
        }

        private IEnumerator OnTutorial41()
        {
            // Each statistic fires one frame after the previous, starting one frame after
            // StartCoroutine, so the two increments land on separate frames.
            yield return null;
            _statisticsInc.Fire("FishNet.Take.Fish1");
            yield return null;
            _statisticsInc.Fire("interface.craftupgradable.exit");
        }

        private IEnumerator OnTutorial42()
        {
            yield return null;
            _statisticsInc.Fire("RainCatcher.Take.Bottle1");
            yield return null;
            _statisticsInc.Fire("interface.craftupgradable.exit");
        }

        private void OnTutorial05()
        {
            _eventMessage.Fire("CraftBonfire", EventMessageType.Start);
        }

        private void OnTutorial08()
        {
            _go = Instantiate(_tutorialThachGroup);
            // Aligns the spawned group with this object's facing.
            _go.transform.forward = transform.forward;
            
            var components = _go.GetComponentsInChildren<PickableComponent>();
            foreach (var component in components)
            {
                _di.Inject(component);
                // Each pickable gets its HUD marker only after injection.
                _pickableSpawner.CreateMarker(component);
            }

            // Picks the first pickable, in GetComponentsInChildren order, whose ray from this
            // object crosses no Build-tagged collider, and turns the player to it; if every ray
            // hits a Build collider, no look-at happens.
            foreach (var component in components)
            {
                var dir = component.transform.position - transform.position;
                var ray = new Ray(transform.position, dir);

                // RaycastAll returns hits in no guaranteed order, so the whole array is scanned
                // for a Build tag rather than just the first entry.
                var hits = Physics.RaycastAll(ray);
                bool markerVisible = true;
                foreach (var hit in hits)
                {
                    if (hit.transform.CompareTag("Build"))
                    {
                        markerVisible = false;
                        break;
                    }
                }

                if (markerVisible)
                {
                    const float animationTime = 0.5f;
                    
                    _lockInput.Fire(animationTime);
                    _playerLookAt.Fire(component.transform.position, animationTime);

                    break;
                }
            }
        }

        private void OnTutorial35()
        {
            _eventMessage.Fire("Tutorial35_NewIsland", EventMessageType.Start);

            // The island lookup is delayed 0.5 seconds through DOTween; if no IslandGameObject
            // exists by then, nothing else happens.
            DOVirtual.DelayedCall(0.5f, () =>
            {
                var island3 = FindObjectOfType<IslandGameObject>();
                if (island3 == null)
                {
                    return;
                }
            
                const float animationTime = 0.8f;
            
                _lockInput.Fire(animationTime);
                _playerLookAt.Fire(island3.transform.position, animationTime);

                // Interface tree is refreshed after the focus starts, before the analytics event.
                _updateTree.Fire();
                
                _analyticsRaft.OnTutorialEvent("island.focus");
            });         
        }

        private void ClearScene()
        {
            Destroy(_go);
            // Reference is reset after destruction; _go is non-null again only after the next
            // spawn.
            _go = null;
        }

        private void DestroyBoat()
        {
            // The boat is removed through the builder by its construction uid rather than
            // destroyed directly, and nothing happens when no BoatView exists.
            var boat = FindObjectOfType<BoatView>();
            if (boat == null)
            {
                return;
            }
            
            var uid = boat.GetComponent<ConstructionInstance>().Uid;
            _builder.RemoveObject(uid);
        }

        private void Dispose()
        {
            _unloadLevel.Unlisten(Dispose);
        }
    }
}
