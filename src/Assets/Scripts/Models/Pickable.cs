/*
 * Holds inspector data for a fixed pickable: its name (used as the uid), an icon key, a special
 * flag and the item entries it always yields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Models
{
    [System.Serializable]
    public class Pickable : IPickable
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        private string _icon;

        [SerializeField]
        private bool _special;

        [SerializeField]
        private ItemEntry[] _items;

        public string Icon { get { return _icon; } }

        /// <summary>
        /// The uid is the serialized name field.
        /// </summary>
        public string Uid { get { return _name; } }

        public bool Special { get { return _special; } }

        public IEnumerable<IItemEntry> GetEntries()
        {
            // Returns the serialized array itself, so callers get the same ItemEntry objects on
            // each call.
            return _items;
        }
    }
}
