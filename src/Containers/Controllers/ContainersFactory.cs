/*
 * Creates and caches one Storage per uid, so every request for a uid shares the same cells, and
 * wraps storages in cell or stack controllers, including composites over several. It also keeps
 * one LongEntry per uid. Save writes each cached storage as parallel arrays of thing uids and
 * quantities, plus the entries; Load rebuilds storages at their saved sizes and refills their
 * cells.
 */
using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using Save.Models;
using Survival.Models;
using Things.Models;

namespace Containers.Controllers
{
    public class ContainersFactory
    {
        private readonly Items _items;
        private readonly Dictionary<string, Storage> _storages = new Dictionary<string, Storage>();
        private readonly Dictionary<string, LongEntry> _entries = new Dictionary<string, LongEntry>();

        public ContainersFactory(Items items)
        {
            _items = items;
        }

        public IStorage Container(Storage.Settings settings)
        {
            // Size applies only when the uid is first created; later calls return the existing
            // storage at its current size.
            return Get(settings.Uid, settings.Size);
        }

        public IStorage Container(string uid, int size)
        {
            return Get(uid, size);
        }

        public CellContainer Cell(Storage.Settings settings)
        {
            // Each call makes a new controller, but over the shared cached storage.
            return new CellContainer(Container(settings), _items);
        }

        public CellContainer Cell(IStorage storage)
        {
            return new CellContainer(storage, _items);
        }

        public StackContainer Stack(Storage.Settings settings)
        {
            return new StackContainer(Container(settings), _items);
        }

        public StackContainer SuperStack(Storage.Settings first, Storage.Settings second)
        {
            return new StackContainer(new CompositeStorage(Container(first), Container(second)), _items);
        }

        public CellContainer MultyCell(Storage.Settings first, Storage.Settings second, Storage.Settings third)
        {
            return new CellContainer(new CompositeStorage(Container(first), Container(second), Container(third)), _items);
        }

        public LongEntry Entry(string uid, LongEntry template)
        {
            LongEntry entry;
            if (!_entries.TryGetValue(uid, out entry))
            {
                // The new entry copies the template's key and value, so later changes don't reach
                // the template; an existing entry is returned as is and the template is ignored.
                entry = new LongEntry { Key = template.Key, Value = template.Value };
                _entries.Add(uid, entry);
            }

            return entry;
        }

        public void RemoveContainer(string uid)
        {
            // The next request for this uid creates a fresh empty storage, and Save no longer
            // includes the old one; entries are kept.
            _storages.Remove(uid);
        }

        public void RemoveAllContainers()
        {
            _storages.Clear();
            _entries.Clear();
        }

        public void ResizeBackpack(int size)
        {
            // Has no effect until a storage with this uid has been created.
            ResizeStorage("Backpack", size);
        }

        public void ResizeStorage(string uid, int size)
        {
            Storage storage;
            if (_storages.TryGetValue(uid, out storage))
            {
                storage.Resize(size);
            }
        }

        public void Save(PlayerJson player)
        {
            // Empty cells save a null uid and a quantity of 0; durability is not saved.
            player.Containers = _storages.Values.Select(s => new StorageJson
            {
                Uid = s.Uid,
                Things = s.Cells.Select(c => c.IsEmpty() ? null : c.Thing.Uid.Uid).ToArray(),
                Quantities = s.Cells.Select(c => c.IsEmpty() ? 0 : c.Quantity).ToArray()
            }).ToList();
            player.UidEntries = _entries.Keys.ToArray();
            player.Entries = _entries.Values.ToArray();
        }

        public void Load(PlayerJson player)
        {
            if (player.Containers != null)
            {
                foreach (var json in player.Containers)
                {
                    // The saved cell count sets the size, and Resize also fits an already existing
                    // storage to it.
                    var storage = Get(json.Uid, json.Things.Length);
                    storage.Resize(json.Things.Length);
                    for (var i = 0; i < json.Things.Length; i++)
                    {
                        // Durability is reset to 0 on load; Quantities must have at least as many
                        // entries as Things.
                        storage.Cells[i].Set(_items.Get(json.Things[i]), json.Quantities[i], 0f);
                    }
                }
            }

            if (player.UidEntries != null && player.Entries != null)
            {
                for (var i = 0; i < player.UidEntries.Length; i++)
                {
                    // Keys and entries pair by index; a missing entry is created from the saved
                    // one, and an existing one just takes its value.
                    Entry(player.UidEntries[i], player.Entries[i]).Value = player.Entries[i].Value;
                }
            }
        }

        private Storage Get(string uid, int size)
        {
            Storage storage;
            if (!_storages.TryGetValue(uid, out storage))
            {
                storage = new Storage(new Storage.Settings { Uid = uid, Size = size });
                _storages.Add(uid, storage);
            }

            return storage;
        }
    }
}
