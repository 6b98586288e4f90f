using System.Linq;
using Acme.Market;
using DefaultNamespace;
using Dublons.Signals;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.SpecialOfferModul;
using Survival.Widgets.UI.Cells_Controllers;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>J43-J50: the global map and travel, the bank, the special offer, dublons and ads.</summary>
    public class MapShopTests : GameTest
    {
        private static T Resolve<T>()
        {
            return UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }

        private static int Dublons => Resolve<PlayerManager>().GetPlayerJson().Dublon;

        private static void BuyFirstPack()
        {
            UnityEngine.Object.FindObjectsOfType<UIRegularIAPCell>()
                .First(c => c.transform.parent.name == "_iapContainer" && c.transform.parent.GetChild(0) == c.transform).Click();
        }

        [Fact]
        public void J47_BankSellsDublonsOnlyWhenTheStoreIsPaid()
        {
            StartIn("Game");
            Run("tap _bankButton");
            Assert.Contains("_cost text=\"$0.99\"", Run("screen"));

            BuyFirstPack();
            Assert.Equal(1, Dublons);
            Assert.DoesNotContain("_purchasePopup", Run("screen"));

            Resolve<MarketController>().Paid = true;
            BuyFirstPack();
            Run("wait 1");
            Assert.Equal(101, Dublons);
            Assert.Contains("_purchasePopup(Clone)/_count text=\"100\"", Run("screen"));
        }

        [Fact]
        public void J48_SpecialOfferOpensFromTheHudIconAndGivesItsRewardWhenPaid()
        {
            StartIn("Game");
            Resolve<SpecialOfferStarter.Transitions>().SpecialOffer.Fire();
            string screen = Run("screen");
            Assert.Contains("_realMoneyCost text=\"$4.99\"", screen);
            Assert.Contains("_moneyInOffer text=\"500\"", screen);

            Resolve<MarketController>().Paid = true;
            Run("tap _specialOffer(Clone)/_buyButton");
            Run("wait 1");
            Assert.Equal(501, Dublons);
            Assert.Contains("_purchasePopup(Clone)", Run("screen"));
        }

        [Fact]
        public void J49_NotEnoughDublonsAsksToOpenTheBank()
        {
            StartIn("Game");
            var signals = Resolve<DublonSignals>();
            bool spent = false, refused = false;

            signals.DublonSubtract.Fire(5, () => spent = true, () => refused = true, "test");
            Assert.True(refused);
            Assert.False(spent);
            Assert.Equal(1, Dublons);
            Run("tap _yesNoPopup(Clone)/_yesButton");
            Assert.Contains("_bankView(Clone)", Run("screen"));

            signals.DublonAdd.Fire(10, "test");
            signals.DublonSubtract.Fire(5, () => spent = true, null, "test");
            Assert.True(spent);
            Assert.Equal(6, Dublons);
        }

        [Fact]
        public void J50_VideosNeverPlayAndTheNoAdsWindowLeadsToTheBank()
        {
            StartIn("Game");
            Run("tap _bankButton");
            Run("tap VideoCell/_showButton");
            Run("wait 1");
            Assert.Equal(1, Dublons);
            Assert.False(Resolve<AdvertiseShow>().IsVideoReady());

            Run("tap _bankView(Clone)/_close");
            Resolve<AdvertiseShow.Transitions>().DisableAdv.Fire();
            Run("tap _infoWindowNoAdv(Clone)/_okButton");
            Assert.Contains("_bankView(Clone)", Run("screen"));
        }
        [Fact]
        public void J43_GlobalMapOpensFromTheHudAndACloudLeadsToTheRadar()
        {
            StartIn("Game");
            Run("tap _mapButton");
            Assert.Contains("_interfaceView(Clone)/_homeButton", Run("screen"));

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
            Assert.True(radar.RegionInProgress("Region.2"));

            radar.SetRegionOpen("Region.2");
            Assert.Contains(2, Resolve<GlobalMapManager>().GetOpenRegion());
            Run("tap _mapButton");
            Assert.Contains("no active object", Run("tap Region2/Cloud"));
        }
    }
}
