/*
 * Treats a storage's cells as pooled stacks of things. Count sums matching cells, and
 * IsEnoughSpace adds up room in empty cells and in partial stacks of the same item. Put is
 * all-or-nothing: it checks that room, then tops up existing stacks before filling empty cells.
 * Remove takes from the last cells first.
 */
using System.Linq;
using Containers.Models;
using Things.Models;

namespace Containers.Controllers
{
    public class StackContainer : AbstractContainer
    {
        public StackContainer(IStorage storage, Items database) : base(storage, database)
        {
        }

        public int Count(ThingType thing)
        {
            // A null thing counts as zero.
            return thing == null ? 0 : Count(thing.Uid);
        }

        public int Count(string uid)
        {
            return Storage.Cells.Where(c => c.Contains(uid)).Sum(c => c.Quantity);
        }

        public bool IsEnoughSpace(ThingType thing, int count)
        {
            var item = _database.Get(thing);
            if (item == null)
            {
                return false;
            }

            var space = 0;
            foreach (var cell in Storage.Cells)
            {
                if (cell.IsEmpty())
                {
                    // E.g. with limit 20, cells holding 15 of the item, an empty cell and another
                    // thing give 5 + 20 = 25.
                    space += cell.Limit(item);
                }
                else if (cell.Thing == item)
                {
                    space += cell.Limit(item) - cell.Quantity;
                }
            }

            return space >= count;
        }

        public bool Put(ThingType thing, int count)
        {
            if (!IsEnoughSpace(thing, count))
            {
                // Nothing is placed and no update fires when the whole count won't fit.
                return false;
            }

            var item = _database.Get(thing);
            var cells = Storage.Cells;
            foreach (var cell in cells.Where(c => !c.IsEmpty() && c.Thing == item))
            {
                count -= Fill(cell, item, count);
            }

            foreach (var cell in cells.Where(c => c.IsEmpty()))
            {
                count -= Fill(cell, item, count);
            }

            Storage.Fire();
            return true;
        }

        public void Remove(ThingType thing)
        {
            Remove(thing, 1);
        }

        public void Remove(ThingType thing, int count)
        {
            // Asking to remove more than is held empties every matching cell without error.
            foreach (var cell in Enumerable.Reverse(Storage.Cells))
            {
                if (count <= 0)
                {
                    break;
                }

                if (!cell.Contains(thing))
                {
                    continue;
                }

                var taken = System.Math.Min(count, cell.Quantity);
                cell.Remove(taken);
                count -= taken;
            }

            Storage.Fire();
        }

        private static int Fill(Cell cell, Item item, int count)
        {
            var added = System.Math.Min(count, cell.Limit(item) - cell.Quantity);
            if (added > 0)
            {
                cell.Put(item, added);
            }

            // A cell already past its limit gives negative room; clamping keeps count from
            // growing.
            return System.Math.Max(added, 0);
        }
    }
}
