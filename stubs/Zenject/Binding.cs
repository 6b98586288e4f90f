// Replacement for Zenject: one binding (contracts, id, condition, provider, scope) held by a DiContainer.
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal enum BindingScope
    {
        Transient,
        Single,
        Cached
    }

    internal class Binding
    {
        public List<Type> Contracts = new List<Type>();
        public object Id;
        public Type WhenInjectedInto;
        public Type Concrete;
        public Func<InjectContext, object> Provider;
        public object ProviderKey;
        public BindingScope Scope;
        public bool NonLazy;
        public bool HasInstance;
        public object Instance;

        public bool Matches(Type contract, object id, Type injectedInto)
        {
            return Contracts.Contains(contract) && Equals(Id, id)
                && (WhenInjectedInto == null || (injectedInto != null && WhenInjectedInto.IsAssignableFrom(injectedInto)));
        }
    }
}
