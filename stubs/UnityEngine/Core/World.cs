// Stand-in for the Unity engine (the native object registry and player loop behind UnityEngine): objects, life cycle, coroutines, invokes, destroys, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every live object, behaviour, coroutine and pending invoke in static lists and drives
    /// them one simulated frame per Frame call. Behaviours stay sorted by DefaultExecutionOrder,
    /// then by _id. Sync fires Awake, OnEnable and OnDisable from activeInHierarchy and the enabled
    /// flag, and a scene build holds Awake back until the whole scene exists. Destroy only queues
    /// objects, and ProcessDestroys removes them after LateUpdate and end-of-frame coroutines. A
    /// scene load requested during a frame waits until that frame is over, then replaces every root
    /// object outside DontDestroyOnLoad.
    /// </summary>
    internal static class World
    {
        private enum Msg
        {
            Awake,
            OnEnable,
            Start,
            Update,
            LateUpdate,
            FixedUpdate,
            OnDisable,
            OnDestroy
        }

        private enum Phase
        {
            Fixed,
            Normal,
            End
        }

        private sealed class InvokeEntry
        {
            internal MonoBehaviour Owner;
            internal MethodInfo Method;
            internal double Next;
            internal float Rate;
        }

        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<string> SceneNames = new List<string>();
        internal static readonly Dictionary<string, Action> SceneBuilds = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> PendingAsync = new List<AsyncOperation>();
        internal static readonly SceneData DontDestroy = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true };
        private static readonly SceneData AssetScene = new SceneData { Name = "", BuildIndex = -1, IsAsset = true };
        internal static SceneData ActiveScene = new SceneData { Name = "", BuildIndex = -1, Loaded = true };
        internal static string PendingLoad;
        internal static bool InFrame;
        internal static int FillDepth;
        internal static int AssetMode;

        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly List<MonoBehaviour> _deferred = new List<MonoBehaviour>();
        private static readonly Dictionary<Type, MethodInfo[]> _messages = new Dictionary<Type, MethodInfo[]>();
        private static readonly Dictionary<Type, int> _orders = new Dictionary<Type, int>();
        private static int _deferring;
        private static bool _loading;
        private static double _time;
        private static double _unscaledTime;

        internal static SceneData CurrentScene => AssetMode > 0 ? AssetScene : ActiveScene;

        #region Messages

        private static MethodInfo FindMethod(Type type, string name, int args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        private static object Call(Object target, Msg msg)
        {
            Type type = target.GetType();
            if (!_messages.TryGetValue(type, out MethodInfo[] methods))
            {
                methods = new MethodInfo[8];
                for (int i = 0; i < methods.Length; i++)
                {
                    methods[i] = FindMethod(type, ((Msg)i).ToString(), 0);
                }
                _messages[type] = methods;
            }
            MethodInfo method = methods[(int)msg];
            return method == null ? null : Invoke(target, method, null);
        }

        private static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void SendAssetMessages(ScriptableObject so)
        {
            Call(so, Msg.Awake);
            Call(so, Msg.OnEnable);
        }

        #endregion

        #region Life cycle

        private static int Order(Type type)
        {
            if (!_orders.TryGetValue(type, out int order))
            {
                order = type.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
                _orders[type] = order;
            }
            return order;
        }

        private static int Compare(MonoBehaviour a, MonoBehaviour b)
        {
            int c = Order(a.GetType()).CompareTo(Order(b.GetType()));
            return c != 0 ? c : a._id.CompareTo(b._id);
        }

        internal static void AddBehaviour(MonoBehaviour m)
        {
            int i = _behaviours.Count;
            while (i > 0 && Compare(_behaviours[i - 1], m) > 0)
            {
                i--;
            }
            _behaviours.Insert(i, m);
        }

        internal static void Sync(MonoBehaviour m)
        {
            if (m._destroyed)
            {
                return;
            }
            GameObject go = m._gameObject;
            bool active = go.activeInHierarchy;
            if (!m._awoken)
            {
                if (!active)
                {
                    return;
                }
                if (_deferring > 0)
                {
                    if (!m._queued)
                    {
                        m._queued = true;
                        _deferred.Add(m);
                    }
                    return;
                }
                m._awoken = true;
                Call(m, Msg.Awake);
                if (m._destroyed)
                {
                    return;
                }
                active = go.activeInHierarchy;
            }
            bool want = active && m._enabled;
            if (want && !m._onEnabled)
            {
                m._onEnabled = true;
                Call(m, Msg.OnEnable);
            }
            else if (!want && m._onEnabled)
            {
                m._onEnabled = false;
                Call(m, Msg.OnDisable);
            }
            if (!active)
            {
                StopCoroutines(m);
            }
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour m)
                {
                    Sync(m);
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                SyncTree(child._gameObject);
            }
        }

        private static void FlushDeferred()
        {
            var list = new List<MonoBehaviour>(_deferred);
            _deferred.Clear();
            list.Sort(Compare);
            foreach (MonoBehaviour m in list)
            {
                m._queued = false;
                Sync(m);
            }
        }

        private static void Each(Msg msg)
        {
            foreach (MonoBehaviour m in _behaviours.ToArray())
            {
                if (!m._destroyed && m._onEnabled && m._started)
                {
                    Call(m, msg);
                }
            }
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour m in _behaviours.ToArray())
                {
                    if (!m._destroyed && m._onEnabled && !m._started)
                    {
                        any = true;
                        m._started = true;
                        if (Call(m, Msg.Start) is IEnumerator routine)
                        {
                            StartCoroutine(m, routine);
                        }
                    }
                }
            }
        }

        #endregion

        #region Coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner._gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = owner, _routine = routine };
            c._stack.Push(routine);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            while (!c._done)
            {
                if (c._stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                IEnumerator e = c._stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(c);
                    return;
                }
                if (c._done)
                {
                    return;
                }
                if (!more)
                {
                    c._stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }
                c._wait = y;
                c._yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                {
                    c._until = Time.time + w._seconds;
                }
                else if (y is WaitForSecondsRealtime r)
                {
                    c._until = Time.realtimeSinceStartup + r._seconds;
                }
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c._done = true;
            _coroutines.Remove(c);
        }

        private static bool Ready(Coroutine c, Phase phase)
        {
            bool later = Time.frameCount > c._yieldFrame;
            switch (c._wait)
            {
                case WaitForEndOfFrame _:
                    return phase == Phase.End;
                case WaitForFixedUpdate _:
                    return phase == Phase.Fixed && later;
                case WaitForSeconds _:
                    return phase == Phase.Normal && later && Time.time >= c._until;
                case WaitForSecondsRealtime _:
                    return phase == Phase.Normal && later && Time.realtimeSinceStartup >= c._until;
                case Coroutine other:
                    return phase == Phase.Normal && other._done;
                case AsyncOperation op:
                    return phase == Phase.Normal && op.isDone;
                default:
                    return phase == Phase.Normal && later;
            }
        }

        private static void Resume(Phase phase)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (!c._done && Ready(c, phase))
                {
                    Step(c);
                }
            }
        }

        internal static void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                Finish(routine);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = _coroutines.Find(x => x._owner == owner && x._routine == routine);
            if (c != null)
            {
                Finish(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in _coroutines.FindAll(x => x._owner == owner))
            {
                Finish(c);
            }
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            MethodInfo method = FindMethod(owner.GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{methodName} couldn't be called.");
                return;
            }
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, Next = _time + time, Rate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner) => _invokes.RemoveAll(e => e.Owner == owner);

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in _invokes.ToArray())
            {
                while (_invokes.Contains(e) && _time >= e.Next)
                {
                    if (e.Owner._destroyed)
                    {
                        _invokes.Remove(e);
                        break;
                    }
                    Invoke(e.Owner, e.Method, null);
                    if (e.Rate <= 0f)
                    {
                        _invokes.Remove(e);
                    }
                    e.Next += e.Rate;
                }
            }
        }

        #endregion

        #region Objects

        internal static IEnumerable<GameObject> LoadedObjects()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go._destroyed && go.RootScene.Loaded)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in LoadedObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go._components.ToArray())
                {
                    if (!c._destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static string Path(GameObject go)
        {
            Transform p = go.transform._parent;
            return p == null ? go._name : Path(p._gameObject) + "/" + go._name;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?._gameObject;
            if (go != null)
            {
                while (go.transform._parent != null)
                {
                    go = go.transform._parent._gameObject;
                }
                go._scene = DontDestroy;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (Object.IsAlive(obj) && !_toDestroy.Contains(obj))
            {
                _toDestroy.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            // Destroying a Transform is silently ignored here, whereas Unity refuses it with an
            // error message.
            if (!Object.IsAlive(obj) || obj is Transform)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                DestroyComponents(new List<Component> { c });
                c._gameObject._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void DestroyTree(GameObject root)
        {
            var objects = new List<GameObject>();
            Gather(root, objects);
            var components = new List<Component>();
            foreach (GameObject go in objects)
            {
                go._dying = true;
                components.AddRange(go._components);
            }
            DestroyComponents(components);
            root.transform._parent?._children.Remove(root.transform);
            foreach (GameObject go in objects)
            {
                go._destroyed = true;
            }
            Objects.RemoveAll(o => o._destroyed);
        }

        private static void Gather(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform._children)
            {
                Gather(child._gameObject, into);
            }
        }

        private static void DestroyComponents(List<Component> components)
        {
            foreach (Component c in components)
            {
                if (c is MonoBehaviour m)
                {
                    if (m._onEnabled)
                    {
                        m._onEnabled = false;
                        Call(m, Msg.OnDisable);
                    }
                    StopCoroutines(m);
                }
            }
            foreach (Component c in components)
            {
                if (c is MonoBehaviour m && m._awoken)
                {
                    Call(m, Msg.OnDestroy);
                }
            }
            foreach (Component c in components)
            {
                c._destroyed = true;
                if (c is MonoBehaviour m)
                {
                    CancelInvoke(m);
                    _behaviours.Remove(m);
                }
            }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?._gameObject;
            if (source == null)
            {
                return original.CloneAsset();
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone._name = source._name + "(Clone)";
            clone._scene = ActiveScene;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && pair.Value is Component to)
                {
                    CopyComponent(from, to, map);
                }
            }
            Transform t = clone.transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation;
            }
            else if (worldPositionStays && parent != null)
            {
                Transform s = source.transform;
                t.position = s.position;
                t.rotation = s.rotation;
                Vector3 ls = s.lossyScale, ps = parent.lossyScale;
                t._localScale = new Vector3(ls.x / ps.x, ls.y / ps.y, ls.z / ps.z);
            }
            foreach (Object o in map.Values)
            {
                if (o is MonoBehaviour m)
                {
                    AddBehaviour(m);
                }
            }
            SyncTree(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source._name) { _activeSelf = source._activeSelf, tag = source.tag, layer = source.layer, hideFlags = source.hideFlags };
            if (source.transform is RectTransform)
            {
                go.ReplaceTransform(new RectTransform());
            }
            map[source] = go;
            map[source.transform] = go.transform;
            for (int i = 1; i < source._components.Count; i++)
            {
                Component c = source._components[i];
                if (!c._destroyed)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy._gameObject = go;
                    go._components.Add(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform._children)
            {
                Transform ct = CloneTree(child._gameObject, map).transform;
                ct._parent = go.transform;
                go.transform._children.Add(ct);
            }
            return go;
        }

        private static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform ft && to is Transform tt)
            {
                tt._localPosition = ft._localPosition;
                tt._localRotation = ft._localRotation;
                tt._localScale = ft._localScale;
            }
            if (from is Behaviour fb && to is Behaviour tb)
            {
                tb._enabled = fb._enabled;
            }
            SerializedFields.CopyFields(from, to, map, 0);
        }

        #endregion

        #region Frames and scenes

        internal static void Frame()
        {
            InFrame = true;
            try
            {
                // Each frame advances a fixed 1/30 s, scaled by timeScale for game time, instead
                // of measured wall-clock time as in Unity, and realtimeSinceStartup likewise grows
                // by exactly one step per frame.
                Time.frameCount++;
                Time.deltaTime = Time.Step * Time.timeScale;
                Time.unscaledDeltaTime = Time.Step;
                _behaviours.RemoveAll(m => m._destroyed);
                RunStarts();
                // FixedUpdate runs exactly once per frame here, even when timeScale is zero,
                // unlike Unity, which runs it zero or more times to match fixedDeltaTime and not
                // at all while time is paused.
                Each(Msg.FixedUpdate);
                Resume(Phase.Fixed);
                Physics.UpdateTriggers();
                Each(Msg.Update);
                RunInvokes();
                Resume(Phase.Normal);
                Each(Msg.LateUpdate);
                Resume(Phase.End);
                ProcessDestroys();
            }
            finally
            {
                InFrame = false;
            }
            foreach (AsyncOperation op in PendingAsync.ToArray())
            {
                if (op._frame < Time.frameCount)
                {
                    PendingAsync.Remove(op);
                    LoadScene(op._scene);
                    op.isDone = true;
                }
            }
            LoadPending();
            _time += Time.deltaTime;
            _unscaledTime += Time.Step;
            Time.time = (float)_time;
            Time.realtimeSinceStartup = (float)_unscaledTime;
        }

        private static void ProcessDestroys()
        {
            while (_toDestroy.Count > 0)
            {
                Object[] list = _toDestroy.ToArray();
                _toDestroy.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void LoadPending()
        {
            while (PendingLoad != null)
            {
                string name = PendingLoad;
                PendingLoad = null;
                LoadScene(name);
            }
        }

        internal static void RequestLoad(string name)
        {
            if (InFrame || _loading)
            {
                PendingLoad = name;
            }
            else
            {
                LoadScene(name);
                LoadPending();
            }
        }

        internal static void LoadScene(string name)
        {
            if (!SceneBuilds.TryGetValue(name, out Action build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            _loading = true;
            try
            {
                foreach (GameObject go in Objects.ToArray())
                {
                    if (!go._destroyed && go.transform._parent == null && go._scene != DontDestroy && !go._scene.IsAsset)
                    {
                        DestroyTree(go);
                    }
                }
                ActiveScene.Loaded = false;
                var scene = new SceneData { Name = name, BuildIndex = SceneNames.IndexOf(name), Loaded = true };
                ActiveScene = scene;
                _deferring++;
                try
                {
                    build();
                }
                finally
                {
                    _deferring--;
                }
                FlushDeferred();
                SceneManager.RaiseLoaded(new Scene(scene));
            }
            finally
            {
                _loading = false;
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go._destroyed && go.transform._parent == null)
                {
                    DestroyTree(go);
                }
            }
            Objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _toDestroy.Clear();
            _deferred.Clear();
            SceneNames.Clear();
            SceneBuilds.Clear();
            PendingAsync.Clear();
            PendingLoad = null;
            _deferring = 0;
            FillDepth = 0;
            AssetMode = 0;
            ActiveScene = new SceneData { Name = "", BuildIndex = -1, Loaded = true };
            SceneManager.ClearEvents();
            _time = 0;
            _unscaledTime = 0;
            Time.time = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.deltaTime = Time.Step;
            Time.unscaledDeltaTime = Time.Step;
        }

        #endregion
    }
}
