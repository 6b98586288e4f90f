/*
 * Tracks which inventory cell the player has picked across a set of registered storages, and
 * moves, splits, consumes, removes or uses what it holds. Register wraps each storage in a cell
 * container from the factory, and clicks and drags later find that container by storage Uid. A
 * click stores the picked cell and its container in Selected and SelectedContainer. A later drag
 * swaps or combines that cell into the target and clears the selection. Two filter lists decide
 * which cells may be picked and which may receive, and Deselect, Refresh and Redraw end by
 * notifying the callbacks added through Listen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Containers;
using Containers.Controllers;
using Survival.Signals;
using Survival.Windows;

namespace Survival.Controllers
{
    using Models = Containers.Models;

    public class SelectionManager
    {
        public Models.Cell Selected { get; private set; }
        public CellContainer SelectedContainer { get; private set; }

        private readonly ContainersFactory _factory;
        private readonly Survival.Windows.Consumator _consumator;
        private readonly List<CellContainer> _containers = new List<CellContainer>();
        private readonly List<Action> _listeners = new  List<Action>();
        private readonly List<IActivity> _activities;
        /// <summary>
        /// Predicates checked on pick and drag; an empty list allows everything, otherwise one
        /// passing predicate is enough.
        /// </summary>
        private readonly List<Func<Models.Cell, int, CellContainer, bool>> _filters = new List<Func<Models.Cell, int, CellContainer, bool>>();
        /// <summary>
        /// Predicates that decide whether a cell may receive a moved or split stack, with the same
        /// empty-means-allow and any-passes rule.
        /// </summary>
        private readonly List<Func<Models.Cell, int, CellContainer, bool>> _putFilter = new List<Func<Models.Cell, int, CellContainer, bool>>();
        
        public SelectionManager(List<IActivity> activities, ItemCrafted onItemCrafted, Survival.Windows.Consumator consumator, ContainersFactory factory)
        {
            _activities = activities;
            _factory = factory;
            _consumator = consumator;
            onItemCrafted.Listen(Refresh);

            // Sorts activities by descending Priority, so OnUse reaches the highest-priority
            // activity that applies first.
            _activities.Sort((a, b) => -a.Priority.CompareTo(b.Priority));
        }

        private Models.Cell GetSelected()
        {
            // Runs lazily and writes SelectedContainer as each container is tried, so after the
            // scan it holds the container that answered, or the last container when none did.
            return _containers.Select(container =>
            {
                SelectedContainer = container; 
                return container.Selected();
            }).FirstOrDefault(c => c != null);
        }
        
        /// <summary>
        /// Scans every empty cell of every container in registration order and keeps overwriting
        /// the result, so it returns the last empty cell that passes the put filters, or null.
        /// </summary>
        private Models.Cell GetEmpty(Models.Cell selected)
        {
            Models.Cell empty = null;
            
            foreach (var container in _containers)
            {
                Models.Cell[] cells = container.Storage.Cells;
                for (int i = 0; i < cells.Length; i++)
                {
                    if (!cells[i].IsEmpty()) continue;
                    if (PutFilter(selected, i, container))
                    {
                        empty = cells[i];
                    }
                }
            }
                

            return empty;
        }

        /// <summary>
        /// Returns the position of the first selected cell in SelectedContainer's storage, for
        /// example 2 when the third cell is selected, and -1 when there is no container or no
        /// selected cell.
        /// </summary>
        private int GetSelectedIndex()
        {
            int i = -1;
            if(SelectedContainer != null)
                foreach (var cell in SelectedContainer.Storage.Cells)
                {
                    i++;
                    if (cell.Selected) return i;
                }

            return -1;
        }

        public void Register(params IStorage[] storages)
        {
            foreach (var storage in storages)
                _containers.Add(_factory.Cell(storage));
        }

        public void Filter(Func<Models.Cell, int, CellContainer, bool> filter)
        {
            _filters.Add(filter);
        }
        
        public void Unfilter(Func<Models.Cell, int, CellContainer, bool> filter)
        {
            _filters.Remove(filter);
        }
        
        public void PutFilter(Func<Models.Cell, int, CellContainer, bool> filter)
        {
            _putFilter.Add(filter);
        }
        
        public void PutUnfilter(Func<Models.Cell, int, CellContainer, bool> filter)
        {
            _putFilter.Remove(filter);
        }

        public void Unregister(params IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                CellContainer container = Get(storage);
                if (container != null)
                {
                    container.Deselect();
                    _containers.Remove(container);
                }
            }
        }

        public void Listen(params Action[] refresh)
        {
            _listeners.AddRange(refresh);
        }
        
        public void Unlisten(params Action[] refresh)
        {
            foreach (var r in refresh)
                _listeners.Remove(r);
        }
        
        private CellContainer Get(IStorage storage)
        {
            // Matches by storage Uid, so a storage that was never registered yields null and the
            // callers then ignore the event.
            return _containers.Find(x => x.Storage.Uid == storage.Uid);
        }
        
        public void OnClick(int index, IStorage storage)
        {
            CellContainer container = Get(storage);
            if (container == null) return;
            // With a pick already held, a click the filters reject cancels that pick instead of
            // starting a new one.
            if (!Filter(Selected, index, container) && Selected != null)
            {
                Deselect();
                return;
            }
            
            if (Selected != null)
                Deselect();

            // Clearing the old pick first means this scan normally finds nothing, and the clicked
            // index is selected only when no cell with a thing is still reported selected.
            Models.Cell empty = GetSelected();
            if (empty == null || empty.Thing == null)
            {
                container.Select(index);
                // Rescanning moves SelectedContainer as a side effect, so it is set to the clicked
                // container again just below.
                Selected = GetSelected();
                SelectedContainer = container;
            }
            
            Redraw();
        }

        /// <summary>
        /// Returns false when the storage is unknown or a filter rejects the drop. It returns true
        /// after a completed move and also when nothing was selected, in which case it only
        /// redraws.
        /// </summary>
        public bool OnDrag(int index, IStorage storage)
        {
            CellContainer container = Get(storage);
            if (container == null) return false;
            if (!Filter(Selected, index, container))
            {
                Deselect();
                return false;
            }
            
            container.Deselect();

            Models.Cell empty = storage.Cells[index];
            if (Selected != null)
            {
                // Checks the target cell against the source container before moving, so put
                // filters can refuse drops that come from certain containers.
                if (!PutFilter(empty, index, SelectedContainer))
                {
                    Deselect();
                    return false;
                }
                
                container.SwapOrCombine(index, Selected, SelectedContainer);
                
                if(SelectedContainer != null)
                    SelectedContainer.Storage.Fire();
                
                Deselect();
            }
            
            Redraw();
            return true;
        }

        public void OnUse()
        {
            Models.Cell selected = GetSelected();
            if (selected != null)
            {
                foreach (var activity in _activities)
                {
                    // Only activities that apply on the backpack screen qualify, and the break
                    // makes sure at most one acts per call.
                    if (!activity.IsActual(ScreenState.Backpack)) continue;
                    activity.Act();
                    Redraw();
                    break;
                }
            }
        }
        
        
        
        public void OnConsume()
        {
            Models.Cell selected = GetSelected();
            if (selected != null)
            {
                _consumator.Consume(selected);
                SelectedContainer.Storage.Fire();
            }
            Refresh();
        }

        public void OnSplit()
        {
            Models.Cell selected = GetSelected();
            // A stack of one can't be split, so such calls only refresh.
            if (selected != null && selected.Quantity > 1)
            {
                int selectedIndex = GetSelectedIndex();
                if (!Filter(Selected, selectedIndex, SelectedContainer))
                {
                    Deselect();
                    return;
                }
                
                // Integer halving: from 5 items, 2 move to the empty cell and 3 stay; from 2, one
                // each.
                int quantity = selected.Quantity / 2;
                
                Models.Cell empty = GetEmpty(selected);
                // With no free cell accepted by the put filters the stack stays untouched.
                if (empty != null)
                {
                    selected.Remove(quantity);
                    empty.Put(selected.Thing, quantity);
                }
            }
            Refresh();
        }
        
        public void OnRemove()
        {
            Models.Cell selected = GetSelected();
            // Only things marked destructible are cleared from their cell; any other pick is left
            // as it is.
            if (selected != null && selected.Thing != null && selected.Thing.IsDesctructable)
            {
                selected.Reset();
                SelectedContainer.Storage.Fire();
            }
            Refresh();
        }

        public void Deselect()
        {
            Selected = null;
            if (SelectedContainer != null)
            {
                SelectedContainer.Deselect();
                SelectedContainer = null;
            }
            // Refresh also deselects every other container and redraws the listeners.
            Refresh();
        }

        private void Redraw()
        {
            foreach (var listener in _listeners)
                listener.Invoke();
        }
        
        /// <summary>
        /// Deselects every registered container before redrawing. It is also subscribed to
        /// item-crafted signals, so crafting clears any visible pick.
        /// </summary>
        public void Refresh()
        {
            foreach (var container in _containers)
                container.Deselect();

            Redraw();
        }

        private bool PutFilter(Models.Cell cell, int index, CellContainer container)
        {
            return _putFilter.Count == 0 || _putFilter.Any(filter => filter.Invoke(cell, index, container));
        }

        private bool Filter(Models.Cell cell, int index, CellContainer container)
        {
            return _filters.Count == 0 || _filters.Any(filter => filter.Invoke(cell, index, container));
        }
    }
}
