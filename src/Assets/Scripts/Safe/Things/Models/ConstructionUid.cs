/*
 * Wraps a string identifier so that construction uids compare by value. Equality, the == and !=
 * operators and the hash all follow the wrapped string, and ToString returns it unchanged. The
 * private field is serialized so Unity can store the value.
 */
using System;

namespace Things.Models
{
    [Serializable]
    public class ConstructionUid
    {
        [UnityEngine.SerializeField] private string _uid;

        public ConstructionUid(string value)
        {
            _uid = value;
        }

        public string Uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        #region Equals

        public bool Equals(ConstructionUid other)
        {
            return _uid == other._uid;
        }

        public bool Is(ConstructionUid other)
        {
            return _uid == other._uid;
        }

        public bool Is(string other)
        {
            return _uid == other;
        }

        public override string ToString()
        {
            return _uid;
        }

        public static bool operator ==(ConstructionUid a, ConstructionUid b)
        {
            // Two null references are equal and a single null is unequal, so a.Is(b) only runs
            // when both sides are present.
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.Is(b));
        }

        public static bool operator !=(ConstructionUid a, ConstructionUid b)
        {
            return !(a == b);
        }

        #endregion

        public override bool Equals(object obj)
        {
            return !ReferenceEquals(null, obj) && (obj is ConstructionUid && Equals((ConstructionUid) obj));
        }

        public override int GetHashCode()
        {
            // A null uid hashes to 0, consistent with two null-valued uids comparing equal through
            // Is.
            return _uid != null ? _uid.GetHashCode() : 0;
        }
    }
}
