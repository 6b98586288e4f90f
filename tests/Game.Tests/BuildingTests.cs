using System.Linq;
using Construct.Model;
using Construct.Replace;
using Containers;
using Survival.Signals;
using Observer;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;

namespace Game.Tests
{
    public class BuildingTests : GameTest
    {
        /// <summary>
        /// FindObjectsOfType skips inactive objects, so constructions that have been hidden or
        /// dismantled are not counted.
        /// </summary>
        private static int Count(string element) => Object.FindObjectsOfType<ConstructionInstance>().Count(c => c.Element == element);

        /// <summary>Takes the item into the belt, selects it and aims the player's camera from the raft's centre at a point.</summary>
        private static void Hold(string item, Vector3 target)
        {
            // Resolved by the id "belt" from the scene's container. Unlike the test's Resolve,
            // this picks the bound belt storage.
            var belt = Object.FindObjectOfType<SceneContext>().Container.ResolveId<IStorage>("belt");
            // First throws if the belt has no empty cell, so callers need a free belt cell.
            var cell = belt.Cells.First(c => c.IsEmpty());
            cell.Put(Resolve<Items>().Get(item), 1);
            // Only the cell just filled stays selected, so the held item is the one put in.
            foreach (var c in belt.Cells)
            {
                c.Selected = c == cell;
            }
            var player = GameObject.Find("Player").transform;
            player.position = new Vector3(1f, 1.5f, 1f);
            // The wait comes before Aim, which takes the direction from the camera's position at
            // that moment.
            Run("wait 0.5");
            Aim(target);
        }

        private static Vector2 Centre => new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

        private static void Aim(Vector3 target)
        {
            var camera = Camera.main.transform;
            camera.rotation = Quaternion.LookRotation(target - camera.position);
            Run("wait 0.1");
        }

        /// <summary>Holds the HUD's action button for a moment, then lets it go.</summary>
        private static void PressAction()
        {
            Run("hold _actionButton 0.2");
            Run("wait 0.2");
        }

        private static ConstructionInstance BuildChest()
        {
            Hold("Chest", new Vector3(2f, 0f, 1f));
            PressAction();
            Run("wait 1");
            // Single throws unless exactly one Chest stands, so a test may call this only once and
            // only on a raft without chests.
            return Object.FindObjectsOfType<ConstructionInstance>().Single(c => c.Element == "Chest");
        }

        [Fact]
        public void J31_BuildsAFoundationBesideTheRaftFromTheBelt()
        {
            StartIn("Game");
            // The Game scene starts with 9 foundations, so one placed makes 10.
            Assert.Equal(9, Count("ThatchFoundation"));

            Hold("ThatchFoundation", new Vector3(3f, 0f, 1f));
            PressAction();

            Assert.Equal(10, Count("ThatchFoundation"));
            // Unity's Vector3 == compares within a small tolerance, so a placement snapped to (3,
            // 0, 1) matches.
            Assert.Contains(Object.FindObjectsOfType<ConstructionInstance>(), c => c.transform.position == new Vector3(3f, 0f, 1f));
            // The one foundation put on the belt has been spent.
            Assert.Equal(0, Resolve<Containers.Controllers.StackContainer>().Count("ThatchFoundation"));
        }
    
        [Fact]
        public void J31_CraftingAFoundationTurnsThePlayerToAFreeSpotBesideTheRaft()
        {
            StartIn("Game");
            var look = Camera.main.transform.forward;
            Resolve<Survival.Windows.Panels.HudControlsManager>().OnCrafting("ThatchFoundation");
            Run("wait 1");

            Run("tap _buttonCraftEnabled");
            Run("wait 1");

            Assert.NotEqual(look, Camera.main.transform.forward);
            // A negative y means the camera now looks down toward the water beside the raft.
            Assert.True(Camera.main.transform.forward.y < 0f);
        }

        [Fact]
        public void J33_ThreeAxeHitsDismantleAFoundationForHalfItsIngredients()
        {
            StartIn("Game");
            var backpack = Resolve<Containers.Controllers.StackContainer>();
            var wood = backpack.Count("Wood");

            Hold("Axe", new Vector3(2f, 0f, 1f));
            // Each hit is a full press followed by a second's wait, so the three hits land one
            // after another.
            for (var i = 0; i < 3; i++)
            {
                PressAction();
                Run("wait 1");
            }

            // 9 at the start minus the one at (2, 0, 1) leaves 8.
            Assert.Equal(8, Count("ThatchFoundation"));
            Assert.DoesNotContain(Object.FindObjectsOfType<ConstructionInstance>(), c => c.transform.position == new Vector3(2f, 0f, 1f));
            // Dismantling returns 2 wood to the backpack.
            Assert.Equal(wood + 2, backpack.Count("Wood"));
        }
    
        [Fact]
        public void J32_MovesAChestToAnotherPlaceOnTheRaft()
        {
            StartIn("Game");
            var chest = BuildChest();
            var replace = Resolve<ObserverManager>().GetObserver<ReplaceCondition>("ReplaceCondition");
            Run("tap _replaceButton");
            Run("tap _panel(Clone)/_cancel"); // before any construction is chosen
            // Cancelling before any construction is chosen must still leave replace mode.
            Assert.Equal(ReplaceCondition.None, replace.Value);

            Run("tap _replaceButton");
            Aim(chest.transform.position);
            Run("tap " + chest.name);
            Aim(new Vector3(1f, 0f, 2f));
            Run("tap _replace");
            Run("wait 0.5");

            Assert.Equal(new Vector3(1f, 0f, 2f), chest.transform.position);
            Assert.True(chest.gameObject.activeSelf);
            Assert.Equal(ReplaceCondition.None, replace.Value);
        }
    
        /// <summary>J32/J4: the pause or the bank window opened during replace mode ends it; the chosen Chest stands back and opens on a tap.</summary>
        [Fact]
        public void J32_APauseOrBankWindowOverTheHudEndsReplaceMode()
        {
            StartIn("Game");
            var chest = BuildChest();
            var replace = Resolve<ObserverManager>().GetObserver<ReplaceCondition>("ReplaceCondition");
            Run("tap _replaceButton");
            Aim(chest.transform.position);
            Run("tap " + chest.name);
            // Tapping the chest moves replace mode from its first state to Choose.
            Assert.Equal(ReplaceCondition.Choose, replace.Value);
            Run("tap _pauseButton");
            // Escape closes the pause window that _pauseButton opened.
            Run("key Escape");
            Run("wait 0.5");

            Assert.Equal(ReplaceCondition.None, replace.Value);
            Aim(chest.transform.position);
            Run("tap " + chest.name);
            Run("wait 0.5");
            // The chest opens its own window again once replace mode has ended.
            Assert.Contains("_chestExtendable(Clone)", Run("screen"));
            Run("tap _backpack(Clone)/_close");

            Run("tap _replaceButton");
            Run("tap _bankButton");
            Run("tap _bankView(Clone)/_close");
            Assert.Equal(ReplaceCondition.None, replace.Value);
        }

        /// <summary>A returning player turns to the first debris that floats by and taps its hook marker: the hook is thrown and pulled back with it.</summary>
        [Fact]
        public void J34_TappingFloatingDebrisHooksItIntoTheBackpack()
        {
            StartIn("Game");
            Resolve<Quests.TutorialManager>().GetJson().IsTutorialDone = true;
            Survival.Components.PickableComponent debris = null;
            // This waits at most until 30 seconds of game time for debris. If none comes, debris
            // stays null and the Fire call below throws.
            while (debris == null && Time.time < 30f)
            {
                Run("wait 1");
                // The tutorial's box is left out, and the debris nearest the world origin is
                // taken.
                debris = Object.FindObjectsOfType<Survival.Components.PickableComponent>().Where(p => p.Uid != "TutorialBox").OrderBy(p => p.transform.position.magnitude).FirstOrDefault();
            }
            var backpack = Resolve<Containers.Controllers.StackContainer>();
            var loot = new[] { "Wood", "Plastic", "Rope", "Metal", "Canned" };
            var before = loot.Sum(backpack.Count);

            Resolve<PlayerLookAt>().Fire(debris.transform.position, 0.3f);
            Run("wait 0.5");
            Run("tap _marker(Clone)");
            Run("wait 5");

            Assert.False(debris.gameObject.activeSelf);
            Assert.True(loot.Sum(backpack.Count) > before);
        }

        /// <summary>A throw made at once after the axe is swapped for the hook (the hook still being drawn) flies and comes back, and the HUD opens afterwards.</summary>
        [Fact]
        public void J34_AHookThrownAtOnceAfterSelectingItFliesAndTheHudStaysOpen()
        {
            StartIn("Game");
            Resolve<Quests.TutorialManager>().GetJson().IsTutorialDone = true;
            Run("wait 1");
            // No statistics entry exists before the first throw, so the count starts at 0.
            var throws = Resolve<Statistics.StatisticsManager>().GetEntry("hook.dropDistance")?.Count ?? 0;

            Run("tap _hudBelt(Clone)/_belt/_prefab(Clone)#2");
            Run("wait 1");
            // Cell #0 is tapped one second after #2, while the hook is still being drawn.
            Run("tap _hudBelt(Clone)/_belt/_prefab(Clone)#0");
            Run("hold _actionButton 1");
            Run("wait 6");

            // The entry must exist now. Without ?. a missing entry throws here.
            Assert.Equal(throws + 1, Resolve<Statistics.StatisticsManager>().GetEntry("hook.dropDistance").Count);
            Run("tap _backpackButton");
            Assert.Contains("_backpack(Clone)/_close", Run("screen"));
        }

        /// <summary>The action button pressed in replace mode throws nothing, and the hook throws again once replace mode is left.</summary>
        [Fact]
        public void J34_AHookPressedInReplaceModeThrowsAgainAfterIt()
        {
            StartIn("Game");
            Resolve<Quests.TutorialManager>().GetJson().IsTutorialDone = true;
            Run("wait 1");
            var throws = Resolve<Statistics.StatisticsManager>().GetEntry("hook.dropDistance")?.Count ?? 0;
            Run("tap _hudBelt(Clone)/_belt/_prefab(Clone)#0");
            Run("tap _replaceButton");
            Run("hold _actionButton 1");
            // The first press happened inside replace mode. Only the press below, after leaving
            // it, may count as a throw.
            Run("tap _replaceButton");
            Run("wait 2");

            Run("hold _actionButton 0.5");
            Run("wait 6");

            // Exactly one throw, from the second press.
            Assert.Equal(throws + 1, Resolve<Statistics.StatisticsManager>().GetEntry("hook.dropDistance").Count);
        }

        [Fact]
        public void J35_AHookedDublonChestShowsTheDublonButtonForTwoMinutesAndItsVideoGivesThreeDublons()
        {
            StartIn("Game");
            Assert.DoesNotContain("_buttonDubli", Run("screen"));

            Resolve<AddSpecialItem>().Fire("Dublon");
            Run("wait 0.1");

            var screen = Run("screen");
            Assert.Contains("_buttonDubli [tap]", screen);
            // The prefix "01:5" matches any time from 01:50 to 01:59, so a few elapsed seconds
            // still pass.
            Assert.Contains("_dublonTime text=\"01:5", screen);

            Run("tap _buttonDubli");
            Run("wait 0.5");
            // The player's 1 dublon plus the 3 from the video makes 4.
            Assert.Equal(4, Resolve<Survival.Controllers.SaveGameManager>().GetPlayer().Dublon);
        }

        [Fact]
        public void J35_AHookedStaticDublonChestOffersThreeDublonsUntilClosed()
        {
            StartIn("Game");

            Resolve<AddSpecialItem>().Fire("DublonStatic");
            Run("wait 0.1");
            Assert.Contains("_dublonChestOpen(Clone)/_text text=\"3\"", Run("screen"));

            Run("tap _dublonChestOpen(Clone)/_close");
            Run("wait 0.1");
            Assert.DoesNotContain("_dublonChestOpen(Clone)", Run("screen"));

            var player = Object.FindObjectOfType<Survival.Views.Movement>().transform;
            var start = player.position;
            Run("swipe _joystickMove 0 80 1");
            // This only moves if no window still holds the sticks.
            Assert.NotEqual(start, player.position); // the closed window gives the sticks back
        }
    }
}
