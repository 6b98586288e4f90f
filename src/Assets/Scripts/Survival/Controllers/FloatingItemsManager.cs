/*
 * Makes each object the spawner reports float: it attaches a FloatingItemComponent and moves the
 * object by -Speed every Step. An object is dropped and deactivated once it passes behind
 * -_distance or becomes inactive. Pause state reaches every tracked item, and level unload removes
 * all three subscriptions.
 */
using System.Collections.Generic;
using Acme.Gui.Signals;
using Construct.Model;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Survival.Components;
using UnityEngine;

namespace Survival.Controllers
{
    public class FloatingItemsManager : IStepable
    {
        [System.Serializable]
        public class Settings
        {
            /// <summary>
            /// With the default (0,0,1), items move toward negative z at one unit per second.
            /// </summary>
            public Vector3 Speed = new Vector3(0, 0, 1);
            /// <summary>
            /// Base removal distance; each spawn adds the raft length along z to it.
            /// </summary>
            public float Distance = 80f;
        }

        private readonly Settings _settings;
        private readonly PickableSpawner _spawner;
        private readonly Pause _onPause;
        private readonly Builder _builder;
        private readonly UnloadLevel _unloadLevel;
        private bool _isPause;
        private float _distance;
        private readonly List<FloatingItemComponent> _items = new List<FloatingItemComponent>();
        private readonly List<FloatingItemComponent> _remove = new List<FloatingItemComponent>();

        public FloatingItemsManager(Settings settings, PickableSpawner spawner, Pause onPause, UnloadLevel unloadLevel,
            Builder builder)
        {
            _settings = settings;
            _spawner = spawner;
            _onPause = onPause;
            _builder = builder;
            _unloadLevel = unloadLevel;
            _spawner.Listen(OnSpawn);
            _onPause.Listen(OnPause);
            _unloadLevel.Listen(OnUnloadLevel);
            _distance = _settings.Distance;
        }

        private void OnPause(bool onPause)
        {
            _isPause = onPause;
            foreach (var value in _items)
            {
                value.DoPause(onPause);
            }
        }

        private void OnUnloadLevel()
        {
            _spawner.Unlisten();
            _onPause.Unlisten(OnPause);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        private void OnSpawn(GameObject instance)
        {
            // Reuses an existing FloatingItemComponent or adds one, and Init runs before
            // IsFloating is set.
            var component = instance.GetComponent<FloatingItemComponent>() ?? instance.AddComponent<FloatingItemComponent>();
            _items.Add(component);
            component.Init();
            component.IsFloating = true;
            // Example: Distance 80 and a raft 20 units long give a removal point of z < -100 for
            // every tracked item.
            _distance = _settings.Distance + _builder.GetRaftLengthByCoordZ();
        }

        public bool IsPaused => _isPause;

        public void Step()
        {
            var offset = _settings.Speed * Time.deltaTime;
            foreach (var item in _items)
            {
                // Destroyed Unity objects compare equal to null and are skipped, but they stay in
                // _items.
                if (item == null)
                    continue;

                var position = item.Position;
                // Items past the distance or inactive go to _remove, because removing from _items
                // inside this foreach would throw.
                if (position.z < -_distance || !item.IsActive)
                {
                    _remove.Add(item);
                }
                else if (item.IsFloating)
                {
                    item.Position = position - offset;
                }
            }

            foreach (var item in _remove)
            {
                _items.Remove(item);
                // Removed items are deactivated rather than destroyed.
                item.gameObject.SetActive(false);
            }

            _remove.Clear();
        }
    }
}
