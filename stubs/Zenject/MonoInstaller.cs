// Replacement for Zenject: installer component that a context runs to add its bindings.
using UnityEngine;

namespace Zenject
{
    [UnityPlayer.PrefabFields]
    public class MonoInstaller : MonoBehaviour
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

    public class MonoInstaller<TDerived> : MonoInstaller
    {
    }
}
