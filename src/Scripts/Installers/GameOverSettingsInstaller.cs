/*
 * Asset-menu installer for the game-over scene that binds an audio mixer instance and the
 * statistics window prefab. The prefab reaches the controller factory as-is, and everyone else
 * receives a single instance made by that factory.
 */
using Acme.Gui;

using Survival.GameOver;

using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

using Zenject;

namespace Installers
{
    [CreateAssetMenu(menuName = "Settings/GameOver Settings",
        fileName = "GameOverSettings")]
    public class GameOverSettingsInstaller : ScriptableObjectInstaller<GameOverSettingsInstaller>
    {
        [SerializeField] private StatisticsWindowView _statistics;
        [SerializeField] private AudioMixer _audioMixer;

        public override void InstallBindings()
        {
            Container.BindInstance(_audioMixer);
            BindWindow(_statistics);
        }

        /// <summary>
        /// Same two-binding scheme as the base helpers, but it does not deactivate the prefab
        /// first.
        /// </summary>
        private void BindWindow<T>(T prefab) where T: Object
        {
            Container.Bind<T>()
                .FromMethod(x => prefab)
                .WhenInjectedInto<UiControllerFactory<T>>();
            
            Container.Bind<T>()
                .FromFactory<UiControllerFactory<T>>()
                .AsSingle();
        }
    }
}
