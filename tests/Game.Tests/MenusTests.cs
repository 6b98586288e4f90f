using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Setting.Models;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>J2-J7: the Map hub, its side panel, settings, privacy update, cross-promo and exit.</summary>
    public class MenusTests : GameTest
    {
        /// <summary>
        /// Resolves from the loaded scene's container, like Resolve in the base class.
        /// </summary>
        private static DiContainer Scene => Object.FindObjectOfType<SceneContext>().Container;

        private static void ReturnToMap()
        {
            StartIn("Game");
            Restart();
            StartIn("Map");
            Run("wait 1");
        }

        [Fact]
        public void MapZoomsIntoTheRaftAndStartsTheGameFromIt()
        {
            ReturnToMap();

            // The map's director plays the scene's first timeline.
            Assert.Same(Scene.Resolve<TimelineAsset[]>()[0], Object.FindObjectOfType<PlayableDirector>().playableAsset);
            Assert.Contains("Raft(Clone)/_buttonName text=\"Play\"", Run("screen"));

            Run("tap Raft(Clone)/_button");
            Run("wait 1");

            Assert.Equal("Game", Run("scene").Trim());
        }

        [Fact]
        public void SidePanelOpensSettingsAndSocialLinks()
        {
            ReturnToMap();

            Run("tap _sidePanel(Clone)/_settings");
            Assert.Contains("_pause(Clone)/_close", Run("screen"));
            Run("tap _pause(Clone)/_close");

            // The console reports the link instead of opening it.
            Assert.Contains("open url: https://facebook.com", Run("tap _sidePanel(Clone)/_socials/Social.Facebook"));
        }

        [Fact]
        public void PauseMenuFromTheHudSavesTheChangedSettings()
        {
            StartIn("Game");
            Run("tap _pauseButton");
            Run("tap _pause(Clone)/_vibrationOff");
            Run("type _pause(Clone)/_volume 0.3");
            Run("key Escape");

            Assert.DoesNotContain("_pause(Clone)", Run("screen"));
            Assert.True(Scene.Resolve<GameSettings>().Vibration);
            // The changed settings are stored under "Settings.All".
            Assert.Equal(0.3f, Scene.Resolve<GameSettings>().Volume);
            Assert.True(ProjectContext.Instance.Container.Resolve<IDataService>().Has("Settings.All"));

            var player = Object.FindObjectOfType<Survival.Views.Movement>().transform;
            var start = player.position;
            // Moving the player shows the HUD takes input again after the pause closes. Escape
            // with no window open then brings up the exit popup.
            Run("swipe _joystickMove 0 80 1");
            Assert.NotEqual(start, player.position);
            Run("key Escape");
            Assert.Contains("_exitFromGame(Clone)/_ok", Run("screen"));
        }

        [Fact]
        public void PlayerFromAnOldVersionAcceptsThePrivacyUpdate()
        {
            StartIn("Game");
            Restart();
            // Written while the Player is stopped. An unshown permission together with an older
            // save version makes the privacy update appear on the next start.
            var data = new LocalDataService();
            data.SetBool("IsPermissionShow", false);
            data.SetString("Save.Version", "1.47");
            data.Save();
            StartIn("Map");
            Run("wait 1");

            Run("tap _privacyUpdate(Clone)/_accept");

            Assert.DoesNotContain("_privacyUpdate(Clone)", Run("screen"));
            Restart();
            // The acceptance is stored and read back after another restart.
            Assert.True(new LocalDataService().GetBool("IsPermissionShow"));
        }

        [Fact]
        public void CrossPromoOnTheMapOpensTheAppLink()
        {
            ReturnToMap();

            Assert.Contains("_crossPromo(Clone)/_image sprite=island_survival", Run("screen"));
            Assert.Contains("open url: https://play.google.com/store/apps/details?id=com.example.island", Run("tap _crossPromo(Clone)/_ok"));
            Assert.DoesNotContain("_crossPromo(Clone)", Run("screen"));
        }

        [Fact]
        public void ExitButtonOnTheMapQuitsAfterConfirming()
        {
            ReturnToMap();

            Run("tap _map(Clone)/_exit");
            Run("tap _exitFromGame(Clone)/_cancel");
            Assert.DoesNotContain("_exitFromGame(Clone)", Run("screen"));

            Run("tap _map(Clone)/_exit");
            // The console reports the quit instead of quitting.
            Assert.Contains("application quit", Run("tap _exitFromGame(Clone)/_ok"));
        }

        [Fact]
        public void OneBackPressClosesTheTopWindowOnlyAndTheExitComesWhenNoneIsOpen()
        {
            StartIn("Game");
            Run("tap _backpackButton");
            // Escape closes only the backpack, so no exit popup appears.
            Run("key Escape");
            Assert.DoesNotContain("_exitFromGame(Clone)", Run("screen"));

            Restart();
            StartIn("Map");
            Run("wait 1");
            // The cross-promo is closed first, so the next Escape reaches the settings.
            Run("tap _crossPromo(Clone)/_close");
            Run("tap _sidePanel(Clone)/_settings");
            Run("key Escape");
            var screen = Run("screen");
            Assert.DoesNotContain("_pause(Clone)", screen);
            Assert.DoesNotContain("_exitFromGame(Clone)", screen);

            Run("key Escape");
            Assert.Contains("_exitFromGame(Clone)/_ok", Run("screen"));
        }
    }
}
