/*
 * Holds one inventory slot: an item, its count, a durability value, and selection and availability
 * flags. Placing or removing items keeps one rule: a cell with no item, or with a count at or
 * below zero, is fully reset.
 */
using System;
using Things.Models;

namespace Containers.Models
{
    public class Cell
    {
        private int _stackSize;
        private float _durability;

        public Item Thing { get; private set; }

        public int Quantity { get; private set; }

        public bool Selected { get; set; }

        public bool IsAvailable { get; private set; } = true;

        public float DurabilityPercent
        {
            get { return _durability; }
        }

        public bool IsEmpty()
        {
            return Thing == null || Quantity <= 0;
        }

        public bool Contains(ThingType thing)
        {
            return !IsEmpty() && Thing.Uid.Is(thing);
        }

        public bool Contains(string uid)
        {
            return !IsEmpty() && Thing.Uid.Uid == uid;
        }

        /// <summary>
        /// The per-cell cap is used only when it is set and smaller than the item's stack size. A
        /// cap of 5 with an item stack of 20 gives 5; a cap of 0 means no cell cap, giving 20.
        /// </summary>
        public int Limit(Item item)
        {
            return _stackSize > 0 ? Math.Min(_stackSize, item.StackSize) : item.StackSize;
        }

        public void SetStackSize(int size)
        {
            _stackSize = size;
        }

        public void SetAvailable(bool available)
        {
            IsAvailable = available;
        }

        public void Set(Item item, int quantity, float durability)
        {
            Thing = item;
            Quantity = quantity;
            _durability = durability;
            if (IsEmpty())
            {
                Reset();
            }
        }

        public void Put(Item item, int quantity)
        {
            // The same item stacks onto the count with no limit check; anything else replaces the
            // contents and sets durability to 0.
            if (!IsEmpty() && Thing == item)
            {
                Add(quantity);
                return;
            }

            Set(item, quantity, 0f);
        }

        public void Add(int quantity)
        {
            Quantity += quantity;
        }

        public void SafeAdd(int quantity)
        {
            if (Thing != null)
            {
                // Clamps the count to Limit: 18 plus 5 with a limit of 20 becomes 20. Does nothing
                // when the cell holds no item.
                Quantity = Math.Min(Quantity + quantity, Limit(Thing));
            }
        }

        public void Remove(int quantity)
        {
            Quantity -= quantity;
            if (Quantity <= 0)
            {
                Reset();
            }
        }

        /// <summary>
        /// Clears the contents and the selection, but keeps the stack cap and the availability
        /// flag.
        /// </summary>
        public void Reset()
        {
            Thing = null;
            Quantity = 0;
            _durability = 0f;
            Selected = false;
        }
    }
}
