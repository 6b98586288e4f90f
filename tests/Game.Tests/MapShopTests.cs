using System.Linq;
using System.Text.RegularExpressions;
using Acme.Market;
using Containers.Controllers;
using DefaultNamespace;
using Dublons.Signals;
using Quests.Signals;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.MapEvents;
using Survival.SpecialOfferModul;
using Survival.Windows.Panels;
using Survival.Widgets.UI.Cells_Controllers;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>J43-J50: the global map and travel, the bank, the special offer, dublons and ads.</summary>
    public class MapShopTests : GameTest
    {
        /// <summary>
        /// Read from the stored player data, not from the HUD text.
        /// </summary>
        private static int Dublons => Resolve<PlayerManager>().GetPlayerJson().Dublon;

        private static void BuyFirstPack()
        {
            // Only cells directly under _iapContainer count. The first pack is that container's
            // first child.
            UnityEngine.Object.FindObjectsOfType<UIRegularIAPCell>()
                .First(c => c.transform.parent.name == "_iapContainer" && c.transform.parent.GetChild(0) == c.transform).Click();
        }

        [Fact]
        public void J47_BankSellsDublonsOnlyWhenTheStoreIsPaid()
        {
            StartIn("Game");
            Run("tap _bankButton");
            Assert.Contains("_cost text=\"$0.99\"", Run("screen"));

            // While the store is unpaid, a purchase changes nothing. The player keeps the starting
            // 1 dublon and no popup shows.
            BuyFirstPack();
            Assert.Equal(1, Dublons);
            Assert.DoesNotContain("_purchasePopup", Run("screen"));

            Resolve<MarketController>().Paid = true;
            BuyFirstPack();
            Run("wait 1");
            // The first pack adds 100 to the starting 1.
            Assert.Equal(101, Dublons);
            Assert.Contains("_purchasePopup(Clone)/_count text=\"100\"", Run("screen"));
        }

        [Fact]
        public void J48_SpecialOfferOpensFromTheHudIconAndGivesItsRewardWhenPaid()
        {
            StartIn("Game");
            // Fires the transition the HUD icon uses instead of tapping it.
            Resolve<SpecialOfferStarter.Transitions>().SpecialOffer.Fire();
            string screen = Run("screen");
            Assert.Contains("_realMoneyCost text=\"$4.99\"", screen);
            Assert.Contains("_moneyInOffer text=\"500\"", screen);

            Resolve<MarketController>().Paid = true;
            Run("tap _specialOffer(Clone)/_buyButton");
            Run("wait 1");
            // The offer's 500 dublons plus the starting 1.
            Assert.Equal(501, Dublons);
            Assert.Contains("_purchasePopup(Clone)", Run("screen"));
        }

        [Fact]
        public void J49_NotEnoughDublonsAsksToOpenTheBank()
        {
            StartIn("Game");
            var signals = Resolve<DublonSignals>();
            bool spent = false, refused = false;

            // 5 is more than the 1 held, so only the refusal callback runs, the balance stays, and
            // a yes/no popup offers the bank.
            signals.DublonSubtract.Fire(5, () => spent = true, () => refused = true, "test");
            Assert.True(refused);
            Assert.False(spent);
            Assert.Equal(1, Dublons);
            Run("tap _yesNoPopup(Clone)/_yesButton");
            Assert.Contains("_bankView(Clone)", Run("screen"));

            signals.DublonAdd.Fire(10, "test");
            // 1 + 10 = 11 minus 5 leaves 6. With enough dublons the refusal callback is never
            // needed, so null is passed.
            signals.DublonSubtract.Fire(5, () => spent = true, null, "test");
            Assert.True(spent);
            Assert.Equal(6, Dublons);
        }

        [Fact]
        public void J50_TheBanksVideoGivesFiveDublonsAndAnInterstitialOpensTheNoAdsWindow()
        {
            StartIn("Game");
            Run("tap _bankButton");
            Run("tap VideoCell/_showButton");
            Run("wait 1");
            // The video's 5 dublons plus the starting 1. The video button is gone once watched.
            Assert.Equal(6, Dublons);
            var screen = Run("screen");
            Assert.Contains("_purchasePopup(Clone)/_count text=\"5\"", screen);
            Assert.DoesNotContain("VideoCell/_showButton", screen);

            Run("tap _purchasePopup(Clone)/_ok");
            Run("tap _bankView(Clone)/_close");
            // Without a paid purchase this interstitial brings up the no-ads window, whose ok
            // opens the bank. The next test shows the window no longer appears after a paid
            // purchase.
            Resolve<AdvertiseShow>().ShowInterstitial("islandreturn");
            Run("wait 0.1");
            Run("tap _infoWindowNoAdv(Clone)/_okButton");
            Assert.Contains("_bankView(Clone)", Run("screen"));
        }

        [Fact]
        public void APaidPurchaseTurnsTheInterstitialsOff()
        {
            StartIn("Game");
            Run("tap _bankButton");
            Resolve<MarketController>().Paid = true;
            BuyFirstPack();
            Run("wait 1");
            Run("tap _purchasePopup(Clone)/_ok");
            Run("tap _bankView(Clone)/_close");

            Resolve<AdvertiseShow>().ShowInterstitial("islandreturn");
            Run("wait 0.1");
            Assert.DoesNotContain("_infoWindowNoAdv(Clone)", Run("screen"));
        }

        [Fact]
        public void J43_GlobalMapOpensFromTheHudAndACloudLeadsToTheRadar()
        {
            StartIn("Game");
            for (var i = 0; i < 12; i++)
            {
                Resolve<QuestSignals>().Done.Fire("Tutorial01"); // the HUD shows the map button from tutorial step 12
            }
            Run("wait 0.1");
            Run("tap _mapButton");
            Assert.Contains("_interfaceView(Clone)/_homeButton", Run("screen"));

            // The cloud of an unopened region closes the map and opens the crafting window.
            Run("tap Region2/Cloud");
            string screen = Run("screen");
            Assert.DoesNotContain("_interfaceView(Clone)", screen);
            Assert.Contains("_crafting(Clone)", screen);
        }

        [Fact]
        public void J45_RadarOpensARegionOnceAndItsCloudLeavesTheMap()
        {
            StartIn("Game");
            var radar = Resolve<RadarManager>();
            Assert.False(radar.RegionInProgress("Region.2"));
            // The first query returns false and the second returns true, so asking once leaves the
            // region in progress.
            Assert.True(radar.RegionInProgress("Region.2"));

            radar.SetRegionOpen("Region.2");
            Assert.Contains(2, Resolve<GlobalMapManager>().GetOpenRegion());
            Run("tap _mapButton");
            // Once the region is open its cloud is gone. The console finds no active object to
            // tap.
            Assert.Contains("no active object", Run("tap Region2/Cloud"));
        }

        [Fact]
        public void J46_ExplorationEventStartsForDublonsAndItsRewardGoesToTheBackpack()
        {
            StartIn("Game");
            // On the second launch, on saved data, the game starts in the Map.
            Restart();
            StartIn("Map");
            Run("tap _eventPanel(Clone)/_start");
            // Declining the cost leaves the event unstarted.
            Run("tap _yesNoPopup(Clone)/_noButton");
            Assert.Contains("_eventPanel(Clone)/_start", Run("screen"));

            Resolve<DublonSignals>().DublonAdd.Fire(10, "test");
            Run("tap _eventPanel(Clone)/_start");
            Restart();
            StartIn("Map");
            Run("wait 1");
            string screen = Run("screen");
            // 1 + 10 = 11, and starting the event costs 5.
            Assert.Equal(6, Dublons);
            // After the relaunch the event is still running, with 1 to 2 minutes left.
            Assert.Matches("_timer text=\"0[12]:", screen);
            Assert.DoesNotContain("_eventPanel(Clone)/_reward ", screen);

            Resolve<MapEventsManager>().QuickFinishEvent("Raft");
            Run("wait 1");
            Run("tap _eventPanel(Clone)/_reward");
            // The reward count is read from the screen as a single digit and must match the metal
            // in the backpack.
            string metal = Regex.Match(Run("screen"), "_reward1/_count text=\"(\\d)\"").Groups[1].Value;
            Run("tap _rewardView(Clone)/_take");
            Assert.Equal(int.Parse(metal), Resolve<StackContainer>().Count("Metal"));
            Assert.False(Resolve<MapEventsManager>().GetEvent("Raft").IsStarted);
            Assert.DoesNotContain("_rewardView(Clone)", Run("screen"));
        }

        [Fact]
        public void J44_RaftSailsToANewAnchorAndTheVideoBoostEndsTheTrip()
        {
            TapAnchor2OnTheMap();
            Assert.Contains("_anchorSwimWindow(Clone)/_time text=\"00:01:00\"", Run("screen"));

            Run("tap _anchorSwimWindow(Clone)/_ok");
            Assert.Contains("_anchorSwim/_cost text=\"1\"", Run("screen"));
            Assert.Equal(Position.ToAnchor, Resolve<JourneyManager>().GetPlayerPosition());

            Run("tap _anchorSwim/_accVideoButton");
            Run("wait 2");
            // The video boost costs nothing, so the starting 1 dublon remains.
            Assert.Equal(1, Dublons);
            Assert.Equal(Position.Anchor, Resolve<JourneyManager>().GetPlayerPosition());
            Assert.Equal(2, Resolve<PlayerPositionManager>().GetAnchor());
            Assert.Contains(2, Resolve<JourneyManager>().GetVisitedAnchors());
        }

        /// <summary>Stands the raft at anchor 1 with region 2 open and taps anchor 2 on the map.</summary>
        private static void TapAnchor2OnTheMap()
        {
            StartIn("Game");
            Run("wait 1");
            // Anchor 2 can only be picked with the raft at anchor 1 and region 2 open.
            Resolve<PlayerPositionManager>().StandToAnchor(1);
            Resolve<RadarManager>().SetRegionOpen("Region.2");
            Resolve<HudControlsManager.Transitions>().MapWindow.Fire();
            Run("tap Anchor2");
        }

        private static void SetOffForAnchor2()
        {
            TapAnchor2OnTheMap();
            Run("tap _anchorSwimWindow(Clone)/_ok");
        }

        private static void Relaunch()
        {
            Restart();
            StartIn("Map");
            // After the relaunch the Map's raft button enters the game.
            Run("tap Raft(Clone)/_button");
            Run("wait 2");
        }

        /// <summary>J44/J43: a voyage quit on the way is still under way at the next launch: the map offers no new one, and it arrives.</summary>
        [Fact]
        public void J44_AVoyageQuitOnTheWayGoesOnAtTheNextLaunch()
        {
            SetOffForAnchor2();
            Relaunch();

            Assert.True(Resolve<PlayerPositionManager>().InTrip());
            Run("tap _mapButton");
            Run("tap Anchor2");
            Assert.DoesNotContain("_anchorSwimWindow(Clone)", Run("screen"));
            Run("tap _interfaceView(Clone)/_homeButton");
            // The coin boost ends the trip that carried over from the previous launch.
            Run("tap _anchorSwim/_accCoinButton");
            Run("wait 2");
            Assert.Equal(2, Resolve<PlayerPositionManager>().GetAnchor());
            Assert.Equal(Position.Anchor, Resolve<JourneyManager>().GetPlayerPosition());
        }

        /// <summary>J44: a voyage boosted and quit before its arrival's shading ends arrives at the next launch.</summary>
        [Fact]
        public void J44_AVoyageQuitAtItsEndArrivesAtTheNextLaunch()
        {
            SetOffForAnchor2();
            Run("tap _anchorSwim/_accCoinButton");
            // Quits right after the boost, before the arrival finishes.
            Relaunch();

            Assert.Equal(Position.Anchor, Resolve<JourneyManager>().GetPlayerPosition());
            Assert.Equal(2, Resolve<PlayerPositionManager>().GetAnchor());
            Assert.Contains(2, Resolve<JourneyManager>().GetVisitedAnchors());
        }

        /// <summary>J52/J45: the region line sails anchor by anchor to the last, each voyage claimed from the HUD; region 3's cloud leads to the Radar, which opens it.</summary>
        [Fact]
        public void RegionQuestLineSailsToTheLastAnchorAndTheRadarOpensRegion3()
        {
            StartIn("Game");
            for (var i = 0; i < 12; i++)
            {
                Resolve<QuestSignals>().Done.Fire("Tutorial01"); // the HUD's map button and the Radar's speed-up come with the tutorial's steps
            }
            Run("wait 1");
            Resolve<PlayerPositionManager>().StandToAnchor(1);
            Resolve<RadarManager>().SetRegionOpen("Region.2");
            // The Radar must stand on the raft so that region 3's cloud leads to it.
            Resolve<Construct.Model.Builder>().Create(Resolve<Construct.Model.Constructions>().Find("Radar"), Construct.Model.Air.Center, new UnityEngine.Vector3(1f, 0f, 1f), UnityEngine.Quaternion.identity);
            // This completion starts the region quest line.
            Resolve<QuestSignals>().Done.Fire("Tutorial45_Swim");
            var bottles = Resolve<StackContainer>().Count("Bottle1");
            // Sails anchors 2 to 7. Only the voyages to anchors 3 to 7 are claimed, and 5 claims
            // at 2 bottles each give the 10 bottles checked below.
            for (var anchor = 2; anchor <= 7; anchor++)
            {
                Run("wait 5");
                Run("tap _mapButton");
                Run("tap Anchor" + anchor);
                Run("tap _anchorSwimWindow(Clone)/_ok");
                Run("tap _anchorSwim/_accVideoButton");
                Run("wait 3");
                if (anchor > 2)
                {
                    // The button is found by its quest uid and tapped by its object name.
                    Run("tap " + UnityEngine.Object.FindObjectsOfType<Survival.Widgets.UIQuestButton>().Single(b => b.Uid == "Quest_Swim_" + anchor).name);
                }
            }
            Assert.Equal(7, Resolve<PlayerPositionManager>().GetAnchor());
            Assert.Equal(bottles + 10, Resolve<StackContainer>().Count("Bottle1"));

            Run("tap _mapButton");
            Run("tap Region3/Cloud");
            Run("tap Recipe.Region.3");
            Run("tap _resultDisplay/_cook");
            // Two videos speed the research up enough to take it.
            for (var video = 0; video < 2; video++)
            {
                Run("tap _slot1/_speedUp");
                Run("tap _speedUpPopup(Clone)/_video");
                Run("wait 1");
            }
            Run("tap _progressDisplay/_slot1/_take");
            Assert.Contains(3, Resolve<GlobalMapManager>().GetOpenRegion());
        }
    }
}
