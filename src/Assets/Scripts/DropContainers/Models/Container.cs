/*
 * Holds the loot for one dropped container as a Storage, along with its display data and flags.
 * The constructor looks up each item entry's uid through Items and places it in a storage with one
 * cell per entry. AddItem grows that storage by one cell and puts a single item in it.
 */
using System.Collections.Generic;
using Containers.Models;
using ModestTree;
using Survival.Models;
using Things.Models;

namespace DropContainers.Models
{
    public class Container
    {
        public Storage ItemsToDrop;
        public string Uid;
        public string Icon;
        public string Name;
        public Type Type;
        public bool IsDoubled;
        public bool IsOpenAnimation;

        private readonly Items _items;

        public Container(List<ItemEntry> itemsToDrop, Items items, string uid, string icon, string name, Type type, bool isOpenAnimation)
        {
            // _items has to be assigned before SetStorage runs on the line below, because
            // SetStorage resolves every entry through it.
            _items = items;
            Icon = icon;
            Uid = uid;
            // An empty name falls back to the uid, so the header key built later is never left
            // without a name part.
            Name = name.IsEmpty() ? uid : name;
            ItemsToDrop = SetStorage(itemsToDrop);
            Type = type;
            IsDoubled = false;
            IsOpenAnimation = isOpenAnimation;
        }

        private Storage SetStorage(List<ItemEntry> items)
        {
            // The storage is sized to the whole entry list. An entry whose count is zero or less
            // still takes a cell, but that cell stays empty.
            var settings = new Storage.Settings { Size = items.Count };
            var storage = new Storage(settings);

            for (var i = 0; i < items.Count; i++)
            {
                var entry = items[i];
                var count = entry.Count;
                if (count > 0)
                {
                    storage.Cells[i].Put(_items.Get(entry.Uid), count);
                }
            }

            return storage;
        }

        public void AddItem(Item item)
        {
            // Adds one cell at the end and fills it with quantity 1. For example, a 3-cell storage
            // becomes 4 cells, and index 3 holds the item.
            ItemsToDrop.ResizeOnDelta(1);
            ItemsToDrop.Cells[ItemsToDrop.Cells.Length - 1].Put(item, 1);
        }
    }
}
