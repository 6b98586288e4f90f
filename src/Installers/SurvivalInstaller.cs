using System;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Construct.Model;
using DamageSystem.HelthBar;
using DropContainers;
using EnemyNotificationSystem.Static;
using DefaultNamespace;
using DefaultNamespace.Survival.Islands;
using DefaultNamespace.Survival.Islands.View.Windows.Managers;
using InteractableTutorial;
using InteractableTutorial.Signals;
using Markers;
using Markers.Signals;
using Other;
using Quests;
using Quests.Signals;
using Setting.Models;
using Spreadsheets.Stepables;
using Survival;
using Survival.Ai;
using Survival.Ai.Enemy;
using Survival.Ai.Shark;
using Survival.Ai.Vehicles;
using Survival.Activities;
using Survival.Components;
using Survival.Controllers;
using Survival.Controllers.Processes.Windows.NeedMore;
using Survival.Controllers.Windows;
using Survival.Drawers;
using Survival.Controllers.Processes.Windows.BuyMore;
using Survival.Controllers.Windows.NeedMore;
using Survival.Helpers;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.Data.Drop;
using Survival.Islands.Data.Enemies;
using Survival.Islands.View.Windows.Managers;
using Survival.Models;
using Survival.Signals;
using Survival.SpecialOfferModul;
using Survival.Views;
using Survival.Views.Other;
using Survival.Widgets;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;
using PlayerStatus = Survival.Models.PlayerStatus;

namespace Installers
{
    /// <summary>The Game scene's installer: its managers, panels, windows and signals, as MapInstaller does for the Map scene.</summary>
    public class SurvivalInstaller : MonoInstaller
    {
        [SerializeField] private FloatingItemsManager.Settings _floating;
        [SerializeField] private PickableSpawner.Settings _spawner;
        [SerializeField] private SharkController.Settings _shark;
        [SerializeField] private ArmyBoxOpenManager.Settings _armyBox;
        [SerializeField] private MainBoxOpenManager.Settings _mainBox;
        [SerializeField] private IslandPrefabs _islandPrefabs;
        [SerializeField] private ProcessesSettings _processes;
        [SerializeField] private IslandsEnvironmentObjects _environment;
        [SerializeField] private DropPrefabs _dropPrefabs;
        [SerializeField] private Drops _drops;
        [SerializeField] private EnemiesOnIslands _enemiesOnIslands;
        [SerializeField] private HealthRegenerationSettings _regeneration;
        [SerializeField] private IslandRequired _islandRequired;
        [SerializeField] private TrashPrefabs _trashPrefabs;

        public static event Action OnQuit;

        public override void InstallBindings()
        {
            InstallSignals();
            Container.BindInterfacesAndSelfTo<HudPanelManager>().AsSingle();
            InstallHelpers();
            InstallGui();
            EnterTo<HudPanelManager>();
        }

        private void InstallSignals()
        {
            Container.Bind<SignalManager>().AsSingle();

            Container.DeclareSignal<OnBack>();
            Container.DeclareSignal<AddItem>();
            Container.DeclareSignal<AddItemGroup>();
            Container.DeclareSignal<AddItemMessage>();
            Container.DeclareSignal<AddMessage>();
            Container.DeclareSignal<AddBufferedItem>();
            Container.DeclareSignal<InventoryNext>();
            Container.DeclareSignal<TestAdvSwitch>();
            Container.DeclareSignal<LevelUp>();
            Container.DeclareSignal<AddExpirience>();
            Container.DeclareSignal<Survival.Signals.Consume>();
            Container.DeclareSignal<AddSpecialItem>();
            Container.DeclareSignal<RemoveSpecialItem>();
            Container.DeclareSignal<AutoMove>();
            Container.DeclareSignal<BackpackClose>();
            Container.DeclareSignal<ScreenStateChange>();
            Container.DeclareSignal<CollectItems>();
            Container.DeclareSignal<CraftBuilding>();
            Container.DeclareSignal<ItemCrafted>();
            Container.DeclareSignal<ResetBuilding>();
            Container.DeclareSignal<Damage>();
            Container.DeclareSignal<DamageWithPosition>();
            Container.DeclareSignal<Die>();
            Container.DeclareSignal<DoPickup>();
            Container.DeclareSignal<GetPickable>();
            Container.DeclareSignal<TestSpawnPickable>();
            Container.DeclareSignal<RenewSpawnFloatingItems>();
            Container.DeclareSignal<EnemyActionDone>();
            Container.DeclareSignal<EnemyCreate>();
            Container.DeclareSignal<EnemyDestroy>();
            Container.DeclareSignal<OnInterfaceInitialized>();
            Container.DeclareSignal<EventMessage>();
            Container.DeclareSignal<FindConstructionPlace>();
            Container.DeclareSignal<HideBeltBar>();
            Container.DeclareSignal<ShowStatus>();
            Container.DeclareSignal<HideStatus>();
            Container.DeclareSignal<ShowMessage>();
            Container.DeclareSignal<HideMessage>();
            Container.DeclareSignal<ScreenMessage>();
            Container.DeclareSignal<LockInput>();
            Container.DeclareSignal<PlayerLookAt>();
            Container.DeclareSignal<PlayerOnIsland>();
            Container.DeclareSignal<LowStatusSignal>();
            Container.DeclareSignal<OpenStation>();
            Container.DeclareSignal<RecipeSelect>();
            Container.DeclareSignal<RecipeStudyInProgress>();
            Container.DeclareSignal<StationRecipeSelect>();
            Container.DeclareSignal<StationRecipeReset>();
            Container.DeclareSignal<Survival.Signals.Swimming>();
            Container.DeclareSignal<ClothDragRelease.PutCloth>();
            Container.DeclareSignal<ListenMarker>();
            Container.DeclareSignal<UnlistenMarker>();
            Container.DeclareSignal<QuestAwake>();
            Container.DeclareSignal<QuestStart>();
            Container.DeclareSignal<QuestFinish>();
            Container.DeclareSignal<QuestDone>();
            Container.DeclareSignal<QuestChange>();
            Container.DeclareSignal<TutorialDone>();
            Container.DeclareSignal<TutorialQuestStart>();
            Container.DeclareSignal<TutorialStepDone>();
            Container.DeclareSignal<RegisterTutorialStep>();
            Container.DeclareSignal<UnregisterTutorialStep>();

            Container.BindInterfacesAndSelfTo<QuestSignals>().AsSingle();
            Container.BindInterfacesAndSelfTo<StatusSignals>().AsSingle();
            Container.BindInterfacesAndSelfTo<TextMessageSignals>().AsSingle();
        }

        private void InstallHelpers()
        {
            Container.BindInstance(_floating);
            Container.BindInstance(_spawner);
            Container.BindInstance(_shark);
            Container.BindInstance(_armyBox);
            Container.BindInstance(_mainBox);
            Container.BindInstance(_islandPrefabs);
            Container.BindInstance(_processes);
            Container.BindInstance(_environment);
            Container.BindInstance(_dropPrefabs);
            Container.BindInstance(_drops);
            Container.BindInstance(_enemiesOnIslands);
            Container.BindInstance(_regeneration);
            Container.Resolve<Stations>().Inject(Container.Resolve<Things.Models.Items>());
            Container.BindInstance(_islandRequired);
            Container.BindInstance(_trashPrefabs);
            Container.Bind<AudioPlayer>().FromComponentInHierarchy().AsSingle();
            Container.BindInterfacesAndSelfTo<Coordinates>().AsSingle();
            Container.BindInterfacesAndSelfTo<VehiclesSpawingManager>().AsSingle();
            Container.Bind<Movement>().FromComponentInHierarchy().AsSingle();
            Container.Bind<Camera>().FromComponentInHierarchy().AsSingle();
            Container.Bind<ArmsDrawer>().FromComponentInHierarchy().AsSingle();
            Container.Bind<PoolManager>().FromComponentInHierarchy().AsSingle();
            Container.BindInterfacesAndSelfTo<Arms>().AsSingle();
            Container.BindInterfacesAndSelfTo<Building>().AsSingle();
            Container.BindInterfacesAndSelfTo<EnemyFabric>().AsSingle();
            Container.BindInterfacesAndSelfTo<GameSettings>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<StepableManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WorldTimeManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SaveGameManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DeathController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SelectionManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StationManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StationManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<Survival.Controllers.DropContainerManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<Survival.Controllers.DropContainerManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<DublonChestOpenController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DublonChestOpenController.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ProcessesManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ProcessesManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<RecipesSaveLoadManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<Consumator>().AsSingle();
            Container.BindInterfacesAndSelfTo<Builder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<BuilderHelper>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<BuilderPreviewManager>().AsSingle();
            Container.Bind<BuilderPreview>().FromComponentInHierarchy().AsSingle();
            Container.Bind<PreviewFactory>().AsSingle();
            Container.Bind<HorizontalPlane>().AsSingle();
            Container.Bind<DamageSystem.DamageManager>().AsSingle();
            Container.Bind<Acme.Utils.UnityHelper>().FromComponentInHierarchy().AsSingle();
            Container.Bind<Caster>().AsSingle();
            Container.BindInterfacesAndSelfTo<Build>().AsSingle();
            Container.BindInterfacesAndSelfTo<Axe>().AsSingle();
            Container.BindInterfacesAndSelfTo<Hook>().AsSingle();
            Container.BindInterfacesAndSelfTo<Pickup>().AsSingle();
            Container.BindInterfacesAndSelfTo<Survival.Activities.Consume>().AsSingle();
            Container.BindInterfacesAndSelfTo<Survival.Activities.Boat>().AsSingle();
            Container.BindInterfacesAndSelfTo<Survival.Activities.Boat.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<Survival.Activities.Station>().AsSingle();
            Container.BindInterfacesAndSelfTo<Spear>().AsSingle();
            Container.BindInterfacesAndSelfTo<MovementController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PickablesManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PickableSpawner>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FloatingItemsManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EnemySpawingManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<IslandsGenerator>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<IslandCheckConditions>().AsSingle();
            Container.BindInterfacesAndSelfTo<IslandsFabric>().AsSingle();
            Container.Bind<SpawingObjectsManagerForIsland>().AsSingle();
            Container.Bind<EnemySpawingManagerForIsland>().AsSingle();
            Container.BindInterfacesAndSelfTo<ExpirienceManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StatusManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerStatusManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<RegenerateManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<QuestManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<QuestTextMessage>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<RegionQuestLineManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TutorialManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InteractableTutorialManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InterstitialController>().AsSingle();
            Container.BindInterfacesAndSelfTo<MarkerInstaller>().AsSingle();
            Container.BindInterfacesAndSelfTo<SpecialOfferStarter>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SpecialOfferStarter.Transitions>().AsSingle();
        }

        private void InstallGui()
        {
            InstallUx();
            InstallHud();
            InstallBackpack();
            InstallCrafting();
            InstallPopups();
        }

        private void InstallUx()
        {
            Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();

            Container.BindInterfacesAndSelfTo<PauseManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PauseManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<HealthManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerStatus>().AsSingle();
            Container.BindInterfacesAndSelfTo<BankManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegularIAPsManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<PurchaseDonePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SpecialOfferManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SpecialOfferManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<InventoryObserver>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InventoryObserver.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ExitFromGameManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();
        }

        private void InstallHud()
        {
            Container.BindInterfacesAndSelfTo<HudControlsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudControlsManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudBeltManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudDamageManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudMarkerManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<UiPointer>().AsSingle();
            Container.BindInterfacesAndSelfTo<HealthBarManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ConsoleManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StaticENSManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SpecialOfferIconManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<LowStatusManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LowStatusManager.Transitions>().AsSingle();
        }

        private void InstallBackpack()
        {
            Container.BindInterfacesAndSelfTo<BackpackManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BackpackManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<DragInventoryManagerExtendable>().AsSingle();
            Container.BindInterfacesAndSelfTo<DragInventoryManagerExtendable.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<InventoryInfoManagerNEW>().AsSingle();
            Container.BindInterfacesAndSelfTo<InventoryInfoManagerNEW.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<BackpackInfoManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ChestManagerExtendable>().AsSingle();
            Container.BindInterfacesAndSelfTo<ChestManagerExtendable.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<Survival.Windows.Panels.DropContainerManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<Survival.Windows.Panels.DropContainerManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<DropContainerManagerClosed>().AsSingle();
            Container.BindInterfacesAndSelfTo<DropContainerManagerClosed.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ManufactureManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ManufactureManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<StatusStorageManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StatusStorageManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<CollectorManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<FabricManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ChristmasManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ChristmasManager.Transitions>().AsSingle();
        }

        private void InstallCrafting()
        {
            Container.Bind<CraftingQueue>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftingManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftUpgradableManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftingStudiedManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RecipesManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RecipesUpgradableManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftInfoManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftInfoManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftRecipesStudiedManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftStudiedInfoManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftStudiedInfoManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<StationUpgradableManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StationUpgradableManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<UpgradeForDublonsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<UpgradeStationManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<UpgradeStationManager.Transitions>().AsSingle();
        }

        private void InstallPopups()
        {
            Container.BindInterfacesAndSelfTo<NotEnoughSpacePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AlertPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ItemFindOnMapPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AlertAttentionPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<YesNoPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ChangeNamePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SpeedUpPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BuyMoreManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NeedMoreProcessesManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NeedMoreProcessesManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<NeedMoreProcessesManager2>().AsSingle();
            Container.BindInterfacesAndSelfTo<ThirstHungerAlertManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ThirstHungerAlertManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<HpAlertManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HpAlertManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<BuildStatusStoragePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BuildStatusStoragePopupManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<GoToStatusStoragePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<GoToStatusStoragePopupManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ExtendStoragePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DoubleRewardManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DoubleRewardManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<DublonChestOpenManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DublonChestOpenManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ArmyBoxOpenManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MainBoxOpenManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MainBoxOpenManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<MainBoxPrizeOpenManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NoAdvManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NoAdvManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<BackToRaftPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SwimToIslandWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NeedWaterFoodWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NoBoatWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RequestManager>().AsSingle();
        }

        private void EnterTo<T>()
            where T : IWindowManager
        {
            Container.Bind<IWindowManager>().To<T>().WhenInjectedInto<CodePoint<T>>();
            Container.BindInterfacesAndSelfTo<CodePoint<T>>().AsSingle().NonLazy();
        }

        private void OnApplicationQuit()
        {
            OnQuit?.Invoke();
        }
    }
}
