/*
 * A scriptable-object installer, created from the Settings/Map asset menu. It binds the map's
 * panel prefabs, location database, side panel settings and timelines. It then instantiates every
 * location prefab from the database and binds each resulting view under its own Uid.
 */
using Acme.Helpers;
using Other;
using Survival.Map;
using UnityEngine;
using UnityEngine.Timeline;
using Zenject;

namespace Installers
{
    [CreateAssetMenu(menuName = "Settings/Map", fileName = "MapSettings")]
    public class MapSettings : ScriptableObjectInstaller
    {
        [SerializeField] private SidePanel _sidePanel;
        [SerializeField] private EventPanel _eventPanel;
        [SerializeField] private CameraPanel _mapCamPanel;
        [SerializeField] private LocationsDb _dataBase;
        [SerializeField] private TimelineAsset[] _timeLines;

        [SerializeField] private SidePanelManager.Settings _side;

        public override void InstallBindings()
        {
            Container.Bind<SidePanel>().FromComponentInNewPrefab(_sidePanel).AsSingle();
            Container.Bind<EventPanel>().FromComponentInNewPrefab(_eventPanel).AsSingle();
            Container.Bind<CameraPanel>().FromComponentInNewPrefab(_mapCamPanel).AsSingle();
            Container.BindInstance(_dataBase);
            Container.BindInstance(_side);
            Container.BindInstance(_timeLines);
            Container.Bind<AudioPlayer>().FromComponentInHierarchy().AsSingle();
            foreach (var location in _dataBase.Locations)
            {
                // InstantiatePrefab injects the new object. A prefab without a LocationView makes
                // the Uid read throw, and duplicate Uids leave one id with two LocationView
                // bindings.
                var go = Container.InstantiatePrefab(location);
                var locationView = go.GetComponent<LocationView>();
                var uid = locationView.Uid;
                Container.Bind<LocationView>().WithId(uid).FromInstance(go.GetComponent<LocationView>()).AsCached();
                go.Activate();
            }
        }
    }
}
