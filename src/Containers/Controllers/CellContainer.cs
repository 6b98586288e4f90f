/*
 * Slot-based container over a storage's cells, addressed by index. Select marks exactly one cell,
 * Put places items in a given cell or in the first empty one, and SwapOrCombine moves a stack onto
 * a cell by merging or swapping. Put and SwapOrCombine fire the storage once past their early
 * checks.
 */
using System;
using Containers.Models;
using Things.Models;

namespace Containers.Controllers
{
    public class CellContainer : AbstractContainer
    {
        public CellContainer(IStorage storage, Items database) : base(storage, database)
        {
        }

        public void Select(int index)
        {
            var cells = Storage.Cells;
            // An out-of-range index changes nothing and leaves the previous selection.
            if (index < 0 || index >= cells.Length)
            {
                return;
            }

            foreach (var cell in cells)
            {
                cell.Selected = false;
            }

            cells[index].Selected = true;
        }

        public void Put(int index, ThingType thing, int amount)
        {
            var item = _database.Get(thing);
            var cells = Storage.Cells;
            if (item == null || index < 0 || index >= cells.Length)
            {
                return;
            }

            var cell = cells[index];
            // A cell holding another thing redirects the put to the first empty cell; with none
            // (-1), the put is dropped.
            if (!cell.IsEmpty() && cell.Thing != item)
            {
                var empty = Empty();
                if (empty == -1)
                {
                    return;
                }

                cell = cells[empty];
            }

            cell.Put(item, amount);
            Storage.Fire();
        }

        public void SwapOrCombine(int index, Cell selected, CellContainer from)
        {
            var target = Storage.Cells[index];
            // Dropping a stack on itself, or with nothing selected, does nothing and fires no
            // update.
            if (target == selected || selected == null || selected.IsEmpty())
            {
                return;
            }

            var item = selected.Thing;
            if (target.IsEmpty() || target.Thing == item)
            {
                // E.g. 7 selected onto 5 of the same item with limit 10 moves 5, leaving 10 and 2.
                var moved = Math.Min(selected.Quantity, target.Limit(item) - target.Quantity);
                if (moved > 0)
                {
                    target.Put(item, moved);
                    selected.Remove(moved);
                }
            }
            else if (selected.Quantity <= target.Limit(item) && target.Quantity <= selected.Limit(target.Thing))
            {
                // Different things swap only when each stack fits the other cell's limit;
                // durability travels with its stack.
                var thing = target.Thing;
                var quantity = target.Quantity;
                var durability = target.DurabilityPercent;
                target.Set(item, selected.Quantity, selected.DurabilityPercent);
                selected.Set(thing, quantity, durability);
            }

            Storage.Fire();
        }
    }
}
