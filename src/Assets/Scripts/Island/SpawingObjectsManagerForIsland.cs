/*
 * Spawns and tears down what appears on an island: drop containers, enemies, ground litter with
 * grass, crabs and pickable resources. Create is the entry point for containers and enemies: it
 * takes the island model plus the environment holding the spawn points, spawns from the model and
 * then subscribes to pickup, removal, enemy-death and resource signals. Those handlers edit the
 * model's container and enemy lists so the model tracks what remains. Litter and resources are
 * kept per island id, and CreateTrash and CreateResources do nothing for an id they already hold.
 * The constructor's subscriptions to quest start and level unload stay for the object's whole
 * lifetime.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using DefaultNamespace.Survival.Islands;
using Markers;
using Markers.Models;
using Markers.Signals;
using ModestTree;
using Survival.Ai;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Models;
using Survival.Signals;
using Installers;
using LoadLevelManager.Signals;
using Quests;
using Statistics.Signals;
using Survival.Islands.Data;
using Survival.Islands.Data.Drop;
using Survival.Islands.Data.Enemies;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Zenject;

namespace Survival.Islands
{
    public class SpawingObjectsManagerForIsland
    {
        private readonly IslandsFabric _fabric;
        private readonly ItemGenerator _itemGenerator;
        private readonly IDataService _dataService;
        private readonly MarkerInstaller _markerInstaller;
        private readonly EnemySpawingManagerForIsland _enemySpawing;
        private readonly DropContainerManager _dropContainerManager;
        private readonly OnPickupDropContainer _onPickupDropContainer;
        private readonly RemoveDropContainer _removeDropContainer;
        private readonly EnemyDestroy _enemyDestroy;
        private readonly AnalyticsManager _analytics;
        private readonly TutorialQuestStart _tutorialQuestStart;
        private readonly StatisticsInc _statisticsInc;
        private readonly TrashPrefabs _trashPrefabs;
        private readonly UnloadLevel _unloadLevel;
        private readonly GetPickable _getPickable;
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly DoPickup _doPickup;
        private readonly TutorialManager _tutorialManager;
        private readonly Drops _drops;
        private readonly DropPrefabs _dropPrefabs;
        private readonly EnemiesOnIslands _enemiesOnIslands;
        private readonly IslandRequired _islandRequired;

        /// <summary>
        /// Index of the container picked up by OnRemoveContainer, held until RemoveMarkedContainer
        /// deletes it from the model; -1 means nothing is pending.
        /// </summary>
        private int _forRemove = -1;
        private IslandModel _model;
        private EnvironmentModel _places;
        /// <summary>
        /// Place indices already given out by GetRandomPlace; it is cleared before containers are
        /// placed and again before enemies, so each group gets distinct places among its own.
        /// </summary>
        private List<int> _usedPlaces = new List<int>();
        private bool _isListen;
        /// <summary>
        /// Spawned litter and grass objects keyed by island id, so DestroyTrash can remove exactly
        /// what CreateTrash made.
        /// </summary>
        private Dictionary<string, List<GameObject>> _trashes = new Dictionary<string, List<GameObject>>();
        private int _seeObjects;
        private List<DropContainerComponent> _objects;
        /// <summary>
        /// Created on the first CreateResources call; null until then, which the destroy and pickup
        /// handlers check for.
        /// </summary>
        private Dictionary<string, List<PickableComponent>> _resources;
        /// <summary>
        /// Resource map markers keyed by the resource's GameObject instance id, so they can be
        /// unregistered when the resource is picked up or destroyed.
        /// </summary>
        private Dictionary<int, Marker> _markerForResources = new Dictionary<int, Marker>();
        /// <summary>
        /// Remembered so CreateDropContainers can tell whether the box-finding tutorial quest has
        /// already started when containers spawn after it.
        /// </summary>
        private string _lastStartQuest;

        public SpawingObjectsManagerForIsland(
            IDataService dataService,
            MarkerInstaller markerInstaller,
            EnemySpawingManagerForIsland enemySpawing,
            DropContainerManager dropContainerManager,
            OnPickupDropContainer onPickupDropContainer,
            RemoveDropContainer removeDropContainer,
            EnemyDestroy enemyDestroy,
            AnalyticsManager analytics,
            TutorialQuestStart tutorialQuestStart,
            StatisticsInc statisticsInc,
            TutorialManager tutorialManager,
            TrashPrefabs trashPrefabs,
            UnloadLevel unloadLevel,
            GetPickable getPickable,
            ListenMarker listenMarker,
            UnlistenMarker unlistenMarker,
            DoPickup doPickup,
            IslandsFabric fabric,
            ItemGenerator itemGenerator,
            Drops drops,
            DropPrefabs dropPrefabs,
            EnemiesOnIslands enemiesOnIslands,
            IslandRequired islandRequired)
        {
            _dataService = dataService;
            _markerInstaller = markerInstaller;
            _enemySpawing = enemySpawing;
            _dropContainerManager = dropContainerManager;
            _onPickupDropContainer = onPickupDropContainer;
            _removeDropContainer = removeDropContainer;
            _enemyDestroy = enemyDestroy;
            _analytics = analytics;
            _tutorialQuestStart = tutorialQuestStart;
            _statisticsInc = statisticsInc;
            _trashPrefabs = trashPrefabs;
            _unloadLevel = unloadLevel;
            _getPickable = getPickable;
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _doPickup = doPickup;
            _tutorialManager = tutorialManager;
            _fabric = fabric;
            _itemGenerator = itemGenerator;
            _drops = drops;
            _dropPrefabs = dropPrefabs;
            _enemiesOnIslands = enemiesOnIslands;
            _islandRequired = islandRequired;
            // The quest-start and unload subscriptions are made once here; the gameplay signals
            // are only subscribed later, by Listen from Create.
            _tutorialQuestStart.Listen(OnQuestStart);
            _unloadLevel.Listen(Unlisten);
        }

        /// <summary>
        /// Containers must be created before enemies and before Listen, because the handlers index
        /// into _model.Containers and _model.Enemies. A null model only logs an error and spawns
        /// nothing.
        /// </summary>
        public void Create(EnvironmentModel places, IslandModel model)
        {
            _model = model;
            if (_model != null)
            {
                _places = places;

                // CreateDropContainers throws InvalidCastException when no container could be
                // spawned. In that case the model's container list is replaced with a freshly
                // generated random one and spawning is retried once; a second failure is not
                // caught here.
                try
                {
                    CreateDropContainers();
                }
                catch (System.InvalidCastException)
                {
                    _model.Containers = _fabric.CreateRandomContainers(_model);
                    CreateDropContainers();
                }
                
                CreateEnemies();
                Listen();
            }
            else
            {
                Debug.LogError("Что-то пошло не так при создании объектов на острове!");
            }
        }

        /// <summary>
        /// The _isListen flag makes repeated Create calls subscribe only once, and Unlisten a no-op
        /// when nothing is subscribed.
        /// </summary>
        private void Listen()
        {
            if (_isListen)
            {
                return;
            }

            _onPickupDropContainer.Listen(OnRemoveContainer);
            _removeDropContainer.Listen(RemoveMarkedContainer);
            _enemyDestroy.Listen(OnEnemyDestroy);
            _getPickable.Listen(GetResource);

            _isListen = true;
        }
        private void Unlisten()
        {
            if (!_isListen)
            {
                return;
            }

            _onPickupDropContainer.Unlisten(OnRemoveContainer);
            _removeDropContainer.Unlisten(RemoveMarkedContainer);
            _enemyDestroy.Unlisten(OnEnemyDestroy);
            _getPickable.Unlisten(GetResource);

            _isListen = false;
        }

        /// <summary>
        /// Unsubscribes first so no handler edits the model while objects are being torn down. It
        /// returns before removing enemies when no containers were spawned.
        /// </summary>
        public void Destroy()
        {
            Unlisten();
            if (_objects == null || _objects.IsEmpty())
            {
                return;
            }
            foreach (var o in _objects)
            {
                _dropContainerManager.FullDestroy(o);
            }
            _enemySpawing.RemoveAllEnemies();

        }

        /// <summary>
        /// If any enemy entry has an empty Uid, the whole list is replaced with a new one from the
        /// enemies-on-islands table instead of repairing single entries. After the tutorial, each
        /// enemy gets a distinct random enemy place. During the tutorial only the first enemy
        /// spawns, at place 0. The spawned manager's uid is stored in UniqueUid so OnEnemyDestroy
        /// can find the entry later.
        /// </summary>
        private void CreateEnemies()
        {
            bool regenerate = false;
            foreach (EnemyIndex enemyIndex in _model.Enemies)
            {
                if (enemyIndex.Uid.IsEmpty())
                {
                    Debug.LogError($"[CreateEnemies] enemies is corrupt in Model {_model.Index.GetUid()}. Regenerate enemies");
                    regenerate = true;
                    break;
                }
            }
            string message = string.Empty;
            if (regenerate)
            {
                _model.Enemies.Clear();
                _model.Enemies = _enemiesOnIslands.GetEnemies(_model.Index);
                message += $"Regenerate enemies for island {_model.Index.GetUid()}" + '\n';
            }
            message += $"Create {_model.Enemies.Count} enemies" + '\n';
            foreach (EnemyIndex index in _model.Enemies)
            {
                message += index.ToString() + " and ";
            }

            Debug.Log(message);
            _usedPlaces.Clear();
            if (TutorDone())
            {
                foreach (var enemy in _model.Enemies)
                {
                    int p = GetRandomPlace(_places.GetMaxEnemyPlaces());
                    Transform place = _places.GetPlaceForEnemy(p);
                    IEnemyManager spawn = _enemySpawing.Spawn(enemy, place);
                    if (spawn != null)
                    {
                        enemy.UniqueUid = spawn.GetUid;
                    }
                }
            }
            else
            {
                if (_model.Enemies.Count == 0)
                {
                    return;
                }
                Transform place = _places.GetPlaceForEnemy(0);
                _model.Enemies[0].UniqueUid = _enemySpawing.Spawn(_model.Enemies[0], place).GetUid;
            }
        }

        /// <summary>
        /// A missing tutorial save counts as not done, which puts the island in its tutorial
        /// layout.
        /// </summary>
        private bool TutorDone()
        {
            return _tutorialManager.GetJson() != null && _tutorialManager.GetJson().IsTutorialDone;
        }

        /// <summary>
        /// Tries up to 100 random indices in [0, max) and then falls back to the lowest unused
        /// index. For example, with max 3 and places 0 and 2 taken, the scan returns 1. When every
        /// index is taken it logs an error and returns 0, which reuses a place.
        /// </summary>
        private int GetRandomPlace(int max)
        {
            for (int i = 0; i < 100; i++)
            {
                int rand = Random.Range(0, max);
                if (!_usedPlaces.Contains(rand))
                {
                    _usedPlaces.Add(rand);
                    return rand;
                }
            }

            for (int i = 0; i < max; i++)
            {
                if (!_usedPlaces.Contains(i))
                {
                    _usedPlaces.Add(i);
                    return i;
                }
            }
            
            Debug.LogError("Не найдено свободное место!");
            return 0;
        }

        /// <summary>
        /// Runs once per island id. Each non-null litter entry is placed at its stored place and
        /// dropped onto the Island layer by a 50-unit downward raycast, sunk 0.1 units and given a
        /// random yaw. Then 25 grass tufts are offset by -20..19 on x and z from place 0, raised to
        /// height 25 and raycast down 25 units. A tuft that misses the island is destroyed, so
        /// fewer than 25 may be kept.
        /// </summary>
        public void CreateTrash(IslandModel model, EnvironmentModel places)
        {
            if (_trashes.TryGetValue(model.id, out var item))
            {
                return;
            }

            item = new List<GameObject>();

            foreach (var trash in model.Trash)
            {
                if (trash == null)
                {
                    continue;
                }
                var place = places.GetPlaceForTrash(trash.Place);
                var trashObject = Object.Instantiate(_trashPrefabs.Get(trash.Uid), place, false);
                if (Physics.Raycast(trashObject.transform.position, Vector3.down * 50, out var hit, 50,
                        LayerMask.GetMask("Island")))
                {
                    trashObject.transform.position = hit.point + Vector3.down * 0.1f;
                    trashObject.transform.eulerAngles = new Vector3(trashObject.transform.eulerAngles.x,
                        Random.RandomRange(0, 359), trashObject.transform.eulerAngles.z);
                }

                item.Add(trashObject);
            }

            for (int i = 0; i < 25; i++)
            {
                int r1 = Random.Range(-20, 20);
                int r2 = Random.Range(-20, 20);
                Transform place = places.GetPlaceForTrash(0);
                GameObject grassObject = Object.Instantiate(_trashPrefabs.GetRandomGrass(), place, false);
                var transform = grassObject.transform;
                var position = transform.position;
                
                position = new Vector3(position.x + r1, 25, position.z + r2);
                transform.position = position;
                
                if (Physics.Raycast(transform.position, Vector3.down * 25, out var hitGrass, 25,
                        LayerMask.GetMask("Island")))
                {
                    transform.position = hitGrass.point + Vector3.down * 0.005f;
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.RandomRange(0, 359),
                        transform.eulerAngles.z);
                    item.Add(grassObject);
                }
                else
                {
                    Object.Destroy(grassObject);
                }
            }

            _trashes.Add(model.id, item);
        }

        /// <summary>
        /// Destroys every object recorded for the island and forgets the id, so a later CreateTrash
        /// for it spawns afresh.
        /// </summary>
        public void DestroyTrash(string id)
        {
            if (!_trashes.TryGetValue(id, out var item))
            {
                return;
            }

            foreach (var t in item)
            {
                Object.Destroy(t);
            }

            _trashes.Remove(id);
        }

        /// <summary>
        /// Reseeds Unity's global random state from the current time, which also affects later
        /// Random calls elsewhere. The integer Range(1, 3) excludes 3, so one or two crabs spawn at
        /// points on the Island layer around spawnCentr.
        /// </summary>
        public void CreateAnimals(Vector3 spawnCentr)
        {
            Random.InitState(System.DateTime.Now.GetHashCode()); 
            int count = Random.Range(1, 3);
            for (int i = 0; i < count; i++)
            {
                _enemySpawing.CreateCrab(PointOnLayer.RandomInCircle("Island", spawnCentr, 20, 0, 10, 100));
            }
        }

        /// <summary>
        /// The count comes from the archipelago's drop table and is clamped to the number of
        /// resource places. For example, a roll of 6 on an island with 4 places logs an error and
        /// spawns 4. When the count equals the place count, places are filled in order 0..max-1.
        /// Otherwise random places are redrawn until an unused one is found. Each resource is
        /// snapped to the ground by a raycast, tagged with an "OnIsland" name suffix and given a
        /// map marker.
        /// </summary>
        public void CreateResources(IslandModel island, EnvironmentModel places)
        {
            if (_resources == null)
            {
                _resources = new Dictionary<string, List<PickableComponent>>();
            }
            
            if (_resources.TryGetValue(island.id, out var item))
            {
                return;
            }

            item = new List<PickableComponent>();
            var items = _dropPrefabs.GetResources();
            int count = _drops.Get(island.Index.Archipelago).Drop.Random();
            int max = places.GetMaxResourcesPlaces();
            if(max < count)
            {
                Debug.LogErrorFormat("[SpawingObjectsManagerForIsland] Max resource places = {3} in island = {0}, but in archipelago {1} max drops count = {2}", island.IslandType.ToString(), island.Index.Archipelago, _drops.Get(island.Index.Archipelago).Drop.Max, max);
                count = max;
            }
            Debug.LogFormat("[SpawingObjectsManagerForIsland] dropped {0} resources in island {1}",count, island.Index.GetUid());

            List<Transform> usedPlaces = new List<Transform>();
            for (int i = 0; i < count; i++)
            {
                Transform place;
                if(count == max)
                {
                    place = places.GetPlaceForResources(i);
                }
                else
                {
                    do
                    {
                        int rand = Random.Range(0, max);
                        place = places.GetPlaceForResources(rand);
                    }
                    while (usedPlaces.Find(p => p == place) != null);
                    usedPlaces.Add(place);
                }
                var resource = GetRandomResourceByWeight(items);
                var trashObject = Object.Instantiate(resource, place, false);
                trashObject.name += "OnIsland";
                if (Physics.Raycast(trashObject.transform.position, Vector3.down * 50, out var hit, 50,
                        LayerMask.GetMask("Island")))
                {
                    trashObject.transform.position = hit.point;
                }

                item.Add(trashObject);
                CreateResourceMarker(trashObject);
            }

            _resources.Add(island.id, item);
        }

        /// <summary>
        /// Weighted pick over each resource's ChanceToSpawn: the roll falls into consecutive
        /// intervals [w, w + chance). For example, with chances 1 and 3 the total is 4, and a roll
        /// of 2.5 skips [0,1) and lands in [1,4), giving the second item. A roll equal to the
        /// total, which the float Range can return, or all-zero chances, fall through to the first
        /// item.
        /// </summary>
        private PickableComponent GetRandomResourceByWeight(PickableComponent[] items)
        {
            float fullWeight = 0f;
            foreach (var resource in items)
            {
                fullWeight += _itemGenerator.GetPickableRandom(resource.Uid).ChanceToSpawn;
            }

            float r = Random.Range(0f, fullWeight);
            float w = 0f;
            
            foreach (var resource in items)
            {
                if (r >= w && r < w + _itemGenerator.GetPickableRandom(resource.Uid).ChanceToSpawn)
                {
                    return resource;
                }

                w += _itemGenerator.GetPickableRandom(resource.Uid).ChanceToSpawn;
            }

            return items[0];
        }

        /// <summary>
        /// The marker's action fires DoPickup for this resource. It is registered through
        /// ListenMarker and stored under the GameObject instance id, the same id that GetResource
        /// receives.
        /// </summary>
        private void CreateResourceMarker(PickableComponent obj)
        {
            Marker newMarker = new Marker(obj.GetInstanceID().ToString(), "icon_loot_01",
                obj.transform.position + Vector3.up * 0.5f, 7,
                new Color(39.0f / 255.0f, 167.0f / 255.0f, 5.0f / 255.0f, 1.0f),
                new Color(39.0f / 255.0f, 167.0f / 255.0f, 5.0f / 255.0f, 1.0f), false, true, false,
                () => _doPickup.Fire(obj));
            _listenMarker.Fire(newMarker);
            _markerForResources.Add(obj.gameObject.GetInstanceID(), newMarker);
        }

        /// <summary>
        /// Unregisters the marker of each still-existing resource before destroying it. Entries
        /// already destroyed by Unity compare equal to null and are skipped.
        /// </summary>
        public void DestroyResourcesOnIsland(string islandId)
        {
            if (_resources == null)
            {
                return;
            }

            if (!_resources.TryGetValue(islandId, out var item))
            {
                return;
            }

            foreach (var t in item)
            {
                if (t != null)
                {
                    if (_markerForResources.ContainsKey(t.gameObject.GetInstanceID()))
                    {
                        _unlistenMarker.Fire(_markerForResources[(t.gameObject.GetInstanceID())]);
                    }
                    Object.Destroy(t.gameObject);
                }
            }

            _resources.Remove(islandId);
        }

        /// <summary>
        /// Handler for GetPickable; uid is a GameObject instance id. It searches every island's
        /// list, removes the first match's marker and object, drops it from its list and stops.
        /// </summary>
        private void GetResource(int uid)
        {
            if (_resources == null)
            {
                return;
            }

            var resources = _resources.Values;
            foreach (var items in resources)
            {
                var resource = items.Find(x => x.gameObject != null && x.gameObject.GetInstanceID() == uid);
                if (resource != null)
                {
                    if (_markerForResources.ContainsKey(resource.gameObject.GetInstanceID()))
                    {
                        _unlistenMarker.Fire(_markerForResources[(resource.gameObject.GetInstanceID())]);
                    }
                    Object.Destroy(resource.gameObject);
                    items.Remove(resource);
                    return;
                }
            }
        }

        /// <summary>
        /// Spawns one instance per model container and snaps it onto the Island layer, falling back
        /// to the raw place position if no point is found. A container whose Place is -1 gets a
        /// random free drop place, written back into the model so later spawns reuse it. Every
        /// container gets the island's prize. Spawning nothing throws InvalidCastException, which
        /// Create uses to regenerate the containers.
        /// </summary>
        private void CreateDropContainers()
        {
            _seeObjects = 0;
            LogsLoad();
            _usedPlaces.Clear();
            _objects = new List<DropContainerComponent>();
            // Create never passes a null model, but this path also deletes the saved islands data
            // under the islands save key.
            if (_model == null)
            {
                Debug.LogError("[SpawingObjectsManagerForIsland] Null model");
                _dataService.Delete(IslandsGenerator.ISLANDS_SAVE_KEY);
                return;
            }

            if (_model.Containers == null)
            {
                Debug.LogError("[SpawingObjectsManagerForIsland] Null containers! Create new.");
                _model.Containers = _fabric.CreateRandomContainers(_model);
            }

            foreach (var o in _model.Containers)
            {
                if (o.Container == null)
                {
                    Debug.LogError("[SpawingObjectsManagerForIsland] One of containers is null! ");
                    continue;
                }
                
                try
                {
                    if (o.Container != null)
                    {
                        var destroyObject = Object.Instantiate(o.Container, _places.transform, false);
                        int rand;
                        if (o.Place == -1)
                        {
                            rand = GetRandomPlace(_places.GetMaxDropPlaces());
                            o.Place = rand;
                        }
                        else
                        {
                            rand = o.Place;
                        }
                        Transform place = _places.GetPlaceForDropContainer(rand);
                        destroyObject.transform.position = PointOnLayer.Get(place.position.x, place.position.z, 100, "Island") ?? place.position;
                        destroyObject.transform.eulerAngles = place.eulerAngles;
                        string prize = _islandRequired.GetRequirements(_model.Index).Prize;
                        _dropContainerManager.CreateContainer(destroyObject, prize); 
                        _objects.Add(destroyObject);
                    }
                }
                catch (System.InvalidCastException e)
                {
                    Debug.LogError("Ошибка при создании контейнеров! " + e.Message );
                }
            }

            Debug.Log("Init " + TutorDone());

            // During the tutorial, fires the collected-container statistic once for each container
            // missing from three. For example, 1 container left fires it twice; 3 or more fire
            // nothing.
            if (!TutorDone())
            {
                Debug.Log("Containers="+_model.Containers.Count);
                for (int i = 0; i < 3 - _model.Containers.Count; i++)
                {
                    _statisticsInc.Fire("island.dropcontainers.get");
                }
            }
            Debug.Log("drops objects = "+_objects.Count);
            if (!_objects.IsEmpty())
            {
                // Markers appear right away after the tutorial. During it they appear only if the
                // box-finding quest has already started; otherwise OnQuestStart adds them when
                // that quest starts.
                if (TutorDone())
                {
                    _markerInstaller.CreateMarkers(_objects, false);
                }
                else if (_lastStartQuest == "Tutorial37_FindBoxes")
                {
                    _markerInstaller.CreateMarkers(_objects, true);
                }
                Save();
            }
            else
            {
                throw new System.InvalidCastException();
            }
        }

        /// <summary>
        /// Records every quest id, so CreateDropContainers can later tell whether the box-finding
        /// quest had already begun.
        /// </summary>
        private void OnQuestStart(string quest)
        {
            _lastStartQuest = quest;
            if (quest == "Tutorial37_FindBoxes")
            {
                _markerInstaller.CreateMarkers(_objects, true);
            }
        }

        public int GetGeneratedCountContainers()
        {
            return _objects?.Count ?? 0;
        }

        /// <summary>
        /// Containers still in the model subtracted from those spawned. For example, 3 spawned with
        /// 1 left in the model gives 2 collected.
        /// </summary>
        public int GetSeeObjects()
        {
            return _objects != null ? _objects.Count - _model.Containers.Count : 0;
        }

        /// <summary>
        /// Only records the container's index, taken from the marker installer's order. The model
        /// changes later, when the RemoveDropContainer signal calls RemoveMarkedContainer. Indices
        /// outside the container list are ignored.
        /// </summary>
        private void OnRemoveContainer(DropContainerComponent drop)
        {
            if (!drop)
            {
                Debug.LogError("[SpawingObjectsManagerForIsland] can't remove containet couse drop == null");
                return;
            }
            int index = _markerInstaller.GetMarkerIndex(drop);
            if (index < 0 || index >= _model.Containers.Count)
            {
                return;
            }

            _forRemove = index;
        }

        /// <summary>
        /// Sends a travel.collect analytics event with the island description and the container
        /// uid, removes that entry from the model and clears the pending index. Out-of-range or
        /// unset indices are ignored.
        /// </summary>
        private void RemoveMarkedContainer()
        {
            if (_model == null || _model.Containers == null || _forRemove >= _model.Containers.Count || _forRemove == -1)
            {
                return;
            }

            _analytics.Event("travel.collect", new Dictionary<string, object>()
                        {
                            { "location", _model.GetDescription() },
                            { "item", _model.Containers[_forRemove].Container.Uid }
                        });
            
            _model.Containers.RemoveAt(_forRemove);
            Save();
            _forRemove = -1;
        }

        /// <summary>
        /// Finds the model entry by the UniqueUid assigned at spawn and removes it, so later Create
        /// calls on this model no longer spawn it. Enemies with no matching entry are ignored.
        /// </summary>
        private void OnEnemyDestroy(IEnemyManager enemyManager)
        {
            if (_model.Enemies == null ||_model.Enemies.IsEmpty())
            {
                return;
            }

            int i = _model.Enemies.FindIndex(x => x.UniqueUid == enemyManager.GetUid);
            if (i == -1)
            {
                return;
            }
            _model.Enemies.RemoveAt(i);

            Save();
        }

        private void Save()
        {
        }

        public IslandModel GetModel()
        {
            return _model;
        }

        void LogsLoad()
        {
        }
    }
}
