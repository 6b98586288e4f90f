/*
 * Presents several storages as one, in the order they were given. Cells, length and selection are
 * combined from the parts, and listen, fire and clear calls are passed to every part.
 */
using System;
using System.Linq;

namespace Containers.Models
{
    public class CompositeStorage : IStorage
    {
        private readonly IStorage[] _parts;

        public CompositeStorage(params IStorage[] parts)
        {
            _parts = parts;
            // The part uids are joined with '+', so parts 'a' and 'b' give 'a+b'.
            Uid = string.Join("+", parts.Select(p => p.Uid));
        }

        public string Uid { get; }

        public Cell[] Cells
        {
            // Builds a new concatenated array on every read.
            get { return _parts.SelectMany(p => p.Cells).ToArray(); }
        }

        public int Length
        {
            get { return _parts.Sum(p => p.Length); }
        }

        public Cell Selected
        {
            get { return _parts.Select(p => p.Selected).FirstOrDefault(c => c != null); }
        }

        public void Listen(Action callback)
        {
            foreach (var part in _parts)
            {
                part.Listen(callback);
            }
        }

        public void Unlisten(Action callback)
        {
            foreach (var part in _parts)
            {
                part.Unlisten(callback);
            }
        }

        /// <summary>
        /// A callback registered through Listen is attached to every part, so Fire runs it once per
        /// part.
        /// </summary>
        public void Fire()
        {
            foreach (var part in _parts)
            {
                part.Fire();
            }
        }

        public void Clear()
        {
            foreach (var part in _parts)
            {
                part.Clear();
            }
        }
    }
}
