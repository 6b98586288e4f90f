// Replacement for Zenject: the dependency injection container (bindings, resolution, injection, prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
            | BindingFlags.DeclaredOnly;

        private readonly DiContainer _parent;
        private readonly Context _context;
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<object, object> _singletons = new Dictionary<object, object>();
        private readonly HashSet<object> _building = new HashSet<object>();
        private readonly HashSet<object> _injected = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private readonly List<object> _injectQueue = new List<object>();

        internal DiContainer(DiContainer parent, Context context)
        {
            _parent = parent;
            _context = context;
        }

        public Binder<TContract> Bind<TContract>()
        {
            return Add<TContract>(new[] { typeof(TContract) });
        }

        public Binder<T> BindInterfacesAndSelfTo<T>()
        {
            return Add<T>(typeof(T).GetInterfaces().Prepend(typeof(T)));
        }

        public Binder<T> BindInstance<T>(T instance)
        {
            return Bind<T>().FromInstance(instance);
        }

        /// <summary>
        /// In this stub a declared signal is only bound to itself as a cached instance, unlike
        /// Zenject, where DeclareSignal registers a signal declaration for the SignalBus and does
        /// not bind the signal type.
        /// </summary>
        public void DeclareSignal<T>()
        {
            Bind<T>().AsCached();
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            return Resolve(type, null, null, false, null);
        }

        public T ResolveId<T>(object id)
        {
            return (T)Resolve(typeof(T), id, null, false, null);
        }

        public void Inject(object instance)
        {
            _injected.Add(instance);
            var type = instance.GetType();
            var hierarchy = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                hierarchy.Insert(0, t);
            }

            // This stub sets the fields and properties of one type in the hierarchy and runs its
            // inject methods before it moves to the next, more derived type, so a base class's
            // inject method runs before the derived fields are filled. Zenject instead fills all
            // fields and properties first and only then calls the inject methods, base class
            // first.
            foreach (var t in hierarchy)
            {
                foreach (var field in t.GetFields(Members))
                {
                    var inject = field.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                    {
                        field.SetValue(instance, Resolve(field.FieldType, inject.Id, type, inject.Optional, field.GetValue(instance)));
                    }
                }

                foreach (var property in t.GetProperties(Members))
                {
                    var inject = property.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                    {
                        property.SetValue(instance, Resolve(property.PropertyType, inject.Id, type, inject.Optional, null));
                    }
                }

                foreach (var method in t.GetMethods(Members))
                {
                    if (method.IsDefined(typeof(InjectAttribute)))
                    {
                        method.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, ResolveParameters(method, type), null);
                    }
                }
            }
        }

        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
        }

        public GameObject InstantiatePrefab(Object prefab)
        {
            return InstantiatePrefab(prefab, _context is ProjectContext ? _context.transform : null);
        }

        public GameObject InstantiatePrefab(Object prefab, Transform parent)
        {
            var source = prefab as GameObject ?? ((Component)prefab).gameObject;
            var active = source.activeSelf;
            source.SetActive(false);
            var clone = Object.Instantiate(source, parent, false);
            source.SetActive(active);
            InjectGameObject(clone);
            clone.SetActive(active);
            return clone;
        }

        internal object Instantiate(Type type)
        {
            var instance = Construct(type);
            Inject(instance);
            return instance;
        }

        internal void InjectOnce(object instance)
        {
            if (instance != null && !_injected.Contains(instance))
            {
                Inject(instance);
            }
        }

        internal void QueueForInject(object instance)
        {
            if (instance != null)
            {
                _injectQueue.Add(instance);
            }
        }

        internal void FlushInjectQueue()
        {
            foreach (var instance in _injectQueue.ToList())
            {
                InjectOnce(instance);
            }

            _injectQueue.Clear();
        }

        internal Component FindInHierarchy(Type type)
        {
            Object found = null;
            if (_context is SceneContext)
            {
                foreach (var root in _context.gameObject.scene.GetRootGameObjects())
                {
                    found = root.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType);
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                found = Object.FindObjectOfType(type);
            }

            if (found == null)
            {
                throw new ZenjectException($"No {type.Name} found in the hierarchy");
            }

            return (Component)found;
        }

        internal void ResolveNonLazy()
        {
            foreach (var binding in _bindings.Where(b => b.NonLazy).ToList())
            {
                Get(binding);
            }
        }

        internal List<T> ResolveLocal<T>()
        {
            return _bindings.Where(b => b.Matches(typeof(T), null, null)).ToList().Select(b => (T)Get(b)).ToList();
        }

        private Binder<T> Add<T>(IEnumerable<Type> contracts)
        {
            var binding = new Binding { Concrete = typeof(T) };
            binding.Contracts.AddRange(contracts);
            _bindings.Add(binding);
            return new Binder<T>(this, binding);
        }

        private object Resolve(Type type, object id, Type injectedInto, bool optional, object fallback)
        {
            for (var container = this; container != null; container = container._parent)
            {
                var matches = container.Find(type, id, injectedInto, true);
                // One asset bound by two installers (Items by GameDataInstaller and OtmelSettingsInstaller) is one binding.
                if (matches.Count > 1 && matches.All(m => m.ProviderKey is Object && ReferenceEquals(m.ProviderKey, matches[0].ProviderKey)))
                {
                    matches.RemoveRange(1, matches.Count - 1);
                }

                if (matches.Count > 1)
                {
                    throw new ZenjectException($"Found {matches.Count} bindings of {type.Name} (id {id}) for {injectedInto?.Name}");
                }

                if (matches.Count == 1)
                {
                    return container.Get(matches[0]);
                }
            }

            if (type == typeof(DiContainer) && id == null)
            {
                return this;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                var element = type.GetGenericArguments()[0];
                for (var container = this; container != null; container = container._parent)
                {
                    foreach (var binding in container.Find(element, id, injectedInto, false))
                    {
                        list.Add(container.Get(binding));
                    }
                }

                return list;
            }

            if (optional)
            {
                return fallback;
            }

            throw new ZenjectException($"Unable to resolve {type.FullName}{(id != null ? " with id " + id : "")}"
                + $" while building {injectedInto?.FullName}");
        }

        private List<Binding> Find(Type type, object id, Type injectedInto, bool preferConditional)
        {
            var matches = _bindings.Where(b => b.Matches(type, id, injectedInto)).ToList();
            if (preferConditional && matches.Any(b => b.WhenInjectedInto != null))
            {
                matches.RemoveAll(b => b.WhenInjectedInto == null);
            }

            return matches;
        }

        private object Get(Binding binding)
        {
            switch (binding.Scope)
            {
                case BindingScope.Cached:
                    return binding.HasInstance
                        ? binding.Instance
                        : Create(binding, binding, instance =>
                        {
                            binding.HasInstance = true;
                            binding.Instance = instance;
                        });
                case BindingScope.Single:
                    var key = (binding.Concrete, binding.ProviderKey);
                    return _singletons.TryGetValue(key, out var single)
                        ? single
                        : Create(binding, key, instance => _singletons[key] = instance);
                default:
                    return Create(binding, binding, null);
            }
        }

        private object Create(Binding binding, object key, Action<object> register)
        {
            if (!_building.Add(key))
            {
                throw new ZenjectException($"Circular dependency while building {binding.Concrete.FullName}");
            }

            object instance;
            try
            {
                instance = binding.Provider != null
                    ? binding.Provider(new InjectContext(this))
                    : Construct(binding.Concrete);
            }
            finally
            {
                _building.Remove(key);
            }

            register?.Invoke(instance);
            if (binding.Provider == null)
            {
                Inject(instance);
            }

            return instance;
        }

        private object Construct(Type type)
        {
            var constructors = type.GetConstructors();
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? constructors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (type.IsAbstract || constructor == null)
            {
                throw new ZenjectException($"Cannot construct {type.FullName}");
            }

            return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, ResolveParameters(constructor, type), null);
        }

        private object[] ResolveParameters(MethodBase method, Type injectedInto)
        {
            return method.GetParameters().Select(p =>
            {
                var inject = p.GetCustomAttribute<InjectAttribute>();
                var optional = p.HasDefaultValue || (inject != null && inject.Optional);
                return Resolve(p.ParameterType, inject?.Id, injectedInto, optional, p.HasDefaultValue ? p.DefaultValue : null);
            }).ToArray();
        }
    }
}
