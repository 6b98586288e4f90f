/*
 * Fixed-size list of cells with a change event. Resizing keeps existing cells by index and then
 * fires the event; Clear resets every cell and then fires it.
 */
using System;
using System.Linq;

namespace Containers.Models
{
    public class Storage : IStorage
    {
        [Serializable]
        public class Settings
        {
            public string Uid;
            public int Size;
            public bool Resizable;
        }

        /// <summary>
        /// Starts with an empty handler, so invoking it never hits a null delegate, even after
        /// every listener has been removed.
        /// </summary>
        private event Action _changed = () => { };

        public Storage(Settings settings)
        {
            Uid = settings.Uid;
            Cells = new Cell[0];
            Resize(settings.Size);
        }

        public string Uid { get; }

        public Cell[] Cells { get; private set; }

        public int Length
        {
            get { return Cells.Length; }
        }

        public Cell Selected
        {
            get { return Cells.FirstOrDefault(c => c.Selected); }
        }

        public void Resize(int size)
        {
            // Growing from 3 to 5 keeps cells 0..2 and adds two new ones; shrinking drops cells
            // from the end. A negative size makes this array allocation throw.
            var cells = new Cell[size];
            for (var i = 0; i < size; i++)
            {
                cells[i] = i < Cells.Length ? Cells[i] : new Cell();
            }

            Cells = cells;
            _changed();
        }

        public void ResizeOnDelta(int delta)
        {
            Resize(Cells.Length + delta);
        }

        public void Listen(Action callback)
        {
            _changed += callback;
        }

        public void Unlisten(Action callback)
        {
            _changed -= callback;
        }

        public void Fire()
        {
            _changed();
        }

        public void Clear()
        {
            foreach (var cell in Cells)
            {
                cell.Reset();
            }

            Fire();
        }
    }
}
