/*
 * Wraps a string uid as a serializable type identity, where two instances are equal exactly when
 * their uids match and the hash follows the uid, so instances work as dictionary keys; a null uid
 * hashes to 0.
 */
using System;
using UnityEngine;

namespace Things.Models
{
    [Serializable]
    public class ThingType
    {
        [SerializeField] private string _uid;

        private ThingType()
        {
        }

        public ThingType(string uid)
        {
            _uid = uid;
        }

        public string Uid
        {
            get { return _uid; }
        }

        /// <summary>
        /// A null other gives false, and two instances whose uids are both null count as the same
        /// type.
        /// </summary>
        public bool Is(ThingType other)
        {
            return other != null && _uid == other._uid;
        }

        public override bool Equals(object obj)
        {
            return obj is ThingType other && Is(other);
        }

        public override int GetHashCode()
        {
            return _uid != null ? _uid.GetHashCode() : 0;
        }

        public override string ToString()
        {
            return _uid;
        }
    }
}
