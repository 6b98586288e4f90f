/*
 * Drives a crafting station window: a header, collect and speed-up buttons, cell locks, and named
 * containers that bind item grids to storages. Containers are registered lazily through the
 * overridable ContainerRegister the first time any container lookup runs, so subclasses add their
 * own entries there. ContainerListen attaches a storage to the container already showing it, or
 * else to the first free one. Refresh, OpenCraftWindow and ContainerUnlisten then reach that
 * container by storage or by key. Each Container grows its cells to fit its storage and keeps them
 * for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers;
using DG.Tweening;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Views.Panels
{
    public abstract class UIStationAbstractPanel : AbstractPanel
    {
        /// <summary>
        /// The numeric order matters because UIBonfireProgressSlot compares plain ints against
        /// these values: Closed is 0, Empty 1, InProgress 2 and Ready 3.
        /// </summary>
        public enum CellState
        {
            Closed,
            Empty,
            InProgress,
            Ready
        }

        /// <summary>
        /// Pairs a cell prefab and grid with whichever storage is currently bound. A null Storage
        /// marks the container as free for ContainerListen.
        /// </summary>
        public class Container
        {
            private readonly UIDragItemCell _prefab;
            private readonly Component _grid;
            private readonly List<UIDragItemCell> _cells = new List<UIDragItemCell>();

            public Container(UIDragItemCell prefab, Component grid)
            {
                _prefab = prefab;
                _grid = grid;
            }

            public IStorage Storage { get; private set; }

            /// <summary>
            /// Returns a fresh array of every created cell, including hidden ones.
            /// </summary>
            public UIDragItemCell[] Cells => _cells.ToArray();

            public void Listen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, IStorage storage,
                UIDragItem dragItem, DiContainer di)
            {
                // Storage is set before the null check, so a container without a prefab or grid
                // still counts as bound and can be found, though it draws no cells.
                Storage = storage;
                if (_prefab == null || _grid == null)
                {
                    return;
                }

                // Cells are only ever added. Binding a storage of 6 after one of 4 creates 2 more
                // cells, and a later storage of 3 hides cells 3 to 5.
                while (_cells.Count < storage.Length)
                {
                    var cell = Object.Instantiate(_prefab, _grid.transform, false);
                    // Object.Instantiate does not go through Zenject, so the new cell is injected
                    // explicitly.
                    di.InjectGameObject(cell.gameObject);
                    _cells.Add(cell);
                }

                for (var i = 0; i < _cells.Count; i++)
                {
                    _cells[i].gameObject.SetActive(i < storage.Length);
                    _cells[i].Listen(i, onClick, onDrag, dragItem, storage);
                }
            }

            public void Unlisten()
            {
                foreach (var cell in _cells)
                {
                    cell.Unlisten();
                }

                // Clearing Storage frees the container for the next ContainerListen.
                Storage = null;
            }

            public void Refresh()
            {
                // Stops at the shorter of the cell list and the storage's cell array. Storage must
                // be bound, so this runs only after Listen.
                for (var i = 0; i < _cells.Count && i < Storage.Cells.Length; i++)
                {
                    var cell = Storage.Cells[i];
                    // An empty storage cell clears its widget and skips the selection state.
                    if (cell.Thing == null)
                    {
                        _cells[i].Clear();
                        continue;
                    }

                    _cells[i].Set(cell);
                    if (cell.Selected)
                    {
                        _cells[i].Select();
                    }
                    else
                    {
                        _cells[i].Deselect();
                    }
                }
            }
        }

        [SerializeField] protected UIDragItemCell _cellInputPrefab;
        [SerializeField] protected UIDragContainerDisplay _gridInput;
        [SerializeField] private Text _header;
        [SerializeField] private UISimpleButton _collect;
        [SerializeField] private UISimpleButton _video;
        [SerializeField] private GameObject _noInternet;
        [SerializeField] private GameObject[] _cellLocks;

        [Inject] private DiContainer _di;

        /// <summary>
        /// Containers are keyed by name and added with Dictionary.Add, so a subclass that registers
        /// an existing key such as "Input" again throws.
        /// </summary>
        protected readonly Dictionary<string, Container> _containers = new Dictionary<string, Container>();

        private UIDragItem _dragItem;
        /// <summary>
        /// Set once Register has run ContainerRegister.
        /// </summary>
        private bool _registered;

        /// <summary>
        /// Override this to add more containers, and call the base to keep "Input". It runs once,
        /// from Register.
        /// </summary>
        public virtual void ContainerRegister()
        {
            _containers.Add("Input", new Container(_cellInputPrefab, _gridInput));
        }

        public void Listen(string header, Action onCollect, UIDragItem dragItem, Action onVideo)
        {
            _header.text = header;
            _collect.Listen(onCollect);
            _video.Listen(onVideo);
            _dragItem = dragItem;
        }

        public override void Unlisten()
        {
            _collect.Unlisten();
            _video.Unlisten();
            base.Unlisten();
        }

        public void ContainerListen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, IStorage storage)
        {
            Register();
            // Prefers the container already bound to this storage, so listening twice reuses it.
            // Otherwise it takes the first free container in dictionary order. If every container
            // is taken, the call does nothing.
            var container = Find(storage) ?? _containers.Values.FirstOrDefault(c => c.Storage == null);
            if (container == null)
            {
                return;
            }

            container.Listen(onClick, onDrag, storage, _dragItem, _di);
            // Fills the cells right away so the grid shows the storage's current contents.
            container.Refresh();
        }

        public void ContainerUnlisten(IStorage storage)
        {
            // Null or unknown storages are ignored.
            Find(storage)?.Unlisten();
        }

        public void Refresh(IStorage storage)
        {
            Find(storage)?.Refresh();
        }

        public void Refresh()
        {
            // Only bound containers are refreshed, because Container.Refresh needs a storage.
            foreach (var container in _containers.Values.Where(c => c.Storage != null))
            {
                container.Refresh();
            }
        }

        /// <summary>
        /// Marks the input cells with the ingredients a recipe consumes. Example: with 4 cells and
        /// a recipe consuming 2 items, cells 0 and 1 show each item's icon and amount, and cells 2
        /// and 3 are cleared. A null recipe clears every cell.
        /// </summary>
        public virtual void OpenCraftWindow(StationRecipe recipe)
        {
            var input = GetConteiner("Input");
            if (input == null)
            {
                return;
            }

            var cells = input.Cells;
            for (var i = 0; i < cells.Length; i++)
            {
                if (recipe != null && i < recipe.Consume.Length)
                {
                    cells[i].SetBackground(recipe.Consume[i].Item.Icon, recipe.Consume[i].Amount.ToString());
                }
                else
                {
                    cells[i].ClearBackground();
                }
            }
        }

        public void SetActiveCollect(bool active)
        {
            _collect.gameObject.SetActive(active);
        }

        public void ShowButtonSpeedUp(bool show, bool noInternet)
        {
            // The no-internet marker shows whenever noInternet is set, even when show is false.
            // The video button needs both show and a connection.
            _video.gameObject.SetActive(show && !noInternet);
            _noInternet.SetActive(noInternet);
        }

        public void Deactivate(int index, bool instantly)
        {
            // An index past the end of the lock array is ignored.
            if (index >= _cellLocks.Length)
            {
                return;
            }

            var cellLock = _cellLocks[index];
            if (instantly)
            {
                cellLock.SetActive(false);
                return;
            }

            // Shrinks the lock to zero scale over 0.3 seconds before hiding it.
            cellLock.transform.DOScale(0f, 0.3f).OnComplete(() => cellLock.SetActive(false));
        }

        protected Container GetConteiner(string key)
        {
            Register();
            return _containers.TryGetValue(key, out var container) ? container : null;
        }

        private Container Find(IStorage storage)
        {
            Register();
            // A null storage never matches here, even though free containers also have a null
            // Storage.
            return storage == null ? null : _containers.Values.FirstOrDefault(c => c.Storage == storage);
        }

        private void Register()
        {
            if (_registered)
            {
                return;
            }

            // The flag is set before ContainerRegister runs, so a lookup made from inside an
            // override returns without registering again.
            _registered = true;
            ContainerRegister();
        }
    }
}
