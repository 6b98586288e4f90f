/*
 * Binds the main game scene. Three storage settings (belt of 5, backpack of 20 that can be
 * resized, equipment of 4) describe the inventory. Different views of them are handed to specific
 * consumers, to id-keyed requests and to everyone else as defaults. Every view is built by lambdas
 * that resolve ContainersFactory when the injection happens, not during installation. The rest
 * registers game managers, push notifications, signals, analytics, and timer, splash and loading
 * screens spawned from serialized prefabs.
 */
using Acme.Utils;

using DefaultNamespace;

using Zenject;

namespace Installers
{
    using System.Collections;
    
    using Acme.Gui;
    using Acme.Gui.Signals;

    using Adrvertise;

    using Containers;
    using Containers.Controllers;
    using static Containers.Models.Storage;

    using Other;

    using Push.Local;

    using Spreadsheets.Stepables;

    using Survival.Controllers;
    using Survival.MapEvents;
    using Survival.Signals;
    using Survival.Views;
    using Survival.Windows;
    using Survival.Windows.Panels;

    using Things;

    using UnityEngine;

    using Settings = Containers.Models.Storage.Settings;
    using Survival;


    public class GameInstaller : MonoInstaller
    {
        [SerializeField]
        private GameTimer _timer;
        [SerializeField]
        private AdvertiseSplash _splash;
        [SerializeField]
        private Loading _loading;

        public override void InstallBindings()
        {
            // These three settings objects are captured by every lambda below, so every view is
            // built from the same size and Uid values.
            var belt = new Settings() {Size = 5, Uid = "Belt", Resizable = false};
            var backpack = new Settings() {Size = 20, Uid = "Backpack", Resizable = true};
            var equipment = new Settings() {Size = 4, Uid = "Equipment", Resizable = false};

            #region Single Container
            // Consumer-specific bindings. The lambda runs when a value is injected, and what it
            // returns for the same settings depends on ContainersFactory.
            Container.Bind<CellContainer>()
                .FromMethod(c => GetContainersFactory(c).Cell(belt))
                .WhenInjectedInto<HudBeltManager>();
            
            Container.Bind<IStorage>()
                .FromMethod(c => GetContainersFactory(c).Container(backpack))
                .WhenInjectedInto<UIBackpackView>();
            
            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).Stack(backpack))
                .WhenInjectedInto<SpecialOfferManager>();
            
            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).Stack(backpack))
                .WhenInjectedInto<StationBonfireManager>();
            
            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).Stack(backpack))
                .WhenInjectedInto<StationUpgradableManager>();
            #endregion

            #region Multi Container

            // InventoryObserver receives two StackContainers and tells them apart by id:
            // "Backpack" alone and "Belt" merged with the backpack.
            Container.Bind<StackContainer>()
                .WithId("Backpack")
                .FromMethod(с => GetContainersFactory(с).Stack(backpack))
                .WhenInjectedInto<InventoryObserver>();
            
            Container.Bind<StackContainer>()
                .WithId("Belt")
                .FromMethod(с => GetContainersFactory(с).SuperStack(belt, backpack))
                .WhenInjectedInto<InventoryObserver>();
            
            // Argument order differs by consumer. Belt comes first for the observer and crafting
            // queue, and backpack comes first for Consumator and the default binding.
            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).SuperStack( backpack, belt))
                .WhenInjectedInto<Consumator>();
            
            Container.Bind<StackContainer>()
                .FromMethod(context => GetContainersFactory(context).SuperStack(belt, backpack))
                .WhenInjectedInto<CraftingQueue>();
            #endregion

            // Unconditional defaults for classes not named above; Zenject prefers a matching
            // conditional binding over these.
            Container.Bind<StackContainer>().FromMethod(context => GetContainersFactory(context).SuperStack(backpack, belt)).AsSingle();
            Container.Bind<CellContainer>().FromMethod(context => GetContainersFactory(context).MultyCell(backpack, belt, equipment)).AsSingle();

            // Id-keyed storages have no scope, so each request runs the lambda again. The
            // "accessories" id reuses the equipment settings.
            Container.Bind<IStorage>().WithId("backpack").FromMethod(context => GetContainersFactory(context).Container(backpack));
            Container.Bind<IStorage>().WithId("belt").FromMethod(context => GetContainersFactory(context).Container(belt));
            Container.Bind<IStorage>().WithId("equipment").FromMethod(context => GetContainersFactory(context).Container(equipment));
            Container.Bind<IStorage>().WithId("accessories").FromMethod(context => GetContainersFactory(context).Container(equipment));

            // Registering the factory after the lambdas that use it works because those lambdas
            // run only when something resolves, after installation has finished.
            Container.BindInterfacesAndSelfTo<ContainersFactory>().AsSingle();

            // NonLazy managers are built at scene start, and LocalPushManager waits until
            // something requests it.
            Container.BindInterfacesAndSelfTo<PlayerManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MapEventsManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LocalPushManager>().AsSingle();

            // Each declared signal can be fired and subscribed to through the container's signal
            // system, and firing an undeclared one fails.
            Container.DeclareSignal<Pause>();
            Container.DeclareSignal<SharkAttacked>();
            Container.DeclareSignal<OnPickupDropContainer>();
            Container.DeclareSignal<RemoveDropContainer>();
            Container.DeclareSignal<DestroyDropContainer>();   
            Container.DeclareSignal<EndGameTimer>();
            
            // Each spawns a copy of its serialized prefab and binds the component found on it.
            // NonLazy makes timer, splash and loading appear when the scene starts.
            Container.BindInterfacesAndSelfTo<GameTimer>().FromComponentInNewPrefab(_timer).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AdvertiseSplash>().FromComponentInNewPrefab(_splash).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<Loading>().FromComponentInNewPrefab(_loading).AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<AnalyticsRaft>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<LocalPushController>().AsSingle();
            Container.BindInterfacesAndSelfTo<LocalPushAndroidProvider>().AsSingle();
       
        }

        /// <summary>
        /// Resolves from the container that is performing the injection, so the factory is looked
        /// up at the moment of resolution.
        /// </summary>
        private static ContainersFactory GetContainersFactory(InjectContext context)
        {
            return context.Container.Resolve<ContainersFactory>();
        }
    }

    /// <summary>
    /// Carries the drop container component that was picked up as its single parameter.
    /// </summary>
    public class OnPickupDropContainer : Signal<Survival.Components.DropContainerComponent, OnPickupDropContainer>
    { }

    public class RemoveDropContainer : Signal<RemoveDropContainer>
    { }

    public class DestroyDropContainer : Signal<DestroyDropContainer>
    { }
    
    /// <summary>
    /// Carries one integer value to subscribers.
    /// </summary>
    public class EndGameTimer : Signal<int, EndGameTimer>
    { }
}
