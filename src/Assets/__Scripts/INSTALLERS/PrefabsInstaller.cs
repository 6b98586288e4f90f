/*
 * Holds references to scene prefabs, kept in a ScriptableObject asset, and registers them with a
 * Zenject container so other code can receive them by injection. Unity fills the serialized fields
 * from the asset in the inspector, and Zenject then calls InstallBindings once when the owning
 * context installs. Most views go through the two inherited helpers, BindControllWindow and
 * BindInterfaceWindow. The rest are bound directly as single instances created from their prefab.
 * Only Sun is forced to exist at startup, and the other direct bindings are created when first
 * requested.
 */
using Construct.Model;
using DamageSystem.HealthBar;
using EnemyNotificationSystem.Static;
using Markers;
using Other;
using Survival;
using Survival.Controllers;
using Survival.Controllers.Windows.NeedMore;
using Survival.Drawers;
using Survival.Islands.View;
using Survival.Islands.View.Windows.View;
using Survival.Map;
using Survival.SpecialOfferModul;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets;
using UnityEngine;
using DefaultNamespace.Survival.Islands.View.Windows.View;
using InteractableInterface.View;
using Plugins.Extensions.CrossPromoModule.CrossPromoWindow;
using Stories.Views;
using Survival.Controllers.Processes.Windows.BuyMore;
using UnityEngine.Serialization;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Lets a designer create this installer as an asset from the Assets &gt; Create menu under
    /// Survival/Settings. The default file name is PrefabsInstaller, and the asset is what holds
    /// every prefab reference below.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/Settings", fileName = "PrefabsInstaller")]
    public class PrefabsInstaller : BaseViewInstaller
    {
        /// <summary>
        /// Header attributes only group the fields in the inspector. Which helper binds a field is
        /// decided in InstallBindings, not by its group, so _hudPanel here and the four Player
        /// Interface fields all use BindControllWindow.
        /// </summary>
        [Header("Windows")]
        [SerializeField] private HudPanelView _hudPanel;
        [SerializeField] private UIBackpackView _backpack;
        [SerializeField] private UICraftingView _crafting;
        [SerializeField] private UICraftUpgradableView _craftUpgradable;
        [SerializeField] private UIHudQuestPanel _questPanel;
        /// <summary>
        /// The field name is spelled _updatesAnounce. The inspector label comes from this name, so
        /// keep the FormerlySerializedAs-free spelling unless the asset is migrated too.
        /// </summary>
        [SerializeField] private UIUpdatesAnnounceView _updatesAnounce;
        [SerializeField] private UIPrivacyUpdateView _privacyUpdate;
        [SerializeField] private CrossPromoWindowView _crossPromo;
        [SerializeField] private UIHudMarkerView _hudMarker;
        [SerializeField] private UIHealthBarView _healthBar;
        [SerializeField] private UIPauseView _pause;
        [SerializeField] private UIThirstHungerAlertView _thirstHungerAlert;
        [SerializeField] private UIHpAlertView _hpAlertView;
        [SerializeField] private UIAlertPopup _alertPopup;
        [SerializeField] private UIItemFindOnMapPopup _itemFindOnMapPopup;
        [SerializeField] private UIGoToStatusStoragePopup _goToStatusStoragePopup;
        [SerializeField] private PurchaseDonePopup _purchasePopup;
        [SerializeField] private YesNoPopup _yesNoPopup;
        [SerializeField] private SpeedUpPopup _speedUpPopup;
        [SerializeField] private ChangeNamePopup _changeNamePopup;
        [SerializeField] private UINotEnoughSpacePopup _notEnoughSpacePopup;
        [SerializeField] private UIStaticENSPanel _staticEnsPanel;
        [SerializeField] private UIAlertAttentionPopup _alertAttentionPopup;
        [SerializeField] private UIBackToRaftPopup _backToRaftPopup;
        [SerializeField] private UIExitFromGameView _exitFromGame;
        [SerializeField] private UIDoubleRewardView _doubleRewardView;
        [SerializeField] private UIDublonChestOpenView _dublonChestOpen;
        [SerializeField] private UIArmyBoxOpenView _armyBoxOpen;
        [SerializeField] private UIMainBoxOpenView _mainBoxOpen;
        [SerializeField] private UIMainBoxPrizeOpen _mainBoxPrizeOpen;
        [SerializeField] private StorieWindowView _storieWindow;
        [SerializeField] private UIBackpackInfoPanel _backpackInfoPanel;
        [SerializeField] private NeedMoreProcessesView _needMoreProcesses;
        /// <summary>
        /// NeedMoreProcessesView and NeedMoreProcessesView2 are distinct types, so each can get its
        /// own single binding without making resolution ambiguous.
        /// </summary>
        [SerializeField] private NeedMoreProcessesView2 _needMoreProcesses2;
        [SerializeField] private BuyMoreView _buyMoreView;
        [SerializeField] private UIBankView _bankView;
        /// <summary>
        /// Filled in the asset. An unassigned field reaches the bind helpers as null, so every
        /// reference here should be set before the container installs.
        /// </summary>
        [SerializeField] private UISpecialOffer _specialOffer;
        
        /// <summary>
        /// These four HUD parts are bound with BindControllWindow, the same as _hudPanel, while
        /// _statusHealthBar from this group uses BindInterfaceWindow.
        /// </summary>
        [Header(" Player Interface ")] 
        [SerializeField] private UIHudControlsPanel _hudControls;
        [SerializeField] private UIHudDamagePanel _hudDamage;
        [SerializeField] private UIHudBeltPanel _hudBelt;
        [SerializeField] private UIHudStatusBar _statusHealthBar;

        /// <summary>
        /// Panels shown inside or beside windows. All of them use BindInterfaceWindow except
        /// _recipesUpgradable and _craftRecipesStudied, which use BindControllWindow.
        /// </summary>
        [Header("Panels")] 
        [SerializeField] private UIInventoryPanelExtendable _inventoryExtendable;
        [SerializeField] private UIChestPanelExtendable _chestExtendable;
        [SerializeField] private UIDragItem _dragItem;
        [SerializeField] private UIDropContainerPanel _dropContainer;
        [SerializeField] private UIDropContainerClosedPanel _dropContainerClosed;
        [SerializeField] private UIManufacturePanel _manufacture;
        [SerializeField] private UIStationBonfirePanel _stationBonfire;
        [SerializeField] private UIStationUpgradablePanel _stationUpgradable;
        [SerializeField] private UIStatusStoragePanel _statusStorage;
        [SerializeField] private UIUpgradeStationPanel _upgradePanel;
        [SerializeField] private UIFabricPanel _fabric;
        [SerializeField] private UICollectorPanel _collector;
        [SerializeField] private UIRecipesPanel _recipes;
        [SerializeField] private UIRecipesUpgradablePanel _recipesUpgradable;
        [SerializeField] private UICraftRecipesStudiedPanel _craftRecipesStudied;
        [SerializeField] private UICraftInfoPanel _craftInfo;
        [SerializeField] private UICraftStudiedInfoPanel _craftStudiedInfo;
        [SerializeField] private UIInventoryInfoPanelNEW _inventoryInfoNEW;
        [SerializeField] private UIChristmasPanel _christmas;
        [SerializeField] private UIConsoleView _console;
        [SerializeField] private UIRegularIAPsPanel _regularIaPsPanel;
        [SerializeField] private SpecialOfferIconPanel _specialOfferIcon;
        [SerializeField] private UIInfoWindowNoAdv _infoWindowNoAdv;

        [Header("Environment")]
        [SerializeField] private Sun _sun;


        /// <summary>
        /// Gameplay helpers. Shading goes through BindInterfaceWindow like the windows. The other
        /// six (interactable view, selector, wood chop, boat, hook, fishing) are bound directly by
        /// concrete type.
        /// </summary>
        [Header("Other")]
        [SerializeField] private HookDrawer _hook;
        [SerializeField] private FishingDrawer _fishing;
        [SerializeField] private UIFishingBobber _fishingBobber;
        [SerializeField] private InteractableView _interactableView;
        [SerializeField] private InteractableSelecterInventory _inventorySelecter;
        [SerializeField] private WoodChop _woodChop;
        [SerializeField] private Boat _boat;
        [SerializeField] private Shading _shading;
        [SerializeField] private Opening _opening;

        /// <summary>
        /// Map views. Only _map is bound in the first window block. _locationsView and _rewardView
        /// are bound later, next to the island windows.
        /// </summary>
        [Header("Map")]
        [SerializeField] private LocationsView _locationsView;
        [SerializeField] private MapView _map;
        [SerializeField] private UIRewardView _rewardView;
        
        [Header("Island Windows")]
        [SerializeField] private NoBoatWindow _noBoatWindow;
        [SerializeField] private NeedWaterFoodWindow _needWaterFoodWindow;
        [SerializeField] private SwimToIslandWindow _swimToIslandWindow;
        [SerializeField] private SwimIslandWindow _swimIslandWindow;
        [SerializeField] private IslandConditionsView _islandConditions;

        /// <summary>
        /// Runs once per container install. The order of these calls only sets the order bindings
        /// are registered, because Zenject resolves by type when something requests it. Each field
        /// must be bound at most once under a given contract type, since a second binding makes a
        /// single-instance resolve of that type ambiguous.
        /// </summary>
        public override void InstallBindings()
        {
            // The HUD panel and the three player-interface parts are grouped first, all through
            // the control-window helper.
            BindControllWindow(_hudPanel);
            BindControllWindow(_hudControls);
            BindControllWindow(_hudDamage);
            BindControllWindow(_hudBelt);
            
            // Popups, alerts and the main windows. The list mixes fields from several inspector
            // groups, so adding a window means adding both a field and a call here.
            BindInterfaceWindow(_updatesAnounce);
            BindInterfaceWindow(_privacyUpdate);
            BindInterfaceWindow(_crossPromo);
            BindInterfaceWindow(_questPanel);
            BindInterfaceWindow(_hudMarker);
            BindInterfaceWindow(_map);
            BindInterfaceWindow(_doubleRewardView);
            BindInterfaceWindow(_crafting);
            BindInterfaceWindow(_craftUpgradable);
            BindInterfaceWindow(_backpack);
            BindInterfaceWindow(_pause);
            BindInterfaceWindow(_thirstHungerAlert);
            BindInterfaceWindow(_hpAlertView);
            BindInterfaceWindow(_alertPopup);
            BindInterfaceWindow(_itemFindOnMapPopup);
            BindInterfaceWindow(_goToStatusStoragePopup);
            BindInterfaceWindow(_purchasePopup);
            BindInterfaceWindow(_yesNoPopup);
            BindInterfaceWindow(_speedUpPopup);
            BindInterfaceWindow(_changeNamePopup);
            BindInterfaceWindow(_notEnoughSpacePopup);
            BindInterfaceWindow(_staticEnsPanel);
            BindInterfaceWindow(_alertAttentionPopup);

            // Story window, both need-more views and the buy-more view use the control-window
            // helper even though they sit among the interface windows in the inspector.
            BindControllWindow(_storieWindow);

            BindControllWindow(_needMoreProcesses);
            BindControllWindow(_needMoreProcesses2);

            BindControllWindow(_buyMoreView);

            BindInterfaceWindow(_bankView);
            
            // Panels follow the same per-field pattern. Swapping a call between the two helpers
            // changes how that view is registered, so check its consumers before moving it.
            BindInterfaceWindow(_inventoryExtendable);
            BindInterfaceWindow(_chestExtendable);
            BindInterfaceWindow(_dragItem);
            BindInterfaceWindow(_dropContainer);
            BindInterfaceWindow(_dropContainerClosed);
            BindInterfaceWindow(_manufacture);
            BindInterfaceWindow(_stationBonfire);
            BindInterfaceWindow(_stationUpgradable);
            BindInterfaceWindow(_statusStorage);
            BindInterfaceWindow(_upgradePanel);
            BindInterfaceWindow(_collector);
            BindInterfaceWindow(_fabric);
            BindInterfaceWindow(_recipes);
            BindControllWindow(_recipesUpgradable);
            BindControllWindow(_craftRecipesStudied);
            BindInterfaceWindow(_craftInfo);
            BindInterfaceWindow(_craftStudiedInfo);
            BindInterfaceWindow(_inventoryInfoNEW);
            BindInterfaceWindow(_christmas);
            BindInterfaceWindow(_dublonChestOpen);
            BindInterfaceWindow(_armyBoxOpen);
            BindInterfaceWindow(_mainBoxOpen);
            BindInterfaceWindow(_mainBoxPrizeOpen);
            BindInterfaceWindow(_regularIaPsPanel);

            // Mixed leftovers from several groups: the fishing bobber, bars, console, map pieces,
            // island windows and special-offer views.
            BindInterfaceWindow(_fishingBobber);
            BindInterfaceWindow(_statusHealthBar);
            BindInterfaceWindow(_healthBar);
            BindInterfaceWindow(_console);
            BindInterfaceWindow(_backpackInfoPanel);
            BindInterfaceWindow(_locationsView);
            BindInterfaceWindow(_rewardView);
            BindInterfaceWindow(_backToRaftPopup);
            BindInterfaceWindow(_exitFromGame);
            BindInterfaceWindow(_noBoatWindow);
            BindInterfaceWindow(_needWaterFoodWindow);
            BindInterfaceWindow(_swimToIslandWindow);
            BindInterfaceWindow(_swimIslandWindow);
            BindInterfaceWindow(_islandConditions);
            BindInterfaceWindow(_specialOffer);
            BindInterfaceWindow(_specialOfferIcon);
            BindInterfaceWindow(_infoWindowNoAdv);
            
            // FromComponentInNewPrefab instantiates a fresh copy of the prefab and binds the
            // matching component on it. AsSingle shares that one instance with every consumer.
            // Without NonLazy, the copy is created only when something first requests
            // InteractableView.
            Container.Bind<InteractableView>().FromComponentInNewPrefab(_interactableView).AsSingle();
            Container.Bind<WoodChop>().FromComponentInNewPrefab(_woodChop).AsSingle();
            Container.Bind<Boat>().FromComponentInNewPrefab(_boat).AsSingle();
            // Shading is registered through the window helper rather than by direct concrete
            // binding like its neighbours.
            BindInterfaceWindow(_shading);
            // Bound by concrete type only. Code asking for an interface that
            // InteractableSelecterInventory implements will not find it through this binding.
            Container.Bind<InteractableSelecterInventory>().FromComponentInNewPrefab(_inventorySelecter).AsSingle();
            Container.Bind<HookDrawer>().FromComponentInNewPrefab(_hook).AsSingle();
            Container.Bind<FishingDrawer>().FromComponentInNewPrefab(_fishing).AsSingle();
            // BindInterfacesAndSelfTo registers Sun under its own type and under every interface
            // it implements, all pointing to one instance. NonLazy makes Zenject build it when the
            // container starts, even if nothing injects it.
            Container.BindInterfacesAndSelfTo<Sun>().FromComponentInNewPrefab(_sun).AsSingle().NonLazy();
            // Opening is bound the same way as Sun but stays lazy. It is instantiated when Opening
            // or one of its interfaces is first resolved by the container.
            Container.BindInterfacesAndSelfTo<Opening>().FromComponentInNewPrefab(_opening).AsSingle();
        }
    }
}
