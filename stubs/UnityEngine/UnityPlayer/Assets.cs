// Stand-in for the Unity engine (the player's loaded ScriptableObject assets): one shared instance per type, read from Data/<Type.FullName>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace UnityPlayer
{
    /// <summary>
    /// Fills ScriptableObjects and components from JSON with Newtonsoft.Json. Only fields that
    /// SerializedFields accepts are read, walking from the type up to the Unity base classes, and a
    /// derived field shadows a base field of the same name. A field whose element type is a Unity
    /// object other than a ScriptableObject is read by name through NamedAsset. For a Component or
    /// GameObject, PrefabData builds a hierarchy instead. Get caches each type's instance before
    /// filling it, and Clear empties that cache.
    /// </summary>
    public static class Assets
    {
        private sealed class UnityFields : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var result = new List<JsonProperty>();
                var names = new HashSet<string>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                        bool named = typeof(UnityEngine.Object).IsAssignableFrom(e) && !typeof(ScriptableObject).IsAssignableFrom(e);
                        if (!SerializedFields.IsSerializedField(f) || !names.Add(f.Name))
                        {
                            continue;
                        }
                        JsonProperty p = base.CreateProperty(f, memberSerialization);
                        p.Readable = true;
                        p.Writable = true;
                        JsonConverter converter = !named ? null
                            : typeof(Component).IsAssignableFrom(e) || e == typeof(GameObject) ? PrefabData.Instance : NamedAsset.Instance;
                        if (converter != null && e == f.FieldType)
                        {
                            p.Converter = converter;
                        }
                        else if (converter != null)
                        {
                            p.ItemConverter = converter;
                        }
                        result.Add(p);
                    }
                }
                return result;
            }
        }

        // An asset such as a Sprite or AudioClip is given in data by its name: "icon": "axe".
        private sealed class NamedAsset : JsonConverter
        {
            internal static readonly NamedAsset Instance = new NamedAsset();

            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType) => true;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType != JsonToken.String || objectType.IsAbstract)
                {
                    reader.Skip();
                    return null;
                }
                // Makes a new, empty object of the field's type that carries only the name, where
                // a Unity reference gives the project asset with its content. A non-string value,
                // or an abstract field type such as an abstract texture base, gives null.
                var asset = (UnityEngine.Object)Activator.CreateInstance(objectType, true);
                asset.name = (string)reader.Value;
                return asset;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }

        // A prefab is given in data by its name, components (full type names) and children:
        // "prefab": { "name": "Shark", "components": ["UnityEngine.BoxCollider"], "children": [ ... ], "active": false, "layer": "Enemy", "tag": "Enemy", "position": {"x": 1} };
        // inside a prefab, a field given as a name ("_button": "_showButton") is that object of the prefab.
        private sealed class PrefabData : JsonConverter
        {
            internal static readonly PrefabData Instance = new PrefabData();

            // A prefab given in a component's field inside a prefab is that component's child, as a placeholder is,
            // unless it is marked "asset": true, a prefab of the project that the field refers to, outside the hierarchy.
            private static Transform _owner;

            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType) => true;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String && _owner != null && _owner.Find((string)reader.Value) is Transform named)
                {
                    // A name refers to an object already in the prefab, as a Unity prefab links two components of one object.
                    Discard(existingValue);
                    return objectType == typeof(GameObject) ? named.gameObject : (object)(named.GetComponent(objectType) ?? named.gameObject.AddComponent(objectType));
                }
                if (reader.TokenType != JsonToken.StartObject)
                {
                    reader.Skip();
                    return null;
                }
                World.AssetMode++;
                try
                {
                    var data = Newtonsoft.Json.Linq.JObject.Load(reader);
                    GameObject go = Build(data, serializer);
                    if ((bool?)data["asset"] != true)
                    {
                        go.transform.SetParent(_owner, false);
                    }
                    Discard(existingValue);
                    return objectType == typeof(GameObject) ? go : (object)(go.GetComponent(objectType) ?? go.AddComponent(objectType));
                }
                finally
                {
                    World.AssetMode--;
                }
            }

            private static void Discard(object existingValue)
            {
                GameObject placeholder = existingValue is Component c ? c.gameObject : existingValue as GameObject;
                if (_owner != null && placeholder != null && placeholder.transform.parent == _owner)
                {
                    placeholder.transform.SetParent(null, false);
                    UnityEngine.Object.Destroy(placeholder);
                }
            }

            // A component is its full type name, or an object with "type" and the values of its serialized fields.
            private static GameObject Build(Newtonsoft.Json.Linq.JObject data, JsonSerializer serializer)
            {
                var go = new GameObject((string)data["name"] ?? "Prefab");
                foreach (var component in data["components"] ?? new Newtonsoft.Json.Linq.JArray())
                {
                    if (component is Newtonsoft.Json.Linq.JObject fields)
                    {
                        Component added = go.AddComponent(FindType((string)fields["type"]));
                        fields.Remove("type");
                        Transform owner = _owner;
                        _owner = go.transform;
                        serializer.Populate(fields.CreateReader(), added);
                        _owner = owner;
                    }
                    else
                    {
                        go.AddComponent(FindType((string)component));
                    }
                }
                foreach (var child in data["children"] ?? new Newtonsoft.Json.Linq.JArray())
                {
                    Build((Newtonsoft.Json.Linq.JObject)child, serializer).transform.SetParent(go.transform, false);
                }
                if (data["position"] != null)
                {
                    go.transform.localPosition = data["position"].ToObject<Vector3>(serializer);
                }
                go.SetActive((bool?)data["active"] ?? true);
                if (data["layer"] != null)
                {
                    go.layer = LayerMask.NameToLayer((string)data["layer"]);
                }
                if (data["tag"] != null)
                {
                    go.tag = (string)data["tag"];
                }
                return go;
            }

            private static Type FindType(string name)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(name);
                    if (type != null)
                    {
                        return type;
                    }
                }
                throw new JsonException("Unknown component type " + name);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }

        private static readonly Dictionary<Type, ScriptableObject> _cache = new Dictionary<Type, ScriptableObject>();

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        public static T Get<T>() where T : ScriptableObject => (T)Get(typeof(T));

        public static ScriptableObject Get(Type type)
        {
            if (_cache.TryGetValue(type, out ScriptableObject asset))
            {
                return asset;
            }
            asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = type.Name;
            _cache[type] = asset;
            string path = Path.Combine(AppContext.BaseDirectory, "Data", type.FullName + ".json");
            if (File.Exists(path))
            {
                // JSON members with no matching field are passed over, and fields absent from the
                // file keep their initializers. Because of Replace, listed collections and objects
                // are built anew rather than merged into existing ones.
                JsonConvert.PopulateObject(File.ReadAllText(path), asset, Settings);
            }
            SerializedFields.Prepare(asset);
            return asset;
        }

        // A component with prefab fields (an installer, or a scene object the start names) reads them from Data/<Type.FullName>.json, as its scene would give them.
        public static void Populate(Component component)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Data", component.GetType().FullName + ".json");
            if (File.Exists(path))
            {
                JsonConvert.PopulateObject(File.ReadAllText(path), component, Settings);
            }
        }

        internal static void Clear() => _cache.Clear();
    }
}
