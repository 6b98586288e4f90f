using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Quests;
using Quests.Enums;
using Quests.Signals;
using Statistics.Signals;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>J51-J57: tutorial, quests, dialogs, descriptions, markers, alerts and local pushes.</summary>
    public class QuestsTests : GameTest
    {
        private static void StartTutorial()
        {
            StartIn("Game");
            // Gives the tutorial time to start.
            Run("wait 5");
        }

        private static Construct.Model.ConstructionInstance Build(string uid, Vector3 position)
        {
            var construction = Resolve<Construct.Model.Constructions>().Find(uid);
            return Resolve<Construct.Model.Builder>().Create(construction, Construct.Model.Air.Center, position, Quaternion.identity);
        }

        /// <summary>Passes the tutorial's steps before the given one, which starts as the tutorial starts it.</summary>
        private static void OnToTutorialStep(int index)
        {
            // The same uid is fired index times, and each firing passes one step.
            for (var i = 0; i < index; i++)
            {
                Resolve<QuestSignals>().Done.Fire("Tutorial01");
            }
            Run("wait 5");
        }

        [Fact]
        public void TutorialStartsItsFirstQuestWithHints()
        {
            StartTutorial();

            Assert.Equal("Tutorial01", Resolve<TutorialManager>().CurrentTutorialName());
            Assert.Contains(Resolve<QuestManager>().Started, q => q.Uid == "Tutorial01");
            // The current step is saved under this key.
            Assert.Equal("Tutorial01", Resolve<IDataService>().GetString("InteractableTutorial.Step"));
        }

        /// <summary>The call turns the camera to the tutorial box; the hook brings it in, and the finished quest's HUD button hands out the reward.</summary>
        [Fact]
        public void J51_HookedTutorialBoxFinishesTheFirstStepAndItsHudButtonClaimsTheReward()
        {
            StartTutorial();
            var backpack = Resolve<StackContainer>();
            // The hook brings 6 plastic and the quest's reward 2 more, for plastic + 8 in all.
            var plastic = backpack.Count(new ThingType("Plastic"));
            Run("wait 2");

            Run("tap _actionButton");
            Run("wait 3");
            Assert.Equal(plastic + 6, backpack.Count(new ThingType("Plastic")));
            Run("tap _quest1");
            Run("wait 5");

            Assert.Equal(plastic + 8, backpack.Count(new ThingType("Plastic")));
            Assert.Contains("_statusHealthBar(Clone)/_level text=\"2\"", Run("screen"));
            // After the reward, Tutorial39 is the only started quest.
            Assert.Equal("Tutorial39", Resolve<QuestManager>().Started.Single().Uid);
        }

        /// <summary>After the tutorial's swim the region quest line starts its first voyage; arriving at the anchor finishes it and its HUD button pays out.</summary>
        [Fact]
        public void J52_RegionQuestLineStartsAfterTheTutorialSwimAndPaysItsRewardFromTheHud()
        {
            StartTutorial();
            var backpack = Resolve<StackContainer>();
            var bottles = backpack.Count(new ThingType("Bottle1"));

            Resolve<QuestSignals>().Done.Fire("Tutorial45_Swim");
            Run("wait 5");
            // The first voyage of the region line is Quest_Swim_3.
            Assert.Contains(Resolve<QuestManager>().Started, q => q.Uid == "Quest_Swim_3");
            // Counts the arrival at anchor 3, which finishes the quest and pays its 2 bottles.
            Resolve<StatisticsInc>().Fire("Anchor.Swim.3");
            Run("tap _quest3");
            Run("wait 1");

            Assert.DoesNotContain(Resolve<QuestManager>().Started, q => q.Uid == "Quest_Swim_3");
            Assert.Equal(bottles + 2, backpack.Count(new ThingType("Bottle1")));
        }

        /// <summary>Tutorial08's hint: each thatch marker's tap hooks its thatch, past the boat that Tutorial33 built in front of the player.</summary>
        [Fact]
        public void J51_TheThatchMarkersHookTheThatchWithTheBoatBuiltInFrontOfThePlayer()
        {
            StartTutorial();
            // The boat stands at z = 2, in front of the player placed at z = 1 below.
            Build("Boat", new Vector3(0f, 0f, 2f));
            GameObject.Find("Player").transform.position = new Vector3(0f, 1f, 1f); // where the return from the island leaves the player
            // Ten passes bring the tutorial to Tutorial08.
            OnToTutorialStep(10);

            for (var i = 0; i < 3; i++)
            {
                // "#0" taps whichever marker is first each time. The wait covers the hook's trip,
                // and no attention alert may appear.
                Run("tap _hudMarker(Clone)/_marker(Clone)#0");
                Run("wait 7");
                Assert.DoesNotContain("_alertAttentionPopup", Run("screen"));
            }

            Assert.Equal(QuestState.Finished, Resolve<QuestManager>().Started.Single(q => q.Uid == "Tutorial08").State);
        }

        /// <summary>Tutorial44 finishes when the researched region is taken from the radar, with no other move of the player.</summary>
        [Fact]
        public void J51_TakingTheResearchedRegionFromTheRadarFinishesTutorial44()
        {
            StartTutorial();
            var radar = Build("Radar", new Vector3(1f, 0f, 2f));
            // Twelve passes bring the tutorial to the radar step.
            OnToTutorialStep(12);
            // Opens the Radar by signal instead of tapping it.
            Resolve<OpenStation>().Fire(radar.GetComponent<Survival.Components.UIStationComponent>());
            Run("wait 1");
            Run("tap Recipe.Region.2");
            Run("tap _resultDisplay/_cook");
            for (var i = 0; i < 2; i++)
            {
                Run("tap _slot1/_speedUp");
                Run("tap _speedUpPopup(Clone)/_video");
                Run("wait 1");
            }

            Run("tap _slot1/_take");

            Assert.Equal(QuestState.Finished, Resolve<QuestManager>().Started.Single(q => q.Uid == "Tutorial44_Research").State);
        }

        [Fact]
        public void TutorialPhoneCallShowsTheCallerThenThePhrases()
        {
            StartTutorial();

            Assert.Contains("_telephone/_name text=\"Captain\"", Run("screen"));
            Run("tap _telephone/_takeCall");
            Assert.Contains("text=\"Hello! Can you hear me? Pick up that box.\"", Run("screen"));
        }

        [Fact]
        public void TheBanksCloseClosesTheBankUnderTheCallAndTheHudGetsItsStatusBarBack()
        {
            StartIn("Game");
            Run("tap _bankButton");
            Run("wait 6"); // the captain calls while the bank is open

            Run("tap _bankView(Clone)/_close");

            var screen = Run("screen");
            Assert.DoesNotContain("_bankView(Clone)", screen);
            Assert.Contains("_telephone/_takeCall [tap]", screen);
            Assert.Contains("_hudPanel(Clone)/_panels/_statusHealthBar(Clone)/_bankButton [tap]", screen);
            Run("tap _telephone/_takeCall");
            Assert.Contains("text=\"Hello! Can you hear me? Pick up that box.\"", Run("screen"));
        }

        [Fact]
        public void TappedBackpackItemShowsItsDescriptionCard()
        {
            StartIn("Game");
            Run("tap _backpackButton");
            var cells = Object.FindObjectsOfType<Survival.Widgets.UIDragContainerDisplay>().Single(d => d.name == "_inventory").Cells;
            foreach (var (cell, title) in new[] { (cells[0], "WOOD"), (cells[1], "PLASTIC") }) // the card shows each time
            {
                // Down, up and then click, the order a real tap sends.
                var data = new UnityEngine.EventSystems.PointerEventData(null) { pointerEnter = cell.gameObject };
                cell.OnPointerDown(data);
                cell.OnPointerUp(data);
                cell.GetComponent<InteractableDescription.Views.ItemObjectDescription>().OnPointerClick(data);

                Assert.Contains($"_itemDescription/_title text=\"{title}\"", Run("screen"));
                Run("tap _itemDescription/_buttonClose");
                Assert.DoesNotContain("_itemDescription/_title", Run("screen"));
            }
        }

        [Fact]
        public void BuiltStationGetsAHudMarkerThatOpensIt()
        {
            StartIn("Game");
            var chest = Resolve<Construct.Model.Constructions>().Find("Chest");
            Resolve<Construct.Model.Builder>().Create(chest, Construct.Model.Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity);
            Run("wait 0.5");
            Assert.Contains("_hudMarker(Clone)/_marker(Clone) [tap]", Run("screen"));

            Run("tap _hudMarker(Clone)/_marker(Clone)");
            Assert.Contains("_secondary/_chestExtendable(Clone)/_inventory", Run("screen"));
        }

        [Fact]
        public void CookingStationGetsALocalPushForItsReadyTimeOnQuit()
        {
            StartIn("Game");
            var fishNet = Resolve<Construct.Model.Constructions>().Find("FishNet");
            Resolve<Construct.Model.Builder>().Create(fishNet, Construct.Model.Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity);
            Resolve<OpenStation>().Fire(Object.FindObjectsOfType<Survival.Components.UIStationComponent>().Single(s => s.Station == "FishNet"));
            Run("wait 1");
            Run("tap Recipe.FishFresh");
            Run("tap _resultDisplay/_cook");
            var texts = Resolve<Acme.Localization.Controllers.LocalizationManager>();
            // The push is scheduled on quit.
            Run("quit");

            // Station pushes are scheduled under id 101 here.
            var push = UPushlibrary.UPush.Scheduled[101];
            Assert.Equal(texts.Get("Station.Manufacture", "FishNet"), push.Title);
            Assert.Equal(texts.Get("FishFresh", "Name") + " - " + texts.Get("StationPush.Other"), push.Message);
            // The delay is in seconds and may be up to 5 seconds short of 60, to allow for the
            // time spent since cooking started.
            Assert.InRange(push.Delay, 55, 60);
        }

        [Fact]
        public void AlertShowsItsTextAndClosesWithOk()
        {
            StartIn("Game");
            var windows = Resolve<Acme.Gui.Controllers.WindowsController>();

            // The alert takes a text key and shows the localized text.
            windows.Window<Survival.Windows.AlertPopupManager, string>().Fire("NotEnoughProducts");
            Assert.Contains("_description text=\"Not enough resources\"", Run("screen"));
            Run("tap _okButton");
            Assert.DoesNotContain("Not enough resources", Run("screen"));

            windows.Window<Survival.Windows.AlertAttentionPopupManager, string>().Fire("RestorePurchases");
            Assert.Contains("_description text=\"No purchases to restore\"", Run("screen"));
        }
    }
}
