using System;
using System.Collections.Generic;
using Acme.AbTest;
using Acme.Analytics;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using Installers;
using LoadLevelManager;
using LoadLevelManager.Signals;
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

    private static void Splash()
    {
        SceneContext();
        Root<Survival.Views.SplashScreenView>();
    }

    private static void Game()
    {
        SceneContext();
    }

    private static void Map()
    {
        SceneContext();
    }

    private static void GameOver()
    {
        SceneContext();
    }

    /// <summary>The project-wide services the game injects everywhere and no installer of src/ binds; installed first.</summary>
    private class ServicesInstaller : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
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
