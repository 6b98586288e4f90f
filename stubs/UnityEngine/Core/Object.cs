// Stand-in for the Unity engine (UnityEngine.Object): ids, names, fake null after Destroy, Instantiate and scene-wide lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastId;

        internal int _id = ++_lastId;
        internal string _name = "";
        internal bool _destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject._name : _name;
            set
            {
                if (this is Component c)
                {
                    c.gameObject._name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => _id;

        internal static bool IsAlive(Object o) => (object)o != null && !o._destroyed;

        public static implicit operator bool(Object o) => IsAlive(o);

        public static bool operator ==(Object a, Object b)
        {
            bool aa = IsAlive(a), ba = IsAlive(b);
            return aa && ba ? ReferenceEquals(a, b) : aa == ba;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Compares references only, so a destroyed object's Equals(null) is false here, unlike
        /// Unity, where Equals uses the same destroyed-counts-as-null test as ==.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => _id;

        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => World.Destroy(obj);

        public static void DontDestroyOnLoad(Object target) => World.DontDestroyOnLoad(target);

        public static Object Instantiate(Object original) => World.Instantiate(original, null, false, null, default);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            World.Instantiate(original, parent, instantiateInWorldSpace, null, default);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)World.Instantiate(original, parent, worldPositionStays, null, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)World.Instantiate(original, parent, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in World.FindObjects(type))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (Object o in World.FindObjects(typeof(T)))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy._id = ++_lastId;
            copy._name = _name + "(Clone)";
            return copy;
        }
    }
}
