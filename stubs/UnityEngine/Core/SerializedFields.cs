// Stand-in for the Unity engine (the serializer's field rules): which fields Unity serializes, Instantiate's field copy, and blank placeholders for null serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private const int MaxDepth = 6;
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> _copyFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> _gameFields = new Dictionary<Type, FieldInfo[]>();

        private static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        private static bool IsCore(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);

        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) &&
            IsSerializable(f.FieldType);

        internal static bool IsSerializable(Type t)
        {
            // Any value type passes here, and so do nested lists and jagged arrays, unlike Unity,
            // which serializes only primitives, enums, its own structs and custom structs marked
            // Serializable, and no collection of collections.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            return IsPlain(t);
        }

        internal static bool IsPlain(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) &&
            !typeof(YieldInstruction).IsAssignableFrom(t) &&
            (IsEngine(t) || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))) &&
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        private static FieldInfo[] CopyFieldsOf(Type type)
        {
            if (!_copyFields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsCore(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        if (IsEngine(t) ? !f.IsInitOnly && IsSerializable(f.FieldType) : IsSerializedField(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = _copyFields[type] = list.ToArray();
            }
            return fields;
        }

        internal static FieldInfo[] GameFieldsOf(Type type)
        {
            if (!_gameFields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsEngine(t) && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        if (IsSerializedField(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = _gameFields[type] = list.ToArray();
            }
            return fields;
        }

        #region Instantiate copy

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in CopyFieldsOf(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth));
                }
                return copy;
            }
            if (IsPlain(t) && depth < 10)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        #endregion

        #region Placeholders

        internal static void FillComponent(Component c)
        {
            if (World.FillDepth < MaxDepth)
            {
                bool prefabs = c.GetType().IsDefined(typeof(UnityPlayer.PrefabFieldsAttribute), true);
                if (prefabs)
                {
                    UnityPlayer.Assets.Populate(c);
                }
                Fill(c, prefabs ? null : c.transform, World.FillDepth);
            }
        }

        internal static void Prepare(ScriptableObject so)
        {
            if (so._filled)
            {
                return;
            }
            so._filled = true;
            Fill(so, null, 0);
            World.SendAssetMessages(so);
        }

        private static void Fill(object target, Transform owner, int depth)
        {
            foreach (FieldInfo f in GameFieldsOf(target.GetType()))
            {
                object value = f.GetValue(target);
                if (value == null)
                {
                    value = Make(f.FieldType, f.Name, owner, depth);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
                else
                {
                    Visit(value, owner, depth);
                }
            }
        }

        private static void Visit(object value, Transform owner, int depth)
        {
            if (value is ScriptableObject so)
            {
                Prepare(so);
            }
            else if (value is IList list && !(value is Object))
            {
                foreach (object item in list)
                {
                    if (item is ScriptableObject || (item != null && IsPlain(item.GetType())))
                    {
                        Visit(item, owner, depth);
                    }
                }
            }
            else if (!(value is Object) && IsPlain(value.GetType()) && depth < MaxDepth)
            {
                Fill(value, owner, depth + 1);
            }
        }

        /// <summary>
        /// Unity leaves an unassigned object reference null; here a GameObject or Component field
        /// gets a new child object, a ScriptableObject field an asset from Assets, and another
        /// Object field a new instance when it has a public parameterless constructor, so game code
        /// reading such fields finds live objects instead of null.
        /// </summary>
        private static object Make(Type t, string name, Transform owner, int depth)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(t);
            }
            if (t.IsAbstract || t.IsInterface)
            {
                return null;
            }
            if (t == typeof(GameObject))
            {
                return depth < MaxDepth ? NewChild(name, owner) : null;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (depth >= MaxDepth)
                {
                    return null;
                }
                GameObject go = NewChild(name, owner);
                int saved = World.FillDepth;
                World.FillDepth = depth + 1;
                try
                {
                    return go.AddComponent(t);
                }
                finally
                {
                    World.FillDepth = saved;
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                return UnityPlayer.Assets.Get(t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
            }
            if (IsPlain(t) && depth < MaxDepth)
            {
                object value = Activator.CreateInstance(t, true);
                Fill(value, owner, depth + 1);
                return value;
            }
            return null;
        }

        // Prefab data is mostly the game's UI, whose objects all carry a RectTransform.
        private static GameObject NewChild(string name, Transform owner)
        {
            if (owner == null)
            {
                World.AssetMode++;
                try
                {
                    var prefab = new GameObject(name);
                    prefab.AddComponent<RectTransform>();
                    return prefab;
                }
                finally
                {
                    World.AssetMode--;
                }
            }
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(owner, false);
            return go;
        }

        #endregion
    }
}
