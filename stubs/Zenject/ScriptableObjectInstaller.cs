// Replacement for Zenject: installer asset that a context runs to add its bindings.
using UnityEngine;

namespace Zenject
{
    public class ScriptableObjectInstaller : ScriptableObject
    {
        protected DiContainer Container { get; private set; }

        public virtual void InstallBindings()
        {
        }

        internal void Install(DiContainer container)
        {
            Container = container;
            container.Inject(this);
            InstallBindings();
        }
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
    {
    }
}
