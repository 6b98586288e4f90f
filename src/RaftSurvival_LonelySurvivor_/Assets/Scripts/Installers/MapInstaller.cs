/*
 * Registers the map scene's dependency graph with Zenject. InstallBindings declares signals, then
 * binds shared helpers, the map's GUI managers and location controllers, and finally wires
 * MapManager as the entry window through a StringCodePoint. Most services are one instance per
 * container, and those marked NonLazy are built when the container starts rather than on first
 * request. Several managers are bound alongside a nested Transitions type, each as its own
 * singleton. Scene objects such as the HUD and pan view are looked up in the loaded hierarchy
 * instead of being created.
 */
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace;
using InteractableInterface.Signals;
using Other;
using Plugins.Extensions.CrossPromoModule.CrossPromoWindow;
using Setting.Models;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Map;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Widgets;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.Playables;
using Zenject;
using PlayerStatus = Survival.Models.PlayerStatus;

namespace Installers
{
    public class MapInstaller : MonoInstaller
    {
        /// <summary>
        /// Assigned in the inspector and handed to the container as an existing object in
        /// InstallHelpers.
        /// </summary>
        [SerializeField] private Dummy _dummy;

        /// <summary>
        /// Zenject calls this when the scene context installs; these calls only register bindings,
        /// so instances are created later, when the container resolves them.
        /// </summary>
        public override void InstallBindings()
        {
            InstallSignals();
            InstallHelpers();
            InstallGui();
            EnterTo<MapManager>();
        }

        private void InstallSignals()
        {
            // The declarations below let Zenject's signal bus fire and subscribe to these signal
            // types, which it rejects for undeclared types by default.
            Container.Bind<SignalManager>().AsSingle();

            Container.DeclareSignal<OnBack>();
            Container.DeclareSignal<MapSignals.LookAt>();
            Container.DeclareSignal<MapSignals.ZoomIn>();
            Container.DeclareSignal<MapSignals.ZoomOut>();
            Container.DeclareSignal<MapSignals.Raft>();
            Container.DeclareSignal<MapSignals.Misclick>();
            Container.DeclareSignal<AddItem>();
            Container.DeclareSignal<AddItemGroup>();
            Container.DeclareSignal<AddItemMessage>();
            Container.DeclareSignal<AddBufferedItem>();
            Container.DeclareSignal<UpdateInterfaceTree>();
            Container.DeclareSignal<UnregisterInteractable>();
            Container.DeclareSignal<InventoryNext>();
            Container.DeclareSignal<TestAdvSwitch>();
            Container.DeclareSignal<LevelUp>();
            Container.DeclareSignal<Consume>();
        }

        private void InstallHelpers()
        {
            // BindInterfacesAndSelfTo registers the concrete type plus every interface it
            // implements, so Zenject lifecycle interfaces such as IInitializable are picked up;
            // NonLazy builds GameSettings at startup.
            Container.BindInterfacesAndSelfTo<GameSettings>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<BankManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegularIAPsManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<StepableManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EventRewardManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapCameraManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<WorldTimeManager>().AsSingle().NonLazy();

            // The serialized field is bound as it is, not constructed by the container; NonLazy
            // resolves it at startup.
            Container.BindInstance(_dummy).AsSingle().NonLazy();
        }

        private void InstallGui()
        {
            InstallUx();
            InstallLocations();
            InstallCrossPromo();
        }

        private void InstallCrossPromo()
        {
            Container.BindInterfacesAndSelfTo<CrossPromoWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CrossPromoWindowStarter>().AsSingle();
            Container.BindInterfacesAndSelfTo<CrossPromoWindowStarter.Transitions>().AsSingle();
        }

        private void InstallUx()
        {
            Container.BindInterfacesAndSelfTo<PauseManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PauseManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<HealthManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PurchaseDonePopupManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<PlayerStatus>().AsSingle();
            Container.BindInterfacesAndSelfTo<UpdatesAnnounceManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<PrivacyUpdateManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventPanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventPanelManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<SidePanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SidePanelManager.Transitions>().AsSingle();
            // MapManager is also the type passed to EnterTo, which requires it to implement
            // IWindowManager and IOpen<string>.
            Container.BindInterfacesAndSelfTo<MapManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<YesNoPopupManager>().AsSingle();
            // AnnounceManager and InventoryObserver are built at startup, while their Transitions
            // companions stay lazy until something requests them.
            Container.BindInterfacesAndSelfTo<AnnounceManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AnnounceManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<InventoryObserver>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InventoryObserver.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<NotEnoughSpacePopupManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<DragInventoryManagerExtendable>().AsSingle();
            Container.BindInterfacesAndSelfTo<DragInventoryManagerExtendable.Transitions>().AsSingle();

            Container.BindInterfacesAndSelfTo<AlertPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ItemFindOnMapPopupManager>().AsSingle();

            // These resolve to components already present in the loaded scene rather than new
            // objects, so the map scene has to contain them.
            Container.Bind<PlayableDirector>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
            Container.Bind<MapPanView>().FromComponentInHierarchy().AsSingle();
            Container.BindInterfacesAndSelfTo<MapPanController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MarkerManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<LocationFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<ExitFromGameManagerForMap>().AsSingle();

            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<AlertAttentionPopupManager>().AsSingle();
        }

        private void InstallLocations()
        {
            // Each controller is reachable only by its string id: a field injected with Id
            // "Temple" receives TempleLocationController. An ILocation request without an id
            // matches none of these, and renaming an id breaks every injection site that uses it.
            Container.Bind<ILocation>().WithId("Islands").To<IslandsLocationController>().AsSingle();
            Container.Bind<ILocation>().WithId("Temple").To<TempleLocationController>().AsSingle();
            Container.Bind<ILocation>().WithId("BoatIsland").To<BoatLocationController>().AsSingle();
            Container.Bind<ILocation>().WithId("House").To<HouseLocationController>().AsSingle();
            Container.Bind<ILocation>().WithId("Raft").To<RaftLocationController>().AsSingle();
        }

        private void EnterTo<T>()
            where T : IWindowManager, IOpen<string>
        {
            // This IWindowManager binding applies only when injecting into StringCodePoint<T>, so
            // other consumers of IWindowManager are unaffected.
            Container.Bind<IWindowManager>().To<T>().WhenInjectedInto<StringCodePoint<T>>();
            // NonLazy creates StringCodePoint<T> during container startup, so the entry point
            // exists without any other code requesting it.
            Container.BindInterfacesAndSelfTo<StringCodePoint<T>>().AsSingle().NonLazy();
        }

        /// <summary>
        /// ContextMenu exposes this as Clear in the component's inspector menu; it wipes every
        /// PlayerPrefs key and writes the change to disk at once.
        /// </summary>
        [ContextMenu("Clear")]
        private void ClearPrefs()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }
}
