/*
 * Periodically spawns floating pickups beside the raft and tags each with a hook marker. LateStep
 * checks an absolute spawn time (_next). Once that time passes, and the tutorial is absent or
 * done, it tries one special item, then a mining item and a non-mining item. Each is taken from
 * PoolManager, injected, placed through a curve-weighted random offset pushed clear of the raft,
 * and given a marker whose position LateStep updates every frame. Special items are limited by
 * three records: uids the player holds, uids currently afloat, and per-uid cooldowns. Pause
 * signals freeze the remaining time before the next spawn.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Acme.Gui.Signals;
using Construct.Model;
using Markers.Models;
using Markers.Signals;
using Spreadsheets.Stepables;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Random = UnityEngine.Random;

namespace Survival.Controllers
{
    public class PickableSpawner : ILateStepable, IInitializable
    {
        private float _next;
        private Action<GameObject> _onSpawn;
        private readonly Settings _settings;
        private readonly PoolManager _pool;
        private readonly ItemGenerator _generator;
        private readonly ListenMarker _listen;
        private readonly UnlistenMarker _unlisten;
        private readonly Pause _onPause;
        private readonly TestSpawnPickable _spawnPickable;
        private readonly AddSpecialItem _addSpecial;
        private readonly RemoveSpecialItem _removeSpecial;
        private readonly Builder _builder;
        private readonly Quests.TutorialManager _tutorialManager;
        private readonly DiContainer _di;
        private UIGameWorldRaycast _caster;

        /// <summary>
        /// Uids of special items currently afloat. Each one is removed when its object fires
        /// OnDestroy.
        /// </summary>
        private List<string> _spawnedSpecialItems = new List<string>();
        /// <summary>
        /// Special uids the player holds, maintained by the add/remove signals. A held uid is not
        /// spawned again.
        /// </summary>
        private List<string> _specialItems = new List<string>();
        /// <summary>
        /// Absolute Time.time before which each special uid may not spawn again.
        /// </summary>
        private Dictionary<string, float> _specialSpawnTime = new Dictionary<string, float>();

        /// <summary>
        /// Live markers mapped to the transform they follow. Entries are removed when the pickable
        /// is destroyed.
        /// </summary>
        private Dictionary<Marker, Transform> _markers = new Dictionary<Marker, Transform>();
        private float _timeDifference;
        private bool _isPause;

        public PickableSpawner(Settings settings, ItemGenerator generator, PoolManager pool, Pause onPause,
            TestSpawnPickable spawnPickable, AddSpecialItem getSpecial,
            RemoveSpecialItem useSpecial, DiContainer di, Builder builder,
            ListenMarker listen, UnlistenMarker unlisten, Quests.TutorialManager tutorialManager)
        {
            _onPause = onPause;
            _spawnPickable = spawnPickable;
            _addSpecial = getSpecial;
            _removeSpecial = useSpecial;
            _builder = builder;
            _tutorialManager = tutorialManager;
            _listen = listen;
            _unlisten = unlisten;
            _settings = settings;
            _generator = generator;
            _pool = pool;
            _di = di;
            // Registers this spawner with the pool, schedules the first spawn time and prepares
            // the generator before any LateStep.
            _pool.Spawner = this;
            _next = _settings.Next();
            _generator.Initialize();
            _onPause.Listen(OnPause);
        }

        /// <summary>
        /// Stores the remaining time on pause and re-adds it on resume. With _next 15, pausing at
        /// 12 keeps 3, and resuming at 40 gives _next 43.
        /// </summary>
        private void OnPause(bool b)
        {
            _isPause = b;
            if (b)
            {
                _timeDifference = _next - Time.time;
            }
            else
            {
                _next = _timeDifference + Time.time;
            }
        }

        /// <summary>
        /// Only one spawn callback is kept. A later call replaces it and subscribes the handlers
        /// again.
        /// </summary>
        public void Listen(Action<GameObject> onSpawn)
        {
            _onSpawn = onSpawn;
            _spawnPickable.Listen(OnTestSpawn);
            _pool.Listen(OnInstantiate);
            _addSpecial.Listen(OnGetSpecial);
            _removeSpecial.Listen(OnUseSpecial);
        }

        private void OnUseSpecial(string obj)
        {
            _specialItems.Remove(obj);
        }

        private void OnGetSpecial(string obj)
        {
            if (!_specialItems.Contains(obj))
            {
                _specialItems.Add(obj);
            }
        }

        private void OnTestSpawn(string obj)
        {
            InstantiateItem(_generator.Get(obj), true);
        }

        /// <summary>
        /// Also stops the pause subscription made in the constructor, so later pauses no longer
        /// shift _next.
        /// </summary>
        public void Unlisten()
        {
            _onSpawn = null;
            _pool.Unlisten();
            _spawnPickable.Unlisten(OnTestSpawn);
            _addSpecial.Unlisten(OnGetSpecial);
            _removeSpecial.Unlisten(OnUseSpecial);
            _onPause.Unlisten(OnPause);
        }

        private void OnInstantiate(GameObject gameObject)
        {
            gameObject.AddComponent<PickableComponent>();
        }

        public bool IsPaused => _isPause;

        public void LateStep()
        {
            // _next is reset only inside InstantiateItem. If the tutorial is unfinished, the scene
            // is not "Game", or nothing spawns, the condition stays true and is rechecked every
            // frame.
            if (_next < Time.time)
            {
                var json = _tutorialManager.GetJson();
                if (json == null || json.IsTutorialDone)
                {
                    SpawnSpecial(_generator.Get());
                    SpawnItem(true);
                    SpawnItem(false);
                }
            }
            
            foreach (KeyValuePair<Marker,Transform> marker in _markers)
            {
                // Keeps each marker 0.7 units above its floating object as the object moves.
                marker.Key.Position = marker.Value.position + Vector3.up * 0.7f;
            }
        }

        private int _index = 0;
        private bool _isTutorialDone;

        private void SpawnItem(bool forMining)
        {
            if (SceneManager.GetActiveScene().name != "Game")
                return;
            IPickable item;
            // Draws until a non-special item appears. Specials go only through SpawnSpecial, and a
            // null from the generator stops the attempt.
            do
            {
                item = _generator.Get();
                if (item == null)
                    return;
            }
            while (item.Special);
            if (!InstantiateItem(item, forMining))
                return;
        }

        private void SpawnSpecial(IPickable item)
        {
            // Skips null or non-special items, uids the player holds, uids already afloat, and
            // uids still in cooldown.
            if (item == null || !item.Special || _specialItems.Contains(item.Uid) || _spawnedSpecialItems.Contains(item.Uid)
                || _specialSpawnTime.TryGetValue(item.Uid, out var time) && time > Time.time)
                return;
            // The callback frees the uid when the object is destroyed. The cooldown set here still
            // applies afterwards.
            if (InstantiateItem(item, true, () => _spawnedSpecialItems.Remove(item.Uid)))
            {
                _spawnedSpecialItems.Add(item.Uid);
                _specialSpawnTime[item.Uid] = _settings.Next();
            }
        }

        public void SpawnEditor()
        {
            SpawnItem(false);
        }

        /// <summary>
        /// Returns true only when an object was placed. A pool miss also pushes back the next spawn
        /// time, while a missing PickableComponent does not.
        /// </summary>
        private bool InstantiateItem(IPickable item, bool forMining, Action desctroyed = null)
        {
            if (SceneManager.GetActiveScene().name != "Game")
                return false;
            var go = _pool.Get(item.Uid, forMining);
            if (go == null)
            {
                _next = _settings.Next();
                return false;
            }

            var tr = go.transform;

            var component = go.GetComponent<PickableComponent>();
            if (component == null)
                return false;

            _di.Inject(component);
            component.Uid = item.Uid;
            component.Enable();
            _onSpawn?.Invoke(go);
            if (!item.Special)
            {
                // Lateral spread: a sampled t in [-0.5, 0.5] times Width, e.g. 0.2 × 100 = 20.
                tr.localPosition = new Vector3(GetPosition() * _settings.Width, 0, 0);
            }
            else
            {
                component.Special = true;
                tr.localPosition = new Vector3(GetSpecialPosition() * _settings.Width, 0, 0);
            }
            tr.localPosition = GetNewPosition(tr.localPosition, forMining);

            tr.rotation = Quaternion.identity;
            CreateMarker(component);

            if (desctroyed != null)
            {
                component.OnDestroy += desctroyed;
            }

            _next = _settings.Next();
            return true;
        }

        public void CreateMarker(PickableComponent pickable)
        {
            // The uid with a running counter appended keeps marker ids unique, e.g. uid "A" with
            // counter 3 gives "A3". Using the marker opens the hook through the raycaster found in
            // Initialize.
            Marker marker = new Marker(pickable.Uid + _index++,
                "chest_01", pickable.transform.position + Vector3.up * 0.5f,
                18f, true, false, false, () =>
                {
                    _caster.HookPickable(pickable);
                })
            {
                Scale = 0.5f
            };
            marker.NewRomb = "icon_hook";

            _listen.Fire(marker);
            _markers[marker] = pickable.transform;
            // On destruction the marker stops being tracked and is announced for removal.
            pickable.OnDestroy += () =>
            {
                _markers.Remove(marker);
                _unlisten.Fire(marker);
            };
        }

        private Vector3 GetNewPosition(Vector3 pos, bool forMining)
        {
            float offset;
            // The gap from the raft is its X length plus 1, capped at 30 below.
            offset = _builder.GetRaftLengthByCoordX() + 1;

            // Int Range excludes 2, so this is 0 or 1, mapped to a left (-1) or right (+1) side.
            int direction = UnityEngine.Random.Range(0, 2);


            if (direction == 0)
            {
                direction = -1;
            }

            if (offset > 30)
                offset = 30;

            float offsetX = Math.Abs(pos.x) + offset;
            pos = new Vector3(direction * offsetX, pos.y, pos.z);

            if (!forMining)
                pos += new Vector3(direction * (_settings.Width + Random.Range(0, _settings.Width)), 0, 0);
            pos += new Vector3(0, 0, _builder.GetRaftLengthByCoordZ() + 1);

            // If the item would still overlap the raft width, x is set to raft length plus 2 on
            // the positive side, whichever side was picked.
            if (Math.Abs(pos.x) < _builder.GetRaftLengthByCoordX() + 2)
                pos = new Vector3(_builder.GetRaftLengthByCoordX() + 2, pos.y, pos.z);


            return pos;
        }


        /// <summary>
        /// Rejection sampling: a uniform t is accepted with probability Curve(t), so t values where
        /// the curve is higher come up more often. After 100 rejections a plain uniform value is
        /// used.
        /// </summary>
        private float GetPosition()
        {
            for (int i = 0; i < 100; i++)
            {
                var t = Random.Range(-0.5f, 0.5f);
                if (Random.value < _settings.Curve.Evaluate(t))
                    return t;
            }

            return Random.Range(-0.5f, 0.5f);
        }

        /// <summary>
        /// Same sampling narrowed to ±0.1 with SpecialCurve. The fallback draws from the wider ±0.5
        /// range.
        /// </summary>
        private float GetSpecialPosition()
        {
            for (int i = 0; i < 100; i++)
            {
                var t = Random.Range(-0.1f, 0.1f);
                if (Random.value < _settings.SpecialCurve.Evaluate(t))
                    return t;
            }

            return Random.Range(-0.5f, 0.5f);
        }

        public void Initialize()
        {
            _caster = GameObject.FindObjectOfType<UIGameWorldRaycast>();
        }

        [Serializable]
        public class Settings
        {
            public AnimationCurve Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            public AnimationCurve SpecialCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            public float Width = 100f;

            [Header("Spawn time")]
            public float Min = 4f;
            public float Max = 10f;

            public int MaxSpawnObjects = 25;

            /// <summary>
            /// Returns an absolute time, not a delay: now plus a uniform [Min, Max] delay, 4–10 s
            /// by default.
            /// </summary>
            public float Next()
            {
                return Time.time + Random.Range(Min, Max);
            }
        }
    }
}
