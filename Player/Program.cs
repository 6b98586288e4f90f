using System;
using System.Collections.Generic;
using Acme.AbTest;
using Acme.Analytics;
using Acme.Cloud.DataService;
using Acme.Gui;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using Acme.Market;
using Acme.Merchant;
using Construct.Replace.Installers;
using Dialogs.Installers;
using Dublons;
using InteractableDescription.Installer;
using InteractableDescription.Services;
using InteractableDescription.Views;
using InteractableInterface.Installer;
using Installers;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Other;
using Survival.Components;
using Survival.Components.Tags;
using Survival.Drawers;
using Survival.GlobalMap.MapView;
using Survival.Map;
using Survival.ShowFreeCoins;
using Survival.Views;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

/// <summary>The start: plays the Unity player's part for the build's scenes, then hands the console to the input loop.</summary>
public static class Program
{
    public static void Main()
    {
        Start();
        UnityPlayer.Player.RunConsole(Console.In, Console.Out);
    }

    /// <summary>Registers the scenes, creates the ProjectContext and loads the first scene.</summary>
    public static void Start()
    {
        UnityPlayer.Player.RegisterScene("Splash", Splash);
        UnityPlayer.Player.RegisterScene("Game", Game);
        UnityPlayer.Player.RegisterScene("Map", Map);
        UnityPlayer.Player.RegisterScene("GameOver", GameOver);
        CreateProjectContext();
        SceneManager.LoadScene("Splash");
    }

    private static void CreateProjectContext()
    {
        var go = new GameObject("ProjectContext");
        go.SetActive(false);
        var context = go.AddComponent<ProjectContext>();
        context.Installers = new List<MonoInstaller>
        {
            go.AddComponent<StatisticInstaller>(),
            go.AddComponent<AdvertiseZenjectInstaller>(),
            go.AddComponent<GameInstaller>()
        };
        context.ScriptableObjectInstallers = new List<ScriptableObjectInstaller>
        {
            ScriptableObject.CreateInstance<ServicesInstaller>(),
            UnityPlayer.Assets.Get<OtmelSettingsInstaller>(),
            UnityPlayer.Assets.Get<GameDataInstaller>(),
            UnityPlayer.Assets.Get<LocalPushSettingsInstaller>()
        };
        go.SetActive(true);
    }

    private static SceneContext SceneContext(params ScriptableObjectInstaller[] settings)
    {
        var go = new GameObject("SceneContext");
        var context = go.AddComponent<SceneContext>();
        context.ScriptableObjectInstallers = new List<ScriptableObjectInstaller>(settings);
        return context;
    }

    private static void Add<T>(SceneContext context) where T : MonoInstaller
    {
        context.Installers.Add(context.gameObject.AddComponent<T>());
    }

    private static T Root<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    // A full-screen UI object, stretched over the screen as the scene's canvas lays it out.
    private static void FullScreen(Component view)
    {
        var rect = view.gameObject.AddComponent<RectTransform>();
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = new Vector2(1f, 1f);
    }

    private static T Child<T>(Component parent) where T : Component
    {
        var child = Root<T>();
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static void Camera()
    {
        Root<Camera>().tag = "MainCamera";
    }

    private static void Splash()
    {
        SceneContext();
        Root<SplashScreenView>();
    }

    private static void Game()
    {
        var context = SceneContext(
            UnityPlayer.Assets.Get<PrefabsInstaller>(),
            UnityPlayer.Assets.Get<ShowFreeCoinsPrefabInstaller>(),
            UnityPlayer.Assets.Get<DescriptionPrefabInstaller>());
        Add<SurvivalInstaller>(context);
        Add<DublonsInstaller>(context);
        Add<ShowFreeCoinsInstaller>(context);
        Add<DescriptionInstaller>(context);
        Add<DescriptionServiceInstaller>(context);
        Add<InteractableInterfaceInstaller>(context);
        Add<DialogInstaller>(context);
        Add<ReplaceInstaller>(context);
        Add<MapWindowInstaller>(context);
        var player = Root<Movement>();
        player.name = "Player";
        player.GetComponent<CharacterController>().center = Vector3.up;
        player.transform.position = Vector3.up;
        Child<Camera>(player.transform.Find("_head")).tag = "MainCamera";
        UnityEngine.Camera.main.gameObject.AddComponent<Animator>();
        Child<HandTag>(player);
        Child<FishingRodTag>(player);
        Child<ArmsDrawer>(player);
        Root<PoolManager>();
        var water = Root<BoxCollider>();
        water.name = water.tag = "Water";
        water.gameObject.layer = 4;
        water.size = new Vector3(2000f, 1f, 2000f);
        water.center = Vector3.down;
        Root<Survival.Widgets.BuilderPreview>();
        Root<Acme.Utils.UnityHelper>();
        Root<UIHudInterface>();
        Root<UIHudController>();
        FullScreen(Root<UIGameWorldRaycast>());
        Root<DescriptionService>();
        Root<DescriptionSize>();
        Root<AudioPlayer>();
        Root<ExitFromScene>();
    }

    private static void Map()
    {
        var context = SceneContext(
            UnityPlayer.Assets.Get<MapSettings>(),
            UnityPlayer.Assets.Get<PrefabsInstaller>(),
            UnityPlayer.Assets.Get<ShowFreeCoinsPrefabInstaller>());
        Add<MapInstaller>(context);
        Add<DublonsInstaller>(context);
        Add<ShowFreeCoinsInstaller>(context);
        Camera();
        Root<UnityEngine.Playables.PlayableDirector>();
        Root<UIHudInterface>();
        Root<UIHudController>();
        Root<MapPanView>();
        Root<AudioPlayer>();
        UnityPlayer.Assets.Get<Plugins.Extensions.CrossPromoModule.CrossPromoManager>();
    }

    private static void GameOver()
    {
        var context = SceneContext(UnityPlayer.Assets.Get<GameOverSettingsInstaller>());
        Add<GameOverInstaller>(context);
        Root<UIHudInterface>();
        Root<UIHudController>();
    }

    /// <summary>The project-wide services the game injects everywhere and no installer of src/ binds; installed first.</summary>
    private class ServicesInstaller : ScriptableObjectInstaller
    {
        [SerializeField] private IAPsDataBase _iaps;
        [SerializeField] private GoodsList _goods;

        public override void InstallBindings()
        {
            Container.BindInstance(_iaps);
            Container.BindInstance(_goods);
            Container.Bind<MarketController>().AsSingle();
            Container.Bind<IDataService>().To<LocalDataService>().AsSingle();
            Container.DeclareSignal<UnloadLevel>();
            Container.Bind<LevelManager>().AsSingle();
            Container.DeclareSignal<LocalizationSignal.OnLanguageChanged>();
            Container.BindInterfacesAndSelfTo<LocalizationManager>().AsSingle();
            Container.Bind<AnalyticsManager>().AsSingle();
            Container.Bind<AbTestManager>().AsSingle();
        }
    }
}
