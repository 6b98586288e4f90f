/*
 * Wires the game-over scene. Helpers are bound first: HUD controller and interface found among
 * scene objects, plus popup, stepable, prefab, navigation, window and advertising services.
 * Signals are bound next, on a signal manager. Then come the statistics window manager and player
 * status, and last an entry point that receives the statistics manager as its window manager. The
 * stepable manager and the entry point are created eagerly at install time, while every other
 * binding here is built when first requested.
 */
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;

using Adrvertise;

using DefaultNamespace;

using Spreadsheets.Stepables;

using Survival.GameOver;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;

using Zenject;

namespace Installers
{
    public class GameOverInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            this.InstallHelpers();
            this.InstallSignals();
            this.InstallManagers();
            this.EnterTo<StatisticsWindowManager>();
        }

        private void InstallSignals()
        {
            Container.Bind<SignalManager>().AsSingle();

            Container.DeclareSignal<OnBack>();
            Container.DeclareSignal<TestAdvSwitch>();
            Container.DeclareSignal<LevelUp>();
            Container.DeclareSignal<AddBufferedItem>();
        }
        private void InstallHelpers()
        {
            // FromComponentInHierarchy looks the component up on objects already in the scene
            // instead of creating a new one.
            this.Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            this.Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();

            Container.BindInterfacesAndSelfTo<PurchaseDonePopupManager>().AsSingle();
            // NonLazy builds it during installation even if nothing injects it.
            Container.BindInterfacesAndSelfTo<StepableManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            // The nested transitions type is registered separately from its outer advertising
            // class and gets its own single instance.
            Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();
        }

        private void InstallManagers()
        {
            Container.BindInterfacesAndSelfTo<StatisticsWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerStatus>().AsSingle();
        }

        /// <summary>
        /// The IWindowManager binding applies only inside CodePoint&lt;T&gt;, so each entry point
        /// built this way sees T as its window manager without changing what other classes get.
        /// </summary>
        private void EnterTo<T>() where T: IWindowManager
        {
            Container.Bind<IWindowManager>()
                .To<T>()
                .WhenInjectedInto<CodePoint<T>>();

            // NonLazy ensures the entry point is built at scene start, since nothing else requests
            // it.
            Container.BindInterfacesAndSelfTo<CodePoint<T>>().AsSingle().NonLazy();
        }
    }
}
