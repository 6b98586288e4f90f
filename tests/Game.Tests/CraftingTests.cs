using System.Linq;
using Acme.Gui.Controllers;
using Construct.Model;
using Containers.Controllers;
using Survival.Components;
using Survival.Signals;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>J20-J30: crafting and the raft's stations.</summary>
    public class CraftingTests : GameTest
    {
        private static DiContainer Scene => Object.FindObjectOfType<SceneContext>().Container;

        private static int Count(string uid) => Scene.Resolve<StackContainer>().Count(uid);

        [Fact]
        public void J20_CraftingARecipeTurnsItsIngredientsIntoTheItem()
        {
            StartIn("Game");
            Scene.Resolve<WindowsController>().Window<CraftingManager, string>().Fire("Hat");
            Run("wait 1");

            Run("tap _craftInfo(Clone)/_craftButton");
            Run("wait 1");

            Assert.Equal(1, Count("Hat"));
            Assert.Equal(2, Count("Plastic"));
            Assert.Equal(1, Count("Rope"));
        }

        [Fact]
        public void J21_StudyingARecipeSpedUpForADublonLetsItBeCrafted()
        {
            StartIn("Game");
            Scene.Resolve<HudControlsManager>().OnCrafting("Spear");
            Run("wait 1");
            Assert.Contains("_study/_timer text=\"00:00:30\"", Run("screen"));

            Run("tap _study/_study");
            Run("wait 1");
            Run("tap _speedUpForGold");
            Run("wait 1");

            var screen = Run("screen");
            Assert.Contains("_craft/_buttonCraftEnabled [tap]", screen);
            Assert.Contains("_dublons text=\"0\"", screen);
        }

        [Fact]
        public void J22_OpeningABuiltCampfireShowsItsManufacturePanel()
        {
            StartIn("Game");
            var campfire = Scene.Resolve<Constructions>().Find("Campfire");
            Scene.Resolve<Builder>().Create(campfire, Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity);
            var station = Object.FindObjectsOfType<UIStationComponent>().Single(s => s.Station == "Campfire");

            Scene.Resolve<OpenStation>().Fire(station);
            Run("wait 1");

            var screen = Run("screen");
            Assert.Contains("_manufacture(Clone)/_header text=\"Station.Manufacture.Campfire\"", screen);
            Assert.Contains("_recipesContent/Recipe.FishFried [tap]", screen);
        }
    }
}
