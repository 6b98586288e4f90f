/*
 * Keeps the live set of placed construction pieces, keyed by instance Uid, in step with the grid
 * occupancy held by Building and with the saved data. Placement runs Create, then Create(section),
 * then Instantiate, which spawns the prefab under a shared parent, wires station components,
 * registers the instance and refreshes the cached raft extents. Load and LoadTutorial replay saved
 * sections through the same path. RemoveObject cascades: once a section leaves Building, each
 * neighbour that no longer has support is removed in turn. Save writes nothing until a load has
 * set _loaded.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Helpers;
using Quests;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Construct.Model
{
    public class Builder
    {
        private const string _builTag = "Build";
        /// <summary>
        /// Layer indices for station pieces and high structures; Instantiate sets the station layer
        /// after the high-structure one, so a high-structure station ends up on the station layer.
        /// </summary>
        private const int _layerStation = 19;
        private const int _layerHighStructure = 25;

        /// <summary>
        /// Live pieces keyed by ConstructionInstance.Uid. Create regenerates the section Guid while
        /// it collides with a key here, and Instantiate adds the entry; Dictionary.Add throws on a
        /// duplicate key.
        /// </summary>
        private readonly Dictionary<string, ConstructionInstance> _instances = new Dictionary<string, ConstructionInstance>();

        private readonly Building _building;
        private readonly Constructions _constructions;
        private readonly DiContainer _diContainer;
        private readonly StationManager _stationManager;
        private readonly Coordinates _coordinates;
        private readonly WoodChop _woodChop;
        private readonly EventMessage _eventMessage;
        private readonly QuestManager _questManager;
        private readonly IDataService _dataService;
        private readonly TutorialManager _tutorialManager;
        /// <summary>
        /// Parent of every spawned piece; CreateParent replaces it on each Load.
        /// </summary>
        private Transform _container;
        /// <summary>
        /// Gates Save and SaveTutorial. Load and LoadTutorial set it even when no saved data
        /// exists.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Cached extents, recomputed after every Instantiate; the getters below read them.
        /// </summary>
        private float _recommendedRadiusForShark;
        private float _raftSizeByCoordX;
        private float _raftSizeByCoordZ;

        public Builder(Building building, IDataService dataService, Constructions constructions, DiContainer diContainer, StationManager stationManager, Coordinates coordinates, QuestManager questManager, EventMessage eventMessage, WoodChop woodChop, TutorialManager tutorialManager)
        {
            _building = building;
            _dataService = dataService;
            _constructions = constructions;
            _diContainer = diContainer;
            _stationManager = stationManager;
            _coordinates = coordinates;
            _woodChop = woodChop;
            _questManager = questManager;
            _eventMessage = eventMessage;
            _tutorialManager = tutorialManager;
        }

        /// <summary>
        /// Places a new piece from a world position. Returns null with no side effects when
        /// Building already has a section at that grid cell with the same placement. Otherwise it
        /// builds a Section from the grid location, stores it and saves all pieces.
        /// </summary>
        public ConstructionInstance Create(Construction construction, Air placement, Vector3 position, Quaternion rotation)
        {
            if (!_building.IsEmpty(position, placement))
                return null;

            var gridPosition = _coordinates.ToGrid(position);

            // Instantiate takes the yaw from section.Angle, so the rotation reaches the spawned
            // object only through the Section.
            var section = new Section(gridPosition, placement, construction.Uid, position, rotation);
            var instance = Create(section, construction);
            // Only this overload saves. Loading goes through the Section overload, which does not
            // write.
            Save();

            return instance;
        }

        /// <summary>
        /// Registers a new or loaded section with Building and spawns it. A null section throws,
        /// with the construction Uid in the message.
        /// </summary>
        public ConstructionInstance Create(Section section, Construction construction)
        {
            if (section == null)
                throw new System.NullReferenceException("Can't add null section construction: " + construction.Uid);

            // Guarantees a key that is free in _instances before the section is stored; a loaded
            // section whose Uid collides gets a new Guid here.
            while (_instances.ContainsKey(section.Uid))
                section.GenerateGuid();

            _building.Add(section);
            return Instantiate(section, construction);
        }

        private ConstructionInstance Instantiate(Section section, Construction construction)
        {
            // Only the section's yaw is applied, and the parent is the container made by
            // CreateParent.
            var item = Object.Instantiate(construction.Prefab, section.Position, Quaternion.Euler(0.0f, section.Angle, 0.0f), _container);
            // Multiplies the prefab's own scale; e.g. a Scale of 2 on a prefab scaled 0.5 gives 1.
            item.transform.localScale *= construction.Scale;

            if (construction.Kind == Construction.ConstructionKind.HighStructure)
                item.layer = _layerHighStructure;

            // The ConstructionInstance is added before InjectGameObject runs, so it is injected
            // together with the prefab's own components.
            var instance = item.AddComponent<ConstructionInstance>().Set(section);
            _diContainer.InjectGameObject(item);
            instance.tag = _builTag;

            var station = instance.GetComponent<UIStationComponent>();
            if (station != null)
            {
                // Station pieces take the station layer even when the high-structure layer was set
                // above.
                instance.gameObject.layer = _layerStation;
                // Suffixes the prefab's station Uid with the section Uid, so each placed copy gets
                // its own station entry; e.g. Chest and section abc give Chest.abc. The collector
                // below shares this id.
                var index = station.Uid + "." + section.Uid;
                station.Uid = index;
                _stationManager.InitializeStation(station);

                var collector = instance.GetComponent<CollectorController>();
                if (collector != null)
                    collector.Uid = index;

                var view = instance.GetComponent<ChristmasTreeView>();
                if (view != null)
                {
                    // Shows each slot of the first recipe whose matching input cell already holds
                    // enough. Cell i is compared with ingredient i, so 3 held of 5 needed leaves
                    // slot i hidden.
                    StationInstance stationInstance = _stationManager.FindInstance(station.Uid);

                    for (int i = 0; i < stationInstance.Recipes[0].Consume.Length; i++)
                        if (stationInstance.StorageInput.Cells[i].Quantity >= stationInstance.Recipes[0].Consume[i].Amount)
                            view.Show(i);
                }
            }

            // Registered only after the station wiring, so the extent calculations below include
            // this piece.
            _instances.Add(instance.Uid, instance);

            // While the tutorial is not done, placing any piece fires the CookFish start event if
            // quest Tutorial39 is started, and FillBottle if Tutorial40 is.
            if (_tutorialManager.GetJson().IsTutorialDone == false)
            {
                if (_questManager.Started.Exists(p => p.Uid == "Tutorial39"))
                    _eventMessage.Fire("CookFish", EventMessageType.Start);

                if (_questManager.Started.Exists(p => p.Uid == "Tutorial40"))
                    _eventMessage.Fire("FillBottle", EventMessageType.Start);
            }

            // The shark radius is the farthest piece's distance from the origin plus 6; e.g. a
            // piece at (3,0,4) gives 5 + 6 = 11.
            _recommendedRadiusForShark = MostDistantConstruction() + 6.0f;
            _raftSizeByCoordX = MostDistantCoord("x");
            _raftSizeByCoordZ = MostDistantCoord("z");

            return instance;
        }

        /// <summary>
        /// Linear scan: true if any placed piece has exactly this Element.
        /// </summary>
        public bool IsItemAlreadyBuilded(string element)
        {
            foreach (var kvp in _instances)
                if (kvp.Value.Element.Equals(element))
                    return true;

            return false;
        }

        /// <summary>
        /// Searches the input storage of every placed station for a thing whose Uid matches
        /// element.
        /// </summary>
        public bool IsItemInChest(string element)
        {
            foreach (var kvp in _instances)
            {
                var station = kvp.Value.gameObject.GetComponent<UIStationComponent>();

                if (station != null)
                {
                    StationInstance stationInstance = _stationManager.FindInstance(station.Uid);

                    // A station with no instance, storage or cells ends the whole search with
                    // false, so stations later in the enumeration are not checked.
                    if (stationInstance == null || stationInstance.StorageInput == null || stationInstance.StorageInput.Cells == null)
                        return false;

                    for (int i = 0; i < stationInstance.StorageInput.Cells.Length; i++)
                        if (stationInstance.StorageInput.Cells[i].Thing != null)
                            if (stationInstance.StorageInput.Cells[i].Thing.Uid.Uid == element)
                                return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes all sections under Builder.Data. Until Load or LoadTutorial has run it does
        /// nothing, so an empty set is never written over stored data.
        /// </summary>
        public void Save()
        {
            if (!_loaded)
                return;

            var json = new BuilderJson();

            foreach (var section in _instances)
                json.Sections.Add(section.Value.Section);

            _dataService.SetObject("Builder.Data", json);
        }

        /// <summary>
        /// Writes a reduced set under Builder.DataTutorial: at most one FishNet, one RainCatcher
        /// and one Boat, with every other element dropped.
        /// </summary>
        public void SaveTutorial()
        {
            if (!_loaded)
                return;

            var json = new BuilderJson();

            var itemsCount = new Dictionary<string, int>
            {
                {"FishNet", 0},
                {"RainCatcher", 0},
                {"Boat", 0}
            };

            foreach (var section in _instances)
                if (section.Value.Element == "FishNet" || section.Value.Element == "RainCatcher" || section.Value.Element == "Boat")
                {
                    // Only the first piece of each kind met during enumeration is kept. With two
                    // FishNets the counter goes from 0 to 1 after the first is added, and the
                    // second is skipped.
                    if (itemsCount[section.Value.Element] < 1)
                        json.Sections.Add(section.Value.Section);

                    itemsCount[section.Value.Element]++;
                }

            _dataService.SetObject("Builder.DataTutorial", json);
        }

        /// <summary>
        /// Fresh parent for spawned pieces; Load calls this before any piece is created.
        /// </summary>
        private void CreateParent()
        {
            _container = new GameObject("Construction").transform;
            _container.tag = "BuildFoundation";
        }

        public void Load()
        {
            // In the Map, Splash and GameOver scenes nothing is loaded, and _loaded keeps its
            // value.
            if (SceneManager.GetActiveScene().name == "Map" || SceneManager.GetActiveScene().name == "Splash" || SceneManager.GetActiveScene().name == "GameOver")
                return;

            // Empties the registry and makes a new parent before saved sections are replayed into
            // them.
            _instances?.Clear();
            CreateParent();

            var json = _dataService.GetObject<BuilderJson>("Builder.Data");

            if (json != null)
            {
                _container.DestroyChildren();

                foreach (var construction in json.Sections)
                {
                    // Renames the element ids Wall, Fence and Foundation to their Wooden variants
                    // before lookup, so sections stored with the short ids still find a
                    // construction.
                    switch (construction.Element)
                    {
                        case "Wall":
                            construction.Element = "WoodenWall";

                            break;
                        case "Fence":
                            construction.Element = "WoodenFence";

                            break;
                        case "Foundation":
                            construction.Element = "WoodenFoundation";

                            break;
                    }

                    Construction element;
                    // Sections whose element has no construction are skipped instead of failing
                    // the load.
                    if (_constructions.FindSafe(construction.Element, out element))
                        Create(construction, element);
                }
            }

            // Set even when nothing was stored, so later Save calls write.
            _loaded = true;

            // Wood-chop constructions are shown only in the Game scene.
            _woodChop.ShowConstructions(SceneManager.GetActiveScene().name == "Game");

            RemoveUnnecessaryBuilding();
        }

        private void RemoveUnnecessaryBuilding()
        {
            // Each name is checked as a key of _instances. A match goes through RemoveObject, with
            // its ground check and its cascade to unsupported neighbours.
            var itemsToRemove = new string[] {"HalloweenPumpkin", "HalloweenStation", "ChristmasTreeStation", "LobsterTrap", "NetForCatching"};

            foreach (var item in itemsToRemove)
                if (_instances.ContainsKey(item))
                    RemoveObject(item);
        }

        /// <summary>
        /// Replays sections stored by SaveTutorial. Unlike Load it does not clear _instances, make
        /// a new parent or check the scene, and it sets _loaded unconditionally.
        /// </summary>
        public void LoadTutorial()
        {
            var json = _dataService.GetObject<BuilderJson>("Builder.DataTutorial");

            if (json != null)
            {
                foreach (var construction in json.Sections)
                {
                    Construction construction1;

                    if (_constructions.FindSafe(construction.Element, out construction1))
                        Create(construction, construction1);
                }
            }

            _loaded = true;
        }

        /// <summary>
        /// Removes a piece and, in cascade, any neighbour left without support. Returns false when
        /// uid is not registered, or when the piece is the last Ground section, which is kept.
        /// </summary>
        public bool RemoveObject(string uid)
        {
            try
            {
                var construction = _instances[uid];
                var element = _constructions.Find(construction.Section.Element);

                Debug.Log("remove " + construction.Element);
                // The wood-chop effect plays at the box collider centre when there is one. It
                // plays before the Ground check, so a refused removal of the last ground piece
                // still shows it.
                if (construction.Element != "ColliderBarrier")
                {
                    if (construction.GetComponent<BoxCollider>() != null)
                        _woodChop.Show(construction.transform.position + construction.GetComponent<BoxCollider>().center);
                    else
                        _woodChop.Show(construction.transform.position);
                }

                // CountGround includes this piece, so a count of 1 means it is the last ground
                // section.
                if (element.SectionType == SectionType.Ground && CountGround() <= 1)
                    return false;

                // Child components implementing IDestroyable are notified before the piece leaves
                // Building and the registry.
                var destroyables = construction.GetComponentsInChildren<Intereface.IDestroyable>();

                foreach (var destroyable in destroyables)
                    destroyable.OnDestroyed();

                // Removed from Building before RemoveChilds, so HasSupport no longer counts this
                // piece as support. In the other order, neighbours resting only on it would
                // survive.
                _building.Remove(construction.Section);
                _instances.Remove(uid);
                construction.Destory();
                RemoveChilds(construction);

                return true;
            }
            catch (KeyNotFoundException e)
            {
                // Raised by the _instances lookup when uid is unknown; it is logged and reported
                // as false.
                Debug.Log("KeyNotFoundException " + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Counts placed pieces whose construction has SectionType Ground; e.g. three foundations
        /// and a wall give 3.
        /// </summary>
        private int CountGround()
        {
            var result = 0;

            foreach (var instance in _instances)
            {
                var element = _constructions.Find(instance.Value.Section.Element);

                if (element.SectionType == SectionType.Ground)
                    result++;
            }

            return result;
        }

        /// <summary>
        /// Finds a placed section with orientation place that has an empty neighbour slot of
        /// orientation freePlace and returns its position. (0, 50, 0) is the not-found result, and
        /// it is returned at once if a section's element has no construction.
        /// </summary>
        public Vector3 GetFreeSectionAir(Air place, Air freePlace)
        {
            var builds = _building.GetSectionsByAir(place);

            foreach (var build in builds)
            {
                var element = _constructions.Find(build.Element);

                if (element == null)
                    return new Vector3(0, 50, 0);

                var childs = GetChilds(build, element.SectionType);

                foreach (var child in childs)
                {
                    Section section;
                    if (child.Orientation == freePlace && _building.IsEmpty(child, out section))
                        return build.Position;
                }
            }

            return new Vector3(0, 50, 0);
        }

        /// <summary>
        /// Tries every neighbour slot of the removed piece, chosen by its own SectionType.
        /// </summary>
        private void RemoveChilds(ConstructionInstance construction)
        {
            var element = _constructions.Find(construction.Element);

            if (element == null)
                return;

            var childs = GetChilds(construction.Section, element.SectionType);

            if (childs != null)
                foreach (var child in childs)
                    TryRemoveChild(child);
        }

        /// <summary>
        /// Removes the section in this slot if one exists and HasSupport finds nothing left under
        /// it; RemoveObject then recurses to that section's neighbours.
        /// </summary>
        private void TryRemoveChild(SectionChild child)
        {
            Section section;

            if (!_building.IsEmpty(child, out section) && !HasSupport(section))
                RemoveObject(section.Uid);
        }

        /// <summary>
        /// Uses the support type declared on the section's construction.
        /// </summary>
        public bool HasSupport(Section section)
        {
            return HasSupport(section, GetElement(section.Element).SupprotType);
        }

        /// <summary>
        /// A section counts as supported when an occupied support slot around it holds a section
        /// whose own child slots include this section. The relation is checked from the neighbour's
        /// side via CompareTo. Support types with no slot set give false.
        /// </summary>
        public bool HasSupport(Section section, SectionType supportType)
        {
            var hasSupport = false;
            var childs = GetSupportChilds(section, supportType);

            if (childs != null)
                foreach (var child in childs)
                {
                    Section result;

                    if (!_building.IsEmpty(child, out result))
                    {
                        var subChilds = GetChilds(result, GetElement(result.Element).SupprotType);
                        if (subChilds != null)
                            foreach (var subChild in subChilds)
                                if (subChild.CompareTo(section))
                                {
                                    hasSupport = true;
                                    break;
                                }

                        if (hasSupport)
                            break;
                    }
                }

            return hasSupport;
        }

        /// <summary>
        /// The raft's extent on one axis: the largest absolute x or z among pieces on the
        /// Foundation layer, plus 0.5. Foundations at x = -3 and x = 2 give 3.5. With no
        /// foundations, or a coord other than x or z, the result is 0.5.
        /// </summary>
        private float MostDistantCoord(string coord)
        {
            var mostDistantValueInCoord = 0.0f;

            foreach (var instance in _instances)
                if (instance.Value.gameObject.layer == LayerMask.NameToLayer("Foundation"))
                    switch (coord)
                    {
                        case "x":
                            if (Mathf.Abs(instance.Value.transform.position.x) > mostDistantValueInCoord)
                                mostDistantValueInCoord = Mathf.Abs(instance.Value.transform.position.x);

                            break;
                        case "z":
                            if (Mathf.Abs(instance.Value.transform.position.z) > mostDistantValueInCoord)
                                mostDistantValueInCoord = Mathf.Abs(instance.Value.transform.position.z);

                            break;
                        default:
                            break;
                    }

            return mostDistantValueInCoord + 0.5f;
        }

        /// <summary>
        /// Largest distance from the world origin among all placed pieces; 0 when there are none.
        /// </summary>
        private float MostDistantConstruction()
        {
            var mostDistantConstruction = 0.0f;

            foreach (var instance in _instances)
                if (instance.Value.transform.position.magnitude > mostDistantConstruction)
                    mostDistantConstruction = instance.Value.transform.position.magnitude;

            return mostDistantConstruction;
        }

        /// <summary>
        /// Computed lazily only while the cache is 0. That holds only before the first Instantiate,
        /// since MostDistantCoord returns at least 0.5.
        /// </summary>
        public float GetRaftLengthByCoordX()
        {
            if (_raftSizeByCoordX == 0.0f)
                _raftSizeByCoordX = MostDistantCoord("x");

            return _raftSizeByCoordX;
        }

        public float GetRaftLengthByCoordZ()
        {
            if (_raftSizeByCoordZ == 0.0f)
                _raftSizeByCoordZ = MostDistantCoord("z");

            return _raftSizeByCoordZ;
        }

        /// <summary>
        /// Never less than 6, including when nothing has been placed.
        /// </summary>
        public float GetRecommenedDistance()
        {
            return _recommendedRadiusForShark >= 6.0f ? _recommendedRadiusForShark : 6.0f;
        }

        /// <summary>
        /// Maps a section type to the section's neighbour slots. InWater and InWaterConnected use
        /// the ground support slots, and other types yield null, which callers treat as no
        /// neighbours.
        /// </summary>
        private SectionChild[] GetChilds(Section section, SectionType type)
        {
            switch (type)
            {
                case SectionType.Ground:
                    return section.Ground();
                case SectionType.Wall:
                    return section.Wall();
                case SectionType.Center:
                    return section.Center();
                case SectionType.InWater:
                    return section.SupportGround();
                case SectionType.InWaterConnected:
                    return section.SupportGround();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps a support type to the slots that can hold the section's support. Center uses
        /// SupportBarrle, AirGround uses SupportAir, and other types yield null.
        /// </summary>
        private SectionChild[] GetSupportChilds(Section section, SectionType supportType)
        {
            switch (supportType)
            {
                case SectionType.Ground:
                    return section.SupportGround();
                case SectionType.Wall:
                    return section.SupportWall();
                case SectionType.Center:
                    return section.SupportBarrle();
                case SectionType.InWater:
                    return section.SupportGround();
                case SectionType.InWaterConnected:
                    return section.SupportGround();
                case SectionType.AirGround:
                    return section.SupportAir();
                default:
                    return null;
            }
        }

        private Construction GetElement(string uid)
        {
            return _constructions.Find(uid);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown uid, unlike RemoveObject.
        /// </summary>
        public ConstructionInstance Find(string uid)
        {
            return _instances[uid];
        }

        /// <summary>
        /// True when at least amount pieces have exactly this element, so an amount of 0 or less is
        /// always true.
        /// </summary>
        public bool IsBuild(string uid, int amount)
        {
            var count = _instances.Values.Count(x => x.Element == uid);

            return count >= amount;
        }

        /// <summary>
        /// Substring match on the element, so Wall also matches WoodenWall; null when nothing
        /// matches.
        /// </summary>
        public ConstructionInstance GetFirst(string name)
        {
            return _instances.Values.FirstOrDefault(x => x.Element.Contains(name));
        }

        /// <summary>
        /// Only pieces carrying a station component are passed to the station manager; others are
        /// ignored.
        /// </summary>
        public void Replace(ConstructionInstance instance)
        {
            var station = instance.GetComponent<UIStationComponent>();

            if (station == null)
                return;

            _stationManager.Replace(station);
        }
    }
}
