/*
 * Keeps a building's placed sections in lists keyed by their Z layer, so a position lookup scans
 * only that layer's list. Callers add and remove sections, ask whether a grid cell with a given
 * orientation is free, test for a Ground-oriented neighbour, and collect sections by orientation.
 * Registered listeners run only when the two-argument Add is called with notify set to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Construct.Model
{
    public class Building
    {
        private readonly Coordinates _coordinates;
        /// <summary>
        /// Layers are added on demand and never dropped, so a layer emptied by Remove keeps an
        /// empty list.
        /// </summary>
        private readonly Dictionary<int, List<Section>> _sections = new Dictionary<int, List<Section>>();
        private readonly List<Action<Section>> _listeners = new List<Action<Section>>();

        public Building(Coordinates coordinates)
        {
            _coordinates = coordinates;
        }

        /// <summary>
        /// Stores the section without checking whether its cell is taken and never notifies
        /// listeners.
        /// </summary>
        public void Add(Section section)
        {
            if (_sections.ContainsKey(section.Z))
                _sections[section.Z].Add(section);
            else
                _sections.Add(section.Z, new List<Section> {section});
        }

        /// <summary>
        /// A call passing only a section binds to the void overload above, so notify must be given
        /// explicitly to reach this one.
        /// </summary>
        public Section Add(Section section, bool notify = false)
        {
            Add(section);

            // Listeners run after the section is stored, so they already see it as occupying its
            // cell.
            if (notify)
                Fire(section);

            return section;
        }

        public void Listen(Action<Section> onAdd)
        {
            if (!_listeners.Contains(onAdd))
                _listeners.Add(onAdd);
        }

        public void Unlisten(Action<Section> onAdd)
        {
            if (_listeners.Contains(onAdd))
                _listeners.Remove(onAdd);
        }

        private void Fire(Section section)
        {
            // A listener that calls Listen or Unlisten from here changes the list during the
            // foreach, which throws.
            foreach (var onAdd in _listeners)
                onAdd(section);
        }

        public bool IsEmpty(Vector3 position, Air orientation)
        {
            var local = _coordinates.ToGrid(position);

            var hasSpace = false;

            if (_sections.ContainsKey(local.Z))
                hasSpace = _sections[local.Z].Any(s => s.X == local.X && s.Y == local.Y && s.Z == local.Z && s.Orientation == orientation);

            // Any negative layer reports not empty, e.g. a grid Z of -1 returns false even with no
            // sections.
            return local.Z >= 0 && !hasSpace;
        }

        public bool IsGroundConnected(Location local, Air orientation)
        {
            var connected = false;

            // Neighbours two cells away along X and Y on the same layer; for (4,6,0) these are
            // (6,6), (2,6), (4,8) and (4,4).
            Location[] checkOrientation =
            {
                new Location(local.X + 2, local.Y, local.Z),
                new Location(local.X - 2, local.Y, local.Z),
                new Location(local.X, local.Y + 2, local.Z),
                new Location(local.X, local.Y - 2, local.Z)
            };

            foreach (var pos in checkOrientation)
                if (_sections.ContainsKey(pos.Z))
                {
                    var s = _sections[pos.Z].FindAll(z => (z.X == pos.X) && (z.Y == pos.Y) && (z.Z == pos.Z));

                    if (s.FindAll(z => (z.Orientation == Air.Ground)).Count > 0)
                        connected = true;
                }

            return connected;
        }

        /// <summary>
        /// Returns true with a null section when free, otherwise false with the section found
        /// there.
        /// </summary>
        public bool IsEmpty(SectionChild child, out Section section)
        {
            var hasSpace = false;
            section = null;

            if (_sections.ContainsKey(child.Z))
                section = _sections[child.Z].Find(s => s.X == child.X && s.Y == child.Y && s.Z == child.Z && s.Orientation == child.Orientation);

            if (section == null)
                hasSpace = true;

            return hasSpace;
        }

        public bool IsEmpty(SectionChild child, SectionChild section)
        {
            var hasSpace = true;

            if (_sections.ContainsKey(child.Z))
                return (_sections[child.Z].Find(s => s.X == child.X && s.Y == child.Y && s.Z == child.Z && s.Orientation == child.Orientation) == null);

            return hasSpace;
        }

        public void DebugConstructions()
        {
            foreach (var obj in _sections)
            foreach (var sec in obj.Value)
            {
                var row = $"x: {sec.X} y: {sec.Y} z: {sec.Z} element: {sec.Element}";

                Debug.Log(row);
            }
        }

        /// <summary>
        /// Results follow dictionary enumeration order, then insertion order within each layer.
        /// </summary>
        public Section[] GetSectionsByAir(Air air)
        {
            var result = new List<Section>();

            foreach (var obj in _sections)
            foreach (var sec in obj.Value)
                if (sec.Orientation == air)
                    result.Add(sec);

            return result.ToArray();
        }

        public void Remove(Section section)
        {
            // List.Remove drops only the first entry equal to the section.
            if (_sections.ContainsKey(section.Z))
                _sections[section.Z].Remove(section);
        }
    }
}
