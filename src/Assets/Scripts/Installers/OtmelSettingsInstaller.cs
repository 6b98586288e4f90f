/*
 * Binds the settings assets assigned to this asset in the inspector into the Zenject container, so
 * other classes can receive them by injection. Each field is bound under its declared type, with
 * three exceptions: the quest data goes through the A/B test manager first, the item prefabs are
 * exposed only through IPrefabProvider, and the status settings are turned into one Status object
 * per entry.
 */
using Acme.AbTest;
using Acme.Joys;
using Construct.Model;
using Quests;
using Setting.ScriptableObject;
using Survival;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Vehicles;
using Survival.Controllers;
using Survival.Drag;
using Survival.Models;
using Survival.Weapon.Models;
using Things.Models;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Installers
{
    [CreateAssetMenu(menuName = "Settings/Otmel Settings", fileName = "OtmelSettings")]
    public class OtmelSettingsInstaller : ScriptableObjectInstaller<OtmelSettingsInstaller>
    {
        /// <summary>
        /// Injected into the installer itself before InstallBindings runs, so an AbTestManager must
        /// already be bound in a parent container.
        /// </summary>
        [Inject] private AbTestManager _abTest;
        [Header("Player")]
        [SerializeField] private JoysPlayerSettings _player;
        [SerializeField] private MovementControllerSettings _motion;
        /// <summary>
        /// Not bound directly; InstallBindings expands each entry of its Settings into a Status
        /// binding, so this field must be assigned or the loop throws.
        /// </summary>
        [SerializeField] private StatusesSettings _statusesSettings;
        [SerializeField] private StartIngridients _startIngredient;
        [SerializeField] private PlayerLevels _playerLevels;
        [SerializeField] private ExtendableBackpackSettings _backpackSettings;

        [Header("Quests")]
        [SerializeField] private QuestsDatabase[] _questsData;

        [Header("Inventory")]
        [SerializeField] private Items _items;
        [SerializeField] private ArmsData _armsData;
        [SerializeField] private Pickables _pickables;
        [SerializeField] private ResourcesDataBase _resources;
        [SerializeField] private Stations _stations;
        
        [Header("Buildings")]
        [SerializeField] private Construct.Model.Coordinates.Settings _construction;
        [SerializeField] private Constructions _constructions;
        
        [Header("Floating")]
        [SerializeField] private ItemPrefabs _itemPrefabs;
        [SerializeField] private ItemGenerator _generator;
        [SerializeField] private Survival.Models.DropContainers _dropContainers;
        [SerializeField] private AudioMixer _mixer;
        
        [Header("Enemies")]
        [SerializeField] private EnemyModels _enemyModels;
        [SerializeField] private EnemyPrefab _modelsEnemy;
        
        [Header("Vehicles")]
        [SerializeField] private ModelVehicles _modelVehicles;
        
        [Header("Weapons")]
        [SerializeField] private WeaponModels _weaponModels;
        
        [Header("Raycaster")]
        [SerializeField] private Survival.Activities.Pickup.Settings _pickupSettings;
        [SerializeField] private Survival.Activities.Station.Settings _stationSettings;
        [SerializeField] private Survival.Activities.PickupContainer.Settings _pickupContainerSettings;
        [SerializeField] private Survival.Activities.Boat.Settings _boatSettings;

        [Header("----- Time -----")]
        [SerializeField] private Other.ScriptableObject.WorldTime _worldTime;

        [Header("----- Graphics -----")]
        [SerializeField] private GraphicsSetting _graphics;

        [Header("----- Link -----")] 
        [SerializeField] private DescriptionBase _descriptionBase;

        [Header("----- Christmas -----")]
        [SerializeField] private ChristmasGifts _christmasGifts;

        [Header("----- Other ------")]
        [SerializeField] private EventParams _eventParams;

        public override void InstallBindings()
        {
            Container.BindInstance(_enemyModels);
            Container.BindInstance(_modelVehicles);
            Container.BindInstance(_modelsEnemy);
            Container.BindInstance(_playerLevels);
            Container.BindInstance(_motion);
            Container.BindInstance(_startIngredient);
            // The A/B test manager picks the quest data for the player's group, and the binding
            // uses the static type that GetGroupData returns.
            Container.BindInstance(_abTest.GetGroupData(_questsData));
            Container.BindInstance(_player);
            Container.BindInstance(_backpackSettings);
            Container.BindInstance(_construction);
            Container.BindInstance(_constructions);
            Container.BindInstance(_armsData);
            Container.BindInstance(_pickables);
            Container.BindInstance(_resources);
            Container.BindInstance(_stations);
            Container.BindInstance(_generator);
            Container.BindInstance(_dropContainers);
            // Consumers must inject IPrefabProvider; the concrete ItemPrefabs type is not
            // registered, so asking for it directly fails to resolve.
            Container.Bind<IPrefabProvider>().FromInstance(_itemPrefabs).AsSingle();
            Container.BindInstance(_mixer);
            Container.BindInstance(_pickupSettings);
            Container.BindInstance(_pickupContainerSettings);
            Container.BindInstance(_stationSettings);
            Container.BindInstance(_worldTime);
            Container.BindInstance(_graphics);
            Container.BindInstance(_descriptionBase);
            Container.BindInstance(_christmasGifts);
            Container.BindInstance(_eventParams);
            Container.BindInstance(_weaponModels);
            Container.BindInstance(_boatSettings);
            // Every entry becomes a separate Status bound under the same type, so consumers should
            // inject a list of Status, because a single Status would be ambiguous when there is
            // more than one entry.
            foreach (var statusSettings in _statusesSettings.Settings)
            {
                Container.BindInstance(new Status(statusSettings));
            }
        }
    }
}
