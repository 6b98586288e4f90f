/*
 * Registers the global map window's services with the Zenject container. The map, journey, region,
 * radar, trip, position and signal managers become single instances bound to their interfaces. The
 * map view and island generator become single instances spawned from their serialized prefabs. Two
 * windows are bound through UI factories, the two serialized data objects are bound as instances,
 * and the two swim signals are declared.
 */
using Acme.Gui;
using DefaultNamespace.MapView;
using DefaultNamespace.Survival.Islands;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.GlobalMap.MapView.PopWindows.DefaultNamespace.Survival.Islands.View.Windows.View;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap.MapView
{
    public class MapWindowInstaller : MonoInstaller
    {
        [Header("Окна")]
        [SerializeField]
        private MapWindowView.MapWindowView                      _view;
        [SerializeField]
        private MapWindowInterfaceView                          _interfaceView;
        [SerializeField]
        private AnchorSwimWindow                    _anchorSwimWindow;
        
        [SerializeField]
        private MapIslandGenerator        _mapGenerator;

        [Header("Базы данных")]
        [SerializeField]
        private AnchorsTrip _anchorsTrip;
        [SerializeField]
        private IslandsSystem _islandsSystem;
        public override void InstallBindings()
        {
            // BindInterfacesAndSelfTo with AsSingle gives one shared instance per type, resolvable
            // by the concrete class and by each interface it implements, which is how the managers
            // receive one another in their constructors.
            Container.BindInterfacesAndSelfTo<MapWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapWindowInterfaceManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapWindowInterfaceManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<GlobalMapManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<JourneyManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegionsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RadarManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnchorSwimManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<TripManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerPositionManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AvailablePlacesManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<GlobalMapSignals>().AsSingle();
            
            // FromComponentInNewPrefab instantiates the serialized prefab once and injects the
            // component found on the copy, not the prefab field itself.
            Container.BindInterfacesAndSelfTo<MapWindowView.MapWindowView>().FromComponentInNewPrefab(_view).AsSingle();
            Container.BindInterfacesAndSelfTo<MapIslandGenerator>()
                .FromComponentInNewPrefab(_mapGenerator).AsSingle();

            BindControllWindow(_interfaceView);
            BindInterfaceWindow(_anchorSwimWindow);

            Container.BindInstance(_anchorsTrip);
            Container.BindInstance(_islandsSystem);
            
            InstallSignals();
        }

        /// <summary>
        /// Declaring a signal type lets the container's SignalBus fire it and subscribe to it.
        /// </summary>
        private void InstallSignals()
        {
            Container.DeclareSignal<GlobalMapSignals.StartSwimSingal>();
            Container.DeclareSignal<GlobalMapSignals.EndSwimSignal>();
        }
        
        /// <summary>
        /// Deactivates the prefab's GameObject when it is a MonoBehaviour, then makes two bindings
        /// for T: the raw prefab is visible only to UiInterfaceFactory&lt;T&gt;, and every other
        /// consumer of T gets the single object that factory creates.
        /// </summary>
        protected void BindInterfaceWindow<T>(T prefab)
            where T : UnityEngine.Object
        {
            if (prefab is MonoBehaviour)
                (prefab as MonoBehaviour).gameObject.SetActive(false);;
            // WhenInjectedInto limits this binding to the factory, so other classes resolve the
            // factory-made binding on the next line.
            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiInterfaceFactory<T>>();
            Container.Bind<T>().FromFactory<UiInterfaceFactory<T>>().AsSingle();
        }

        /// <summary>
        /// Same pattern as BindInterfaceWindow, but the single T is produced by
        /// UiControllerFactory&lt;T&gt;.
        /// </summary>
        protected void BindControllWindow<T>(T prefab)
            where T : UnityEngine.Object
        {
            if (prefab is MonoBehaviour)
                (prefab as MonoBehaviour).gameObject.SetActive(false);;
            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiControllerFactory<T>>();
            Container.Bind<T>().FromFactory<UiControllerFactory<T>>().AsSingle();
        }
    }
}
