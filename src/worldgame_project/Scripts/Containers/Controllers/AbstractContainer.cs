/*
 * Base for containers that wrap an injected storage and item database and answer questions about
 * the storage's cells. It reports whether any cell holds a thing, the index of the first empty
 * cell, whether no cell is empty, and which cell is selected. Listener registration passes
 * straight through to the storage.
 */
using System;
using System.Linq;
using Containers.Models;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Containers.Controllers
{
    public abstract class AbstractContainer
    {
        public readonly IStorage Storage;

        protected readonly Items _database;

        [Inject]
        protected AbstractContainer(IStorage storage, Items database)
        {
            Storage = storage;
            _database = database;
        }

        public Cell Selected()
        {
            return Storage.Selected;
        }

        public bool Contains(ThingType value)
        {
            // Item.None never counts as contained, whatever the cells hold.
            return !value.Is(Item.None) && Storage.Cells.Any(t => t.Contains(value));
        }

        public bool Contains(string value)
        {
            // Null, empty and the literal text "null" are all treated as absent before any cell is
            // searched.
            return !string.IsNullOrEmpty(value)
                   && value != "null"
                   && Storage.Cells.Any(t => t.Contains(value));
        }

        public void Clear()
        {
            Storage.Clear();
        }

        /// <summary>
        /// Gives the position of the first empty cell in enumeration order, or -1 when every cell
        /// is filled or there are no cells.
        /// </summary>
        public int Empty()
        {
            int findIndex = -1;

            foreach (var cell in Storage.Cells)
            {
                findIndex++;
                if (cell.IsEmpty())
                {
                    return findIndex;
                }
            }

            return -1;
        }

        /// <summary>
        /// A storage with no cells counts as full.
        /// </summary>
        public bool Full()
        {
            foreach (var cell in Storage.Cells)
            {
                if (cell.IsEmpty())
                {
                    return false;
                }
            }

            return true;
        }

        public void Deselect()
        {
            // Only clears the current cell's flag; no other cell becomes selected.
            Cell selected = Storage.Selected;
            if (selected != null)
            {
                selected.Selected = false;
            }
        }

        public void Listen(Action callback)
        {
            Storage.Listen(callback);
        }

        public void Unlisten(Action callback)
        {
            Storage.Unlisten(callback);
        }
    }
}
