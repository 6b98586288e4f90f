// Stand-in for the Unity engine (UnityEngine.GameObject): components, active state, tags, layers, scene membership and lookups.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal SceneData _scene;
        internal bool _dying;
        private Transform _transform;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            _name = name;
            _scene = World.CurrentScene;
            _transform = new Transform { _gameObject = this };
            _components.Add(_transform);
            World.Objects.Add(this);
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public int layer { get; set; }

        /// <summary>
        /// Any string is stored here; Unity throws when the tag is not defined in its tag list.
        /// </summary>
        public string tag
        {
            get => _tag;
            set => _tag = value;
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => !_destroyed && !_dying && ActiveChain && !RootScene.IsAsset;

        internal bool ActiveChain => _activeSelf && (_transform._parent == null || _transform._parent._gameObject.ActiveChain);

        internal SceneData RootScene => _transform._parent == null ? _scene : _transform._parent._gameObject.RootScene;

        public Scene scene => new Scene(RootScene);

        public bool CompareTag(string tag) => _tag == tag;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            World.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(_transform))
                {
                    ReplaceTransform((Transform)Activator.CreateInstance(componentType, true));
                }
                return _transform;
            }
            if (componentType.IsAbstract)
            {
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type t in rc.Types)
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            AddExisting(c);
            SerializedFields.FillComponent(c);
            if (c is MonoBehaviour m)
            {
                World.Sync(m);
            }
            return c;
        }

        internal void AddExisting(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour m)
            {
                World.AddBehaviour(m);
            }
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = _transform;
            t._gameObject = this;
            t._localPosition = old._localPosition;
            t._localRotation = old._localRotation;
            t._localScale = old._localScale;
            t._parent = old._parent;
            t._children.AddRange(old._children);
            foreach (Transform child in t._children)
            {
                child._parent = t;
            }
            if (old._parent != null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = t;
            }
            old._destroyed = true;
            _components[0] = t;
            _transform = t;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(typeof(T), includeInactive, result);
            return result.ToArray();
        }

        private void Collect<T>(Type type, bool includeInactive, List<T> result)
        {
            if (_destroyed || (!includeInactive && !ActiveChain))
            {
                return;
            }
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    result.Add((T)(object)c);
                }
            }
            foreach (Transform child in _transform._children)
            {
                child._gameObject.Collect(type, includeInactive, result);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in World.LoadedObjects())
            {
                if (go.activeInHierarchy && (name.Contains('/') ? World.Path(go) == name.TrimStart('/') : go._name == name))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// An undefined tag just gives an empty array here, and FindGameObjectWithTag null, unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var result = new List<GameObject>();
            foreach (GameObject go in World.LoadedObjects())
            {
                if (go.activeInHierarchy && go._tag == tag)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }
}
