/*
 * Registers the dublons signal holder, the manager and its transitions as Zenject singletons. The
 * manager is built eagerly at install time. The Add, Subtract and DelayedSubtract signals are
 * declared here so they can be fired and listened to.
 */
using Dublons.Signals;
using Zenject;

namespace Dublons
{
    public class DublonsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container
                .BindInterfacesAndSelfTo<DublonSignals>()
                .AsSingle();

            Container
                .BindInterfacesAndSelfTo<DublonsManager>()
                .AsSingle()
                .NonLazy();

            Container
                .BindInterfacesAndSelfTo<DublonsManager.Transitions>()
                .AsSingle();

            Container.DeclareSignal<Add>();
            Container.DeclareSignal<Subtract>();
            Container.DeclareSignal<DelayedSubtract>();
        }
    }
}
