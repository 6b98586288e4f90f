// Replacement for Zenject: the fluent chain that fills a binding (WithId, To, From*, When*, As*, NonLazy).
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class Binder<TContract>
    {
        private readonly DiContainer _container;
        private readonly Binding _binding;

        internal Binder(DiContainer container, Binding binding)
        {
            _container = container;
            _binding = binding;
        }

        public Binder<TContract> WithId(object id)
        {
            _binding.Id = id;
            return this;
        }

        public Binder<TContract> To<TConcrete>() where TConcrete : TContract
        {
            _binding.Concrete = typeof(TConcrete);
            return this;
        }

        public Binder<TContract> FromMethod(Func<InjectContext, TContract> method)
        {
            return From(method, context => method(context));
        }

        public Binder<TContract> FromInstance(TContract instance)
        {
            var container = _container;
            container.QueueForInject(instance);
            return From(instance, context =>
            {
                container.InjectOnce(instance);
                return instance;
            });
        }

        public Binder<TContract> FromFactory<TFactory>() where TFactory : IFactory<TContract>
        {
            return From(typeof(TFactory), context => ((TFactory)context.Container.Instantiate(typeof(TFactory))).Create());
        }

        public Binder<TContract> FromComponentInNewPrefab(Object prefab)
        {
            var binding = _binding;
            return From(prefab, context =>
            {
                var clone = context.Container.InstantiatePrefab(prefab);
                var component = clone.GetComponentsInChildren<Component>(true).FirstOrDefault(binding.Concrete.IsInstanceOfType);
                if (component == null)
                {
                    throw new ZenjectException($"Prefab {prefab.name} has no {binding.Concrete.Name}");
                }

                return component;
            });
        }

        public Binder<TContract> FromComponentInHierarchy()
        {
            var binding = _binding;
            return From(nameof(FromComponentInHierarchy), context => context.Container.FindInHierarchy(binding.Concrete));
        }

        public Binder<TContract> WhenInjectedInto<T>()
        {
            _binding.WhenInjectedInto = typeof(T);
            return this;
        }

        public Binder<TContract> AsSingle()
        {
            _binding.Scope = BindingScope.Single;
            return this;
        }

        public Binder<TContract> AsCached()
        {
            _binding.Scope = BindingScope.Cached;
            return this;
        }

        public void NonLazy()
        {
            _binding.NonLazy = true;
        }

        private Binder<TContract> From(object key, Func<InjectContext, object> provider)
        {
            _binding.ProviderKey = key;
            _binding.Provider = provider;
            return this;
        }
    }
}
