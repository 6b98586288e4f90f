using System.Linq;
using System.Threading;
using Acme.Gui.Controllers;
using Construct.Model;
using Quests.Signals;
using Containers.Controllers;
using Dublons.Signals;
using Survival.Components;
using Survival.GlobalMap;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Widgets;
using Survival.Windows;
using Survival.Views;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>J20-J30: crafting and the raft's stations.</summary>
    public class CraftingTests : GameTest
    {
        /// <summary>
        /// Read from the scene's container on every use, so it follows the current scene after a
        /// restart.
        /// </summary>
        private static DiContainer Scene => Object.FindObjectOfType<SceneContext>().Container;

        private static int Count(string uid) => Scene.Resolve<StackContainer>().Count(uid);

        /// <summary>The console's drag, sent to cells that share one name: from the backpack cell showing the icon.</summary>
        private static void Drag(string icon, UIDragItemCell to)
        {
            // Cells share one name, so the backpack cell is found by its icon's sprite name.
            // Single throws unless exactly one cell shows it.
            var from = Object.FindObjectsOfType<UIDragItemCell>().Single(c => c.transform.parent.name == "_inventory"
                && c.transform.Find("_icon").GetComponent<UnityEngine.UI.Image>().sprite?.name == icon);
            Drag(from, to);
        }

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
            // The speed-up spent the player's only dublon, so 1 − 1 = 0.
            Assert.Contains("_dublons text=\"0\"", screen);
        }

        /// <summary>A recipe bought before its level is offered for study once the level is reached, not shown as studying for ever.</summary>
        [Fact]
        public void J21_ARecipeBoughtBeforeItsLevelIsStudiedOnceTheLevelIsReached()
        {
            StartIn("Game");
            Scene.Resolve<DublonSignals>().DublonAdd.Fire(10, "test");
            Scene.Resolve<HudControlsManager>().OnCrafting("FishNet");
            Run("wait 1");
            Run("tap _notEnoughLevel/_unlockButton");
            Run("wait 1");
            Run("tap _crafting(Clone)/_close");
            // 60 experience is meant to reach FishNet's level.
            Scene.Resolve<AddExpirience>().Fire(60);
            Run("wait 1");

            Scene.Resolve<HudControlsManager>().OnCrafting("FishNet");
            Run("wait 1");

            // A one-minute study timer means study is offered, not shown as already studying.
            Assert.Contains("_study/_timer text=\"00:01:00\"", Run("screen"));
        }

        [Fact]
        public void J20_ABuildingPlacedCostsItsOwnRecipeNotTheOneLookedAtBeforePlacing()
        {
            StartIn("Game");
            // The 4 wood added cover the campfire's wood, so the placement is not refused.
            Scene.Resolve<AddItem>().Fire("Wood", 4);
            var wood = Count("Wood");
            var plastic = Count("Plastic");
            var rope = Count("Rope");
            Scene.Resolve<HudControlsManager>().OnCrafting("Campfire");
            Run("wait 1");
            Run("tap _buttonCraftEnabled");
            Run("wait 1");
            Scene.Resolve<HudControlsManager>().OnCrafting("Hat"); // only looked at
            Run("wait 1");
            Run("tap _crafting(Clone)/_close");
            GameObject.Find("Player").transform.position = new Vector3(1f, 1.5f, 1f);
            Run("wait 0.5");
            Camera.main.transform.rotation = Quaternion.LookRotation(new Vector3(2f, 0f, 1f) - Camera.main.transform.position);
            Run("wait 0.1");

            Run("hold _actionButton 0.5");

            Assert.Single(Object.FindObjectsOfType<UIStationComponent>(), s => s.Station == "Campfire");
            // The campfire took 4 wood and 2 plastic. Rope unchanged shows the Hat recipe, looked
            // at last, was not charged.
            Assert.Equal(wood - 4, Count("Wood"));
            Assert.Equal(plastic - 2, Count("Plastic"));
            Assert.Equal(rope, Count("Rope"));
        }

        [Fact]
        public void J20_ARecipeOfAToolThePlayerHoldsIsRefusedWithItsReason()
        {
            StartIn("Game");
            Scene.Resolve<HudControlsManager>().OnCrafting("Axe");
            Run("wait 1");

            var screen = Run("screen");
            Assert.Contains("_craft/_buttonCraftDisbaled [tap]", screen);
            Assert.Contains("_craft/_alreadyHave text=\"You already have one\"", screen);
        }

        [Fact]
        public void J22_LookingAtABuiltCampfireAndTappingActionOpensItsManufacturePanel()
        {
            StartIn("Game");
            var campfire = Scene.Resolve<Constructions>().Find("Campfire");
            Scene.Resolve<Builder>().Create(campfire, Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity);
            // The player stands one unit from the campfire at (1, 0, 1).
            Object.FindObjectOfType<Movement>().transform.position = new Vector3(0f, 1.5f, 1f);
            Run("wait 0.1");
            Camera.main.transform.LookAt(new Vector3(1f, 0f, 1f));
            Run("wait 0.1");

            Run("tap _actionButton");
            Run("wait 1");

            var screen = Run("screen");
            Assert.Contains("_manufacture(Clone)/_header text=\"Campfire\"", screen);
            Assert.Contains("_recipesContent/Recipe.FishFried [tap]", screen);
        }

        [Fact]
        public void J23_CookingAtTheCampfireTurnsDraggedIngredientsIntoFriedFish()
        {
            StartIn("Game");
            Open("Campfire");
            Run("tap _recipesContent/Recipe.FishFried");
            var input = Object.FindObjectsOfType<UIDragItemCell>()
                .Where(c => c.transform.parent.name == "_gridInput" && c.name.EndsWith("(Clone)")).ToArray();
            Drag("FishFresh", input[0]);
            Drag("Wood", input[1]);
            Run("wait 1");
            Thread.Sleep(3100); // the station counts wall-clock seconds (3 while the tutorial is young)
            Run("wait 1");

            Run("tap _manufacture(Clone)/_collect");

            Assert.Equal(1, Count("FishFried"));
            Assert.Equal(0, Count("FishFresh"));
            Assert.Contains("_inventory/_prefab(Clone)/_icon sprite=FishFried", Run("screen"));
        }

        [Fact]
        public void J24_TheRadarResearchesAnAvailableRegionInASlot()
        {
            StartIn("Game");
            Open("Radar");

            Run("tap Recipe.Region.2");
            Run("tap _resultDisplay/_cook");
            Run("wait 1");

            var screen = Run("screen");
            Assert.Contains("_slot1/_progress/_timer text=\"01:5", screen);
            // The text reads free/maximum: one research of three processes leaves "2/3".
            Assert.Contains("_statusHealthBar(Clone)/_processes text=\"2/3\"", screen);
            Assert.Equal(3, Count("Plastic"));
            Assert.True(Scene.Resolve<RadarManager>().RegionInProgress("Region.2"));
        }

        [Fact]
        public void J24_AResearchRefusedAtTheProcessLimitLeavesItsRegionFree()
        {
            StartIn("Game");
            // These take all three processes, so the research below is refused.
            for (var i = 0; i < 3; i++)
            {
                Scene.Resolve<ProcessesManager>().StartProcess(300);
            }
            var radar = Build("Radar");
            Scene.Resolve<OpenStation>().Fire(radar);
            Run("wait 1");
            Run("tap Recipe.Region.2");
            Run("tap _resultDisplay/_cook");
            Assert.Contains("_noProcesses text=\"All processes are busy\"", Run("screen"));
            Run("tap _needMoreProcesses(Clone)/_ok");
            // _buy1 raises the maximum to 4 (see J25), freeing one process for the second try.
            Run("tap _buyMoreView(Clone)/_buy1");
            Run("wait 1");

            Scene.Resolve<OpenStation>().Fire(radar);
            Run("wait 1");
            Run("tap Recipe.Region.2");
            Run("tap _resultDisplay/_cook");

            // 3 processes started above plus the research make 4 in use.
            Assert.Equal(4, Scene.Resolve<ProcessesManager>().GetCurrent());
            Assert.DoesNotContain("This region is being researched", Run("screen"));
        }

        [Fact]
        public void J25_ASlotSpedUpForADublonIsReadyToTake()
        {
            StartIn("Game");
            for (var i = 0; i < 8; i++)
            {
                Scene.Resolve<QuestSignals>().Done.Fire("Tutorial01"); // speed-up waits for tutorial step 8
            }
            Open("FishNet");
            Run("tap Recipe.FishFresh");
            Run("tap _resultDisplay/_cook");
            Run("wait 1");
            Assert.DoesNotContain("TAKE", Run("screen")); // only with the take button

            Run("tap _slot1/_speedUp");
            Assert.Contains("_dudlonsCost text=\"1\"", Run("screen"));
            Run("tap _speedUpPopup(Clone)/_dublons");
            Run("wait 1");

            var screen = Run("screen");
            Assert.Contains("_slot1/_take/_buttonText text=\"TAKE\"", screen);
            Assert.Contains("_statusHealthBar(Clone)/_dublons text=\"0\"", screen);
        }

        [Fact]
        public void J25_ASlotThatFinishedUnderTheSpeedUpPopupStaysReadyAndFreesItsProcess()
        {
            StartIn("Game");
            for (var i = 0; i < 8; i++)
            {
                Scene.Resolve<QuestSignals>().Done.Fire("Tutorial01"); // speed-up waits for tutorial step 8
            }
            // A 2-second recipe, so the 3-second sleep below outlasts it.
            CookFishFresh(2);
            Run("tap _slot1/_speedUp");
            Thread.Sleep(3000); // the slot counts wall-clock seconds; it ends while the popup is open

            Run("tap _speedUpPopup(Clone)/_dublons");
            Run("wait 1");

            Assert.Contains("_slot1/_take [tap]", Run("screen"));
            // The finished slot gave its process back, leaving none in use.
            Assert.Equal(0, Scene.Resolve<ProcessesManager>().GetCurrent());
        }

        [Fact]
        public void J25_AProcessEndsWithItsStationsSlotOverAQuitAndRelaunch()
        {
            StartIn("Game");
            // A 4-second recipe, so the 4.5-second sleep outlasts it while the game is closed.
            CookFishFresh(4);
            Assert.Equal(1, Scene.Resolve<ProcessesManager>().GetCurrent());
            Restart();
            Thread.Sleep(4500); // the game is closed while the slot's wall-clock seconds run out

            // Coming back goes through the map and the raft's button.
            StartIn("Map");
            Run("tap Raft(Clone)/_button");
            Run("wait 1");

            // All three processes are free again, though the game was closed when the slot ended.
            Assert.Contains("_statusHealthBar(Clone)/_processes text=\"3/3\"", Run("screen"));
        }

        [Fact]
        public void J25_ProcessSlotsBoughtFromTheHudByVideoAndForDublonsRaiseTheMaximum()
        {
            StartIn("Game");
            Scene.Resolve<DublonSignals>().DublonAdd.Fire(5, "test");
            Run("tap _processesButton");
            Assert.Contains("_noProcesses text=\"Free processes: 3\"", Run("screen"));
            Run("tap _needMoreProcesses(Clone)/_ok");
            Assert.Contains("_buyMoreView(Clone)/_time2 text=\"1 day\"", Run("screen"));

            Run("tap _buyMoreView(Clone)/_buy1");
            Run("wait 0.1");
            // 3 processes plus the one from _buy1 make 4.
            Assert.Equal(4, Scene.Resolve<ProcessesManager>().GetMax());
            Run("tap _processesButton");
            Run("tap _needMoreProcesses2(Clone)/_ok");
            Run("tap _buyMoreView(Clone)/_buy2");
            Run("wait 1");

            var screen = Run("screen");
            Assert.Contains("_statusHealthBar(Clone)/_processes text=\"5/5\"", screen);
            // The player's 1 dublon plus the 5 added make 6. Three left means _buy2 cost 3.
            Assert.Contains("_statusHealthBar(Clone)/_dublons text=\"3\"", screen);
            Assert.DoesNotContain("_buyMoreView(Clone)", screen);
        }

        [Fact]
        public void J25_AClosedStationSlotIsBoughtForDublons()
        {
            StartIn("Game");
            Open("FishNet");
            Assert.DoesNotContain("_slot1/_buy", Run("screen")); // neither the button nor its price

            Run("tap _slot2/_buy"); // the player's 1 dublon
            Run("wait 1");
            var screen = Run("screen");
            Assert.DoesNotContain("_slot2/_buy", screen);
            Assert.Contains("_slot3/_buy/_buyCost text=\"3\"", screen);
            Assert.Contains("_statusHealthBar(Clone)/_dublons text=\"0\"", screen);

            Run("tap _slot3/_buy"); // too few dublons
            // The buy button is still there, so nothing was bought.
            Assert.Contains("_slot3/_buy [tap]", Run("screen"));
        }

        [Fact]
        public void J26_TheDisabledUpgradeOffersTheLevelForDublons()
        {
            StartIn("Game");
            // With the player's 1 dublon this makes 6. One left shows the level cost 5.
            Scene.Resolve<DublonSignals>().DublonAdd.Fire(5, "test");
            var fishNet = Build("FishNet");
            Scene.Resolve<OpenStation>().Fire(fishNet);
            Run("wait 1");

            Run("tap _upgradeDisabled");
            Run("tap _yesNoPopup(Clone)/_yesButton");
            Run("tap _craftUpgradable(Clone)/_close");
            Scene.Resolve<OpenStation>().Fire(fishNet);
            Run("wait 1");

            var screen = Run("screen");
            Assert.Contains("_stationUpgradable(Clone)/_level text=\"Level 2\"", screen);
            Assert.Contains("_statusHealthBar(Clone)/_dublons text=\"1\"", screen);
        }

        [Fact]
        public void J26_AFishNetUsedOnceUpgradesForItsIngredients()
        {
            StartIn("Game");
            Open("FishNet");
            Run("tap Recipe.FishFresh");
            Run("tap _resultDisplay/_cook");

            Run("tap _upgradeEnabled");
            Run("tap _upgradePanel(Clone)/_upgrade");

            Assert.Equal(4, Count("Wood"));
            Assert.Contains("_stationUpgradable(Clone)/_level text=\"Level 2\"", Run("screen"));
        }

        [Fact]
        public void J27_GoingToTheFullFoodStorageAndUpgradingItRaisesMaximumHunger()
        {
            StartIn("Game");
            Open("FoodStorage");
            Run("tap _backpack(Clone)/_close");
            // Level 1 food storage gives a maximum hunger of 15. The upgrade below raises it to
            // 20.
            Assert.Equal(15, Scene.Resolve<PlayerStatus>().Hunger.Maximum);

            Scene.Resolve<WindowsController>().Window<GoToStatusStoragePopupManager, string>().Fire("FoodStorage");
            Run("wait 1");
            Run("tap _goToStatusStoragePopup(Clone)/_okButton");
            Run("wait 1");
            Run("tap _statusStorage(Clone)/_upgradePanel/_upgrade");

            Assert.Equal(20, Scene.Resolve<PlayerStatus>().Hunger.Maximum);
            Assert.Equal(2, Count("Wood"));
            // Hunger keeps its value of 10 while its maximum rises.
            Assert.Contains("_statusValue text=\"10/20\"", Run("screen"));

            Scene.Resolve<Builder>().Create(Scene.Resolve<Constructions>().Find("WaterStorage"), Air.Center, new Vector3(2f, 0f, 1f), Quaternion.identity);
            // A newly built water storage starts thirst at the level 1 maximum of 15.
            Assert.Equal(15, Scene.Resolve<PlayerStatus>().Thirst.Maximum);
        }

        [Fact]
        public void J27_UpgradingTheCanopyRaisesHealthRegeneration()
        {
            StartIn("Game");
            Open("Canopy");
            Assert.Equal(1, Scene.Resolve<PlayerStatus>().Health.Regenerate);
            Assert.Contains("_statusText text=\"Health\"", Run("screen"));

            Run("tap _statusStorage(Clone)/_upgradePanel/_upgrade");

            Assert.Equal(2, Scene.Resolve<PlayerStatus>().Health.Regenerate);
            Assert.Equal(2, Count("Wood"));
        }

        [Fact]
        public void J27_TheStoragesTopLevelOffersNoUpgrade()
        {
            StartIn("Game");
            Open("FoodStorage");
            Scene.Resolve<AddItem>().Fire("Wood", 4);
            Run("tap _statusStorage(Clone)/_upgradePanel/_upgrade");
            Run("tap _statusStorage(Clone)/_upgradePanel/_upgrade");

            var screen = Run("screen");
            // Two upgrades reach level 3, where no upgrade button is left.
            Assert.Contains("_description2/_level text=\"Level 3\"", screen);
            Assert.DoesNotContain("_statusStorage(Clone)/_upgrade", screen);
        }

        [Fact]
        public void J27_TheBuildStoragePromptOpensCraftingOnTheStoragesRecipe()
        {
            StartIn("Game");
            Open("FishNet");
            Scene.Resolve<WindowsController>().Window<BuildStatusStoragePopupManager, string>().Fire("FoodStorage");
            Run("wait 1");

            Assert.Contains("_goToStatusStoragePopup(Clone)/_header text=\"NO FOOD STORAGE\"", Run("screen"));

            Run("tap _goToStatusStoragePopup(Clone)/_okButton");
            Run("wait 1");
            var screen = Run("screen");
            Assert.Contains("_resultSlot/_image sprite=FoodStorage", screen);
            Assert.DoesNotContain("_stationUpgradable(Clone)", screen);
            Run("tap _buttonCraftEnabled");
            GameObject.Find("Player").transform.position = new Vector3(1f, 1.5f, 1f);
            Run("wait 0.5");
            Camera.main.transform.rotation = Quaternion.LookRotation(new Vector3(2f, 0f, 1f) - Camera.main.transform.position);
            Run("wait 0.1");
            var action = GameObject.Find("_actionButton").GetComponent<Survival.Widgets.UI.Button.UISimpleButton>();
            action.OnPointerDown(new PointerEventData(null));
            Run("wait 0.2");
            action.OnPointerUp(new PointerEventData(null));
            Run("wait 0.2");

            // The storage just placed is level 1, so maximum hunger stays 15.
            Assert.Equal(15, Scene.Resolve<PlayerStatus>().Hunger.Maximum);
            Assert.Equal(2, Count("Wood"));
        }

        [Fact]
        public void J28_ACollectorNetsCatchDoubledByVideoGoesIntoTheBackpack()
        {
            StartIn("Game");
            var station = Build("NetForCatching");
            Scene.Resolve<TestSpawnPickable>().Fire("Wood");
            // Single throws unless the spawned wood is the only active pickable.
            var drifting = Object.FindObjectsOfType<PickableComponent>().Single(p => p.gameObject.activeSelf);
            drifting.transform.position = new Vector3(6f, 0f, 3f);
            Run("wait 3"); // it drifts through the net stretched across the raft's stern
            Assert.False(drifting.gameObject.activeSelf);
            Scene.Resolve<OpenStation>().Fire(station);
            Run("wait 1.5");
            Run("tap _collector(Clone)/_video");
            Run("wait 0.1");

            Run("tap _collector(Clone)/_collect");

            // The net's catch doubled by the video brings the backpack to 8 wood.
            Assert.Equal(8, Count("Wood"));
            Assert.True(Scene.Resolve<StationManager>().Current.StorageOutput.Cells.All(c => c.IsEmpty()));
        }

        [Fact]
        public void J29_ItemsStoredInAChestStayThereAndTheChestGrowsForDublons()
        {
            StartIn("Game");
            Open("Chest");
            Drag("_inventoryExtendable(Clone)", 0, "_chestExtendable(Clone)", 2);
            Scene.Resolve<DublonSignals>().DublonAdd.Fire(15, "test");
            Run("tap _chestExtendable(Clone)/_buyCells");
            Run("tap _extendButton");
            // The second extension costs 10.
            Assert.Contains("_chestExtendable(Clone)/_cost text=\"10\"", Run("screen"));
            Drag("_inventoryExtendable(Clone)", 1, "_chestExtendable(Clone)", 12);
            Run("tap _chestExtendable(Clone)/_buyCells");
            Run("tap _extendButton");

            var chest = Scene.Resolve<StationManager>().Current.StorageInput;
            Assert.Equal(20, chest.Length);
            Assert.Equal("Wood", chest.Cells[2].Thing.Uid.Uid);
            Assert.False(chest.Cells[12].IsEmpty());
            // Both wood moved from the backpack into the chest.
            Assert.Equal(0, Count("Wood"));
            var screen = Run("screen");
            Assert.Contains("_chestExtendable(Clone)/_inventory/_prefab(Clone)/_icon sprite=Wood", screen);
            Assert.DoesNotContain("_chestExtendable(Clone)/_buyCells", screen);
            Run("wait 1");
            // The player's 1 plus the 15 added make 16. The extensions took 15 (the first one 5,
            // then 10), leaving 1.
            Assert.Contains("_dublons text=\"1\"", Run("screen"));
        }

        [Fact]
        public void J30_DecoratedChristmasTreeGivesItsFreeGift()
        {
            StartIn("Game");
            Open("ChristmasTreeStation");
            DecorateTheTree();
            Assert.True(Object.FindObjectOfType<ChristmasTreeView>().transform.Find("Star").gameObject.activeSelf);

            Run("tap _christmas(Clone)/_makeGiftsPanel/_collect");
            var gifts = Scene.Resolve<StationManager>().Current.StorageOutput.Cells;
            var free = gifts[0].Thing.Uid.Uid;
            // Read before the take, which moves the free gift into the backpack.
            var expected = Count(free) + gifts[0].Quantity;
            var video = gifts[1].Thing.Uid.Uid;
            Run("tap _christmas(Clone)/_takeGiftsPanel/_takeGiftsAndClose");

            Assert.Equal(expected, Count(free));
            Assert.Equal(0, Count("ChristmasToyStar"));
            // The video gift stays in its cell after the free gift is taken.
            Assert.Equal(video, gifts[1].Thing.Uid.Uid);
            // Taking the gifts spends no dublons.
            Assert.Equal(1, Scene.Resolve<SaveGameManager>().GetPlayer().Dublon);
        }

        /// <summary>J30: the tree's window shows its gifts side only while gifts wait, as when it opens again after a collect.</summary>
        [Fact]
        public void J30_TheTreeShowsItsGiftsSideOnlyWhileGiftsWait()
        {
            StartIn("Game");
            var tree = Build("ChristmasTreeStation");
            Scene.Resolve<OpenStation>().Fire(tree);
            Run("wait 1");
            var screen = Run("screen");
            Assert.Contains("_christmas(Clone)/_makeGiftsPanel/_gridInput", screen);
            Assert.DoesNotContain("_takeGiftsAndClose", screen);
            Assert.DoesNotContain("_christmas(Clone)/_video", screen);

            DecorateTheTree();
            Run("tap _christmas(Clone)/_makeGiftsPanel/_collect");
            Run("tap _backpack(Clone)/_close");
            Scene.Resolve<OpenStation>().Fire(tree);
            Run("wait 1");

            screen = Run("screen");
            Assert.Contains("_christmas(Clone)/_takeGiftsPanel/_takeGiftsAndClose [tap]", screen);
            Assert.DoesNotContain("_gridInput", screen);
        }

        /// <summary>Puts a star and a red toy, added to the backpack, on the open tree.</summary>
        private static void DecorateTheTree()
        {
            Scene.Resolve<AddItem>().Fire("ChristmasToyStar", 1);
            Scene.Resolve<AddItem>().Fire("ChristmasToyRed", 1);
            Run("wait 0.1");
            // Assumes the star and the red toy land in backpack cells 6 and 7.
            Drag("_inventoryExtendable(Clone)", 6, "_makeGiftsPanel", 0);
            Drag("_inventoryExtendable(Clone)", 7, "_makeGiftsPanel", 1);
        }

        private static UIStationComponent Build(string name)
        {
            var construction = Scene.Resolve<Constructions>().Find(name);
            // Every station is built at (1, 0, 1). Single below throws if a station of that name
            // already stands, so each test builds one at most.
            Scene.Resolve<Builder>().Create(construction, Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity);
            return Object.FindObjectsOfType<UIStationComponent>().Single(s => s.Station == name);
        }

        private static void Open(string name)
        {
            Scene.Resolve<OpenStation>().Fire(Build(name));
            Run("wait 1");
        }

        /// <summary>Cooks fresh fish at a new fish net whose recipe is made to last the given wall-clock seconds.</summary>
        private static void CookFishFresh(int seconds)
        {
            // Sets Duration on the station's shared recipe definition. First throws if FishNet has
            // no FishFresh recipe.
            Scene.Resolve<Stations>().Find("FishNet").Recipes.First(r => r.Result[0].Item.Uid.Uid == "FishFresh").Duration = seconds;
            Open("FishNet");
            Run("tap Recipe.FishFresh");
            Run("tap _resultDisplay/_cook");
            Run("wait 0.5");
        }

        private static UIDragItemCell Cell(string panel, int index)
        {
            // Single throws unless exactly one active display sits under a parent of that name.
            var display = Object.FindObjectsOfType<UIDragContainerDisplay>().Single(d => d.gameObject.activeInHierarchy && d.transform.parent.name == panel);
            return display.GetComponentsInChildren<UIDragItemCell>()
                .Where(c => c.transform.parent == display.transform && c.name.EndsWith("(Clone)")).ElementAt(index);
        }

        /// <summary>Drags a cell of a panel's cell grid onto a cell of another's (the console's paths of cells are not unique).</summary>
        private static void Drag(string fromPanel, int from, string toPanel, int to)
        {
            Drag(Cell(fromPanel, from), Cell(toPanel, to));
        }
    }
}
