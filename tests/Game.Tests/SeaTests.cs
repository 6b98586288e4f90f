using System.Linq;
using Construct.Model;
using DamageSystem;
using Dublons.Signals;
using Installers;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Components;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>J36-J42: sharks and other enemies, islands and their loot.</summary>
    public class SeaTests : GameTest
    {
        /// <summary>
        /// Single throws unless exactly one enemy manager has the truncated uid "Shark", so every
        /// test here relies on the scene spawning one shark.
        /// </summary>
        private static IEnemyManager Shark() => Resolve<EnemyFabric>().GetManagers().Values.Single(m => m.GetTruncateUid == "Shark");

        /// <summary>
        /// Builds a box on the spot and opens its window through the pickup signal. The Uid is the
        /// type's name, so two boxes of the same type share a Uid.
        /// </summary>
        private static DropContainerComponent OpenBoxNextToPlayer(DropContainers.Type type)
        {
            var box = new GameObject("Box") { tag = "DropContainer" }.AddComponent<DropContainerComponent>();
            box.Type = type;
            box.Uid = type.ToString();
            // The box is placed where the player stands, so no walk is needed before the pickup.
            box.transform.position = Object.FindObjectOfType<Movement>().transform.position;
            Resolve<DropContainerManager>().CreateContainer(box, "Hat");
            Resolve<OnPickupDropContainer>().Fire(box);
            Run("wait 0.5");
            return box;
        }

        private static void HoldSpearOnTheRaft()
        {
            // The belt is bound with the id "belt", so it is resolved by that id from the scene's
            // container.
            var belt = Object.FindObjectOfType<SceneContext>().Container.ResolveId<Containers.IStorage>("belt");
            // First throws if the belt has no empty cell.
            var cell = belt.Cells.First(c => c.IsEmpty());
            cell.Put(Resolve<Things.Models.Items>().Get("Spear"), 1);
            // Exactly one cell stays selected, which makes the spear the held item.
            foreach (var c in belt.Cells)
            {
                c.Selected = c == cell;
            }
            var player = Object.FindObjectOfType<Movement>().transform;
            // This fixed spot on the raft is where the shark tests stand the player.
            player.position = new Vector3(0f, 1.5f, 2.4f);
            Run("wait 0.5");
        }

        /// <summary>Holds the shark in front of the player, turns to it and holds the HUD's action button.</summary>
        private static void SwingSpearAt(IEnemyManager shark)
        {
            var player = Object.FindObjectOfType<Movement>().transform;
            var target = shark.GetObject.transform;
            // Killing the shark's tweens stops its swim movement from overwriting the position set
            // next.
            DG.Tweening.ShortcutExtensions.DOKill(target);
            // The shark goes 1.8 units ahead of the camera along the player's facing and 0.5 up.
            target.position = Camera.main.transform.position + player.forward * 1.8f + Vector3.up * 0.5f;
            // The turn takes 0.1 s, and the wait after it is longer.
            Resolve<Survival.Signals.PlayerLookAt>().Fire(target.position, 0.1f);
            Run("wait 0.2");
            var button = GameObject.Find("_actionButton").GetComponent<Survival.Widgets.UI.Button.UISimpleButton>();
            // The button is held for 0.5 s before release, so the swing gets a full press.
            button.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
            Run("wait 0.5");
            button.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null));
            Run("wait 0.5");
        }

        [Fact]
        public void SharkAroundTheRaftTakesSpearHitsOnItsHpBarAndDiesIntoLoot()
        {
            StartIn("Game");
            var shark = Shark();
            // The HP bar is hidden until the shark's first hit.
            Assert.DoesNotContain("_healthBarPrefab(Clone)", Run("screen"));

            HoldSpearOnTheRaft();
            SwingSpearAt(shark);
            Assert.Contains("_healthBarPrefab(Clone)/_slider", Run("screen"));

            // There are at most nine more swings, which makes ten in all. The loop stops as soon
            // as the bar is gone.
            for (var i = 0; i < 9 && Run("screen").Contains("_healthBarPrefab(Clone)"); i++)
            {
                SwingSpearAt(shark);
            }
            Run("wait 2");
            // A dead shark is switched to the DropContainer layer, which is how its turning into
            // loot is detected.
            Assert.Equal("DropContainer", LayerMask.LayerToName(shark.GetObject.layer));
        }

        [Fact]
        public void J36_SharkBitesTheNearestFoundationBlocksCraftingAndTheEnemyButtonTurnsThePlayerToIt()
        {
            StartIn("Game");
            var shark = Shark();
            Run("wait 0.5");
            Assert.DoesNotContain("_staticEnsPanel(Clone)", Run("screen"));

            // What SharkAttack fires when the timer for the next attack ends.
            Resolve<EnemyActionDone>().Fire(shark.GetUid, DefaultNamespace.Survival.Ai.Enemy.TypeEndAction.Done);
            Run("wait 5");
            var sharkAt = shark.GetObject.transform.position;
            // The bite brings the shark within 2 units of the world origin.
            Assert.True(Vector3.Distance(sharkAt, Vector3.zero) < 2f);
            Run("tap _craftingButton");
            // Crafting must not open while the shark attacks.
            Assert.DoesNotContain("_crafting(Clone)", Run("screen"));

            Assert.Contains("_staticEnsPanel(Clone)/_icon sprite=icon_shark", Run("screen"));
            Run("tap _staticEnsPanel(Clone)/_button");
            Run("wait 0.5");
            var toShark = sharkAt - Object.FindObjectOfType<Movement>().transform.position;
            // The angle is measured in the horizontal plane and allows 5 degrees.
            Assert.True(Vector3.Angle(Object.FindObjectOfType<Movement>().transform.forward, new Vector3(toShark.x, 0f, toShark.z)) < 5f);

            var bitten = shark.GetObject.GetComponent<DefaultNamespace.Survival.Ai.EnemyShark.SharkAttack>().GetNearObject();
            // Unity's == reports a destroyed object as null, unlike Assert.Null, so the bitten
            // block's destruction is checked with ==.
            Assert.True(bitten != null);
            Run("wait 21");
            // After 21 s the bitten foundation has been destroyed.
            Assert.True(bitten == null);
        }

        [Fact]
        public void ASharkCrossingTheCatchingNetsReachSwimsOnToTheRaftAndBitesIt()
        {
            StartIn("Game");
            var shark = Shark();
            // A catching net is built at (1, 0, 2) on the raft, and the shark is then put at (-20,
            // 0, 4), so its path to the raft passes the net.
            Resolve<Builder>().Create(Resolve<Constructions>().Find("NetForCatching"), Air.Center, new Vector3(1f, 0f, 2f), Quaternion.identity);
            Run("wait 0.5");
            DG.Tweening.ShortcutExtensions.DOKill(shark.GetObject.transform);
            shark.GetObject.transform.position = new Vector3(-20f, 0f, 4f);

            Resolve<EnemyActionDone>().Fire(shark.GetUid, DefaultNamespace.Survival.Ai.Enemy.TypeEndAction.Done);
            Run("wait 8");

            Assert.True(shark.GetObject.GetComponent<DefaultNamespace.Survival.Ai.EnemyShark.SharkAttack>().GetNearObject() != null);
        }

        [Fact]
        public void TakeAllFromASharkCorpseMovesItsLootToTheBackpack()
        {
            StartIn("Game");
            var shark = Shark();
            // 1000 damage kills the shark in one call, and the 2 s wait lets it turn into loot.
            Resolve<DamageManager>().DoDamage(shark.GetObject, 1000);
            Run("wait 2");
            shark.GetObject.transform.position = Object.FindObjectOfType<Movement>().transform.position;

            // The corpse carries a DropContainerComponent, so it opens like a box.
            Resolve<OnPickupDropContainer>().Fire(shark.GetObject.GetComponent<DropContainerComponent>());
            Run("wait 0.5");
            Assert.Contains("_dropContainer(Clone)/_header text=\"Loot\"", Run("screen"));
            Run("tap _onTakeAll");
            Run("wait 0.5");

            Assert.DoesNotContain("_dropContainer(Clone)", Run("screen"));
            Run("tap _backpackButton");
            Run("wait 0.5");
            Assert.Contains("_inventory/_prefab(Clone)/_icon sprite=Hat", Run("screen"));
        }

        /// <summary>J16/J15: a box's Take All into a full backpack asks for space; the extension bought there shows at once in the open backpack, whose new cells take drags.</summary>
        [Fact]
        public void TheBackpackExtendedFromThePopupOverItShowsItsNewCellsAndCost()
        {
            StartIn("Game");
            Resolve<DublonSignals>().DublonAdd.Fire(10, "test");
            Resolve<AddItem>().Fire("Wood", 294); // 300 wood fill the free cells
            Run("wait 0.5");
            OpenBoxNextToPlayer(DropContainers.Type.Open);
            Run("tap _onTakeAll");
            Run("tap _notEnoughSpacePopup(Clone)/_extendButton");
            Run("wait 0.5");

            var screen = Run("screen");
            // The extended backpack shows 25 tappable cells.
            Assert.Equal(25, System.Text.RegularExpressions.Regex.Matches(screen, @"_inventoryExtendable\(Clone\)/_inventory/_prefab\(Clone\) \[tap\]").Count);
            Assert.Contains("_inventoryExtendable(Clone)/_cost text=\"10\"", screen);
            // Cell #22 is one of the new cells. The drag has worked when backpack cell 0 is empty.
            Run("drag _inventoryExtendable(Clone)/_inventory/_prefab(Clone)#0 _inventoryExtendable(Clone)/_inventory/_prefab(Clone)#22");
            Assert.Null(Resolve<Containers.Controllers.ContainersFactory>().Container("Backpack", 0).Cells[0].Thing);
        }

        /// <summary>J44/J37: after an island trip and the way back, an anchor voyage's arrival leaves no swim window behind.</summary>
        [Fact]
        public void AnAnchorVoyageAfterAnIslandTripEndsWithoutTheSwimWindow()
        {
            SwimTo(IslandsAtAnchor(1));
            Run("tap _telephone/_takeCall"); // the first launch's call comes meanwhile
            Run("tap _continue");
            Run("tap _close");
            // The back-to-raft popup is opened directly instead of through the HUD.
            Resolve<Acme.Gui.Controllers.WindowsController>().Window<Survival.Windows.BackToRaftPopupManager>().Fire();
            Run("wait 0.5");
            Run("tap _backToRaftPopup(Clone)/_ok");
            Run("wait 2");
            Run("tap _infoWindowNoAdv(Clone)/_closeButton");
            Resolve<Survival.GlobalMap.PlayerPositionManager>().StandToAnchor(1);
            // Region 2 must be open for Anchor2 to be tapped on the map.
            Resolve<Survival.GlobalMap.RadarManager>().SetRegionOpen("Region.2");
            Resolve<Survival.Windows.Panels.HudControlsManager.Transitions>().MapWindow.Fire();
            Run("tap Anchor2");
            Run("tap _anchorSwimWindow(Clone)/_ok");
            Run("tap _anchorSwim/_accVideoButton");
            Run("wait 5");

            // The voyage has arrived when the player stands at anchor 2.
            Assert.Equal(2, Resolve<Survival.GlobalMap.PlayerPositionManager>().GetAnchor());
            Assert.DoesNotContain("_swimIslandWindow(Clone)", Run("screen"));
        }

        /// <summary>J37/J4: a trip paused from the HUD goes on from where it stopped once the pause window is closed.</summary>
        [Fact]
        public void AnIslandTripPausedAndResumedReachesTheIsland()
        {
            var island = IslandsAtAnchor(1);
            SetOff();
            Run("wait 4");
            Run("tap _pauseButton");
            // The pause window hides the trip window, and closing it brings the window back.
            Assert.DoesNotContain("_swimIslandWindow(Clone)", Run("screen"));
            Run("tap _pause(Clone)/_close");
            Assert.Contains("_swimIslandWindow(Clone)/_time", Run("screen"));
            AssertArrivesAfterTheWait(island);
        }

        /// <summary>J37/J44: a trip to an island quit on the way goes on at the next launch and arrives, its food and water charged once.</summary>
        [Fact]
        public void AnIslandTripQuitOnTheWayResumesAtTheNextLaunchAndReachesTheIsland()
        {
            var island = IslandsAtAnchor(1);
            SetOff();
            Run("wait 4");
            // Hunger is read mid-trip so the restart can be shown to charge nothing more.
            var hunger = Resolve<Survival.Models.PlayerStatus>().Hunger.Value;
            Restart();
            StartIn("Map");
            Run("tap Raft(Clone)/_button");
            Run("wait 2");

            Run("tap _thirstHungerAlert(Clone)/_close"); // the trip spent the food and water
            Run("wait 1");

            // After the restart the trip shows twenty-odd seconds left.
            Assert.Contains("_swimIslandWindow(Clone)/_time text=\"00:2", Run("screen"));
            // A drop of at most 1 means the food was not charged a second time on resume.
            Assert.InRange(Resolve<Survival.Models.PlayerStatus>().Hunger.Value, hunger - 1, hunger);
            AssertArrivesAfterTheWait(island);
        }

        [Fact]
        public void J40_DoubleOpensTheDoubleRewardWhoseVideoDoublesTheLootAndCrackOpensAClosedBox()
        {
            StartIn("Game");
            OpenBoxNextToPlayer(DropContainers.Type.Open);
            Run("tap _onDouble");
            Run("wait 0.5");
            Assert.DoesNotContain("_dropContainer(Clone)", Run("screen"));
            Assert.Contains("_doubleReward(Clone)/_inventory/_prefab(Clone)/_icon sprite=Spear", Run("screen"));
            Run("tap _doubleReward(Clone)/_videoButton");
            Run("wait 0.5");
            Assert.DoesNotContain("_doubleReward(Clone)", Run("screen"));
            // The video doubled the box's spear into 2.
            Assert.Equal(2, Resolve<Containers.Controllers.StackContainer>().Count("Spear"));

            OpenBoxNextToPlayer(DropContainers.Type.Close);
            Run("tap _onBreak");
            Run("wait 0.5");

            Assert.DoesNotContain("_dropContainerClosed(Clone)", Run("screen"));
            // Breaking a closed box turns it into another type.
            Assert.NotEqual(DropContainers.Type.Close, Resolve<DropContainerManager>().Current.Type);
        }

        /// <summary>J40/J54: a loot cell tapped in a box's window, a locked one broken open too, opens the item's card.</summary>
        [Fact]
        public void J40_ALootCellTappedInABoxWindowOpensTheItemsCard()
        {
            StartIn("Game");
            foreach (var type in new[] { DropContainers.Type.Open, DropContainers.Type.Close })
            {
                OpenBoxNextToPlayer(type);
                if (type == DropContainers.Type.Close)
                {
                    Run("tap _onBreak");
                    Run("wait 0.5");
                }
                // The first cell's sprite name is captured before the tap so the card can be
                // matched to it.
                var first = System.Text.RegularExpressions.Regex.Match(Run("screen"), @"_dropContainer\(Clone\)/_inventory/_prefab\(Clone\)/_icon sprite=(\w+)");
                Run("tap _dropContainer(Clone)/_inventory/_prefab(Clone)#0");
                Run("wait 0.5");
                Assert.Contains("_itemFindDescription/_icon sprite=" + first.Groups[1].Value, Run("screen"));
                Run("tap _itemFindDescription/_buttonClose");
                // Both windows are closed so the next box in the loop opens on a clear screen.
                Run("tap _backpack(Clone)/_close");
                Run("wait 0.5");
            }
        }

        [Fact]
        public void ArmyBoxOpensForADublonAndIsGoneWhenClosed()
        {
            StartIn("Game");
            var box = OpenBoxNextToPlayer(DropContainers.Type.Close2);
            Assert.Contains("_armyBoxOpen(Clone)/_open/_forCoins/_cost text=\"1\"", Run("screen"));

            Run("tap _open");
            Run("wait 0.5");
            Assert.Contains("_armyBoxOpen(Clone)/_layout/_prefabItemSlot(Clone)/_image sprite=Axe", Run("screen"));
            Run("tap _armyBoxOpen(Clone)/_close");
            Run("wait 0.5");

            Assert.DoesNotContain("_armyBoxOpen(Clone)", Run("screen"));
            // Unity's == treats the destroyed box as null.
            Assert.True(box == null);
        }

        [Fact]
        public void MainBoxOpensPrizeByPrizeFreeByVideoThenForDublonsAndIsGoneWhenEmptied()
        {
            StartIn("Game");
            var box = OpenBoxNextToPlayer(DropContainers.Type.Main);
            Run("tap _open");
            Run("wait 0.5");
            Assert.Contains("_againText text=\"Open again 1/3\"", Run("screen"));
            Run("tap _againButton");
            Assert.DoesNotContain("_cost text=", Run("screen")); // the second open is by video
            Run("tap _open");
            Run("wait 0.5");
            Assert.Contains("_againText text=\"Open again 2/3\"", Run("screen"));
            Run("tap _againButton");
            // The third open costs 2 dublons, which are added next.
            Assert.Contains("_mainBoxOpen(Clone)/_open/_forCoins/_cost text=\"2\"", Run("screen"));
            Resolve<DublonSignals>().DublonAdd.Fire(2, "test");
            Run("tap _open");
            Run("wait 0.5");
            // With no prize slots left, the box is emptied.
            Assert.DoesNotContain("_layout/_prefabItemSlot(Clone)", Run("screen"));
            Run("tap _mainBoxOpen(Clone)/_close");
            Run("wait 0.5");

            Assert.DoesNotContain("_mainBoxOpen(Clone)", Run("screen"));
            Assert.True(box == null);
            Run("tap _backpackButton");
            Run("wait 0.5");
            Assert.Contains("_inventory/_prefab(Clone)/_icon sprite=Spear", Run("screen"));
        }

        /// <summary>J40/J41: after the main box's or the army box's window, or the main box's prize window, closes, the player walks again.</summary>
        [Fact]
        public void ThePlayerWalksAfterTheMainOrArmyBoxWindowCloses()
        {
            StartIn("Game");
            var player = Object.FindObjectOfType<Movement>().transform;
            foreach (var window in new[] { "_mainBoxOpen", "_armyBoxOpen", "_mainBoxPrizeOpen" })
            {
                OpenBoxNextToPlayer(window == "_armyBoxOpen" ? DropContainers.Type.Close2 : DropContainers.Type.Main);
                // The prize window appears only after an open.
                if (window == "_mainBoxPrizeOpen")
                {
                    Run("tap _open");
                    Run("wait 0.5");
                }
                Run($"tap {window}(Clone)/_close");
                Run("wait 0.5");
                var before = player.position;
                Run("swipe _joystickMove 0 80 0.2");
                // The joystick swipe must move the player, which shows that input is no longer
                // blocked.
                Assert.NotEqual(before, player.position);
            }
        }

        private static Survival.Islands.IslandManager IslandsAtAnchor(int anchor)
        {
            StartIn("Game");
            Resolve<Quests.TutorialManager>().GetJson().IsTutorialDone = true;
            Run("wait 1");
            var islands = Resolve<Survival.Islands.IslandsGenerator>();
            islands.CreateIslandsForAnchor(anchor);
            // The player faces the first island so SetOff's tap on its marker can land. Callers
            // only use IslandManagers[0].
            Object.FindObjectOfType<Movement>().transform.LookAt(islands.IslandManagers[0].GetModel().Position);
            Run("wait 0.5");
            return islands.IslandManagers[0];
        }

        /// <summary>Builds the boat and sets off for the island's marker.</summary>
        private static void SetOff()
        {
            // Without a boat, the marker opens the no-boat window instead.
            Resolve<Builder>().Create(Resolve<Constructions>().Find("Boat"), Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity);
            Run("tap _marker(Clone)");
            Run("wait 0.5");
            Run("tap _swimToIslandWindow(Clone)/_ok");
        }

        /// <summary>Feeds the player for the long wait of a trip, waits it out and checks the arrival.</summary>
        private static void AssertArrivesAfterTheWait(Survival.Islands.IslandManager island)
        {
            var status = Resolve<Survival.Models.PlayerStatus>();
            // Hunger and thirst are set to 10 before the 70 s wait.
            status.Hunger.SetValue(10);
            status.Thirst.SetValue(10);
            Run("wait 70");
            // Being within 15 units of the island's position counts as arrival.
            Assert.True(Vector3.Distance(Object.FindObjectOfType<Movement>().transform.position, island.GetModel().Position) < 15);
            Assert.False(Object.FindObjectOfType<Movement>().IsSwimming());
        }

        private static void SwimTo(Survival.Islands.IslandManager island)
        {
            SetOff();
            Run("wait 3");
            // After 3 s of travel the rest of the trip is skipped for dublons.
            Run("tap _swimIslandWindow(Clone)/_coinsAcc");
            Run("wait 2");
        }

        [Fact]
        public void J39_IslandsOfAnAnchorGetLootEnemiesAndResourcesOnArrival()
        {
            var island = IslandsAtAnchor(1);
            Assert.NotEmpty(island.GetModel().Containers);
            Assert.NotEmpty(island.GetModel().Enemies);

            SwimTo(island);

            // Enemy corpses are DropContainerComponents too, so they are left out of the box
            // count.
            Assert.Equal(island.GetModel().Containers.Count, Object.FindObjectsOfType<DropContainerComponent>().Count(c => c.Type != DropContainers.Type.Enemy));
            Assert.Contains(Resolve<EnemyFabric>().GetManagers().Values, m => m.GetTruncateUid == "Spider");
            Assert.Contains(Object.FindObjectsOfType<PickableComponent>(), p => p.name == "Stones(Clone)OnIsland");
            var spider = Resolve<EnemyFabric>().GetManagers().Values.First(m => m.GetTruncateUid == "Spider").GetObject.transform.position;
            // The spider stands more than 5 units from the island's center and above y = 0.
            Assert.True(Vector3.Distance(spider, island.GetModel().Position) > 5 && spider.y > 0f);
        }

        [Fact]
        public void TheSecondAnchorsIslandCanBeReachedAndGetsItsBoxes()
        {
            var island = IslandsAtAnchor(2);
            Resolve<Survival.GlobalMap.RadarManager>().SetRegionOpen("Region.2");
            Resolve<Survival.GlobalMap.AvailablePlacesManager>().VisitAnchor(2);
            Resolve<DublonSignals>().DublonAdd.Fire(1, "test"); // its 60 s trip costs two dublons to skip

            SwimTo(island);

            Assert.False(Object.FindObjectOfType<Movement>().IsSwimming());
            Assert.Equal(island.GetModel().Containers.Count, Object.FindObjectsOfType<DropContainerComponent>().Count(c => c.Type != DropContainers.Type.Enemy));
        }

        [Fact]
        public void J40_TappingABoxOnTheIslandWalksThePlayerToItAndOpensIt()
        {
            SwimTo(IslandsAtAnchor(1));
            var box = Object.FindObjectsOfType<DropContainerComponent>().First(c => c.Type == DropContainers.Type.Open);

            Run("tap " + box.name);
            // The 6 s gives the player time to walk to the box before its window opens.
            Run("wait 6");

            Assert.Contains("_dropContainer(Clone)/_header text=\"Box\"", Run("screen"));
        }

        /// <summary>J40/J51: a box emptied by Double is looted as one taken by Take All: counted and gone from the island.</summary>
        [Fact]
        public void J40_ABoxTakenByDoubleIsCountedAndGoneFromTheIsland()
        {
            var island = IslandsAtAnchor(1);
            SwimTo(island);
            var boxes = island.GetModel().Containers.Count;
            Run("tap " + Object.FindObjectsOfType<DropContainerComponent>().First(c => c.Type == DropContainers.Type.Open).name);
            Run("wait 6");
            Run("tap _dropContainer(Clone)/_onDouble");
            Run("wait 0.5");
            Run("tap _doubleReward(Clone)/_videoButton");
            Run("wait 1");

            Assert.Equal(boxes - 1, island.GetModel().Containers.Count);
            // A missing statistics entry counts as 0.
            Assert.Equal(1, Resolve<Statistics.StatisticsManager>().GetEntry("dropcontainers.get")?.Count ?? 0);
        }

        [Fact]
        public void J37_SwimmingToAnIslandNeedsABoatCostsFoodAndWaterAndCanBeSpedUp()
        {
            var island = IslandsAtAnchor(1);
            Run("tap _marker(Clone)");
            Run("wait 0.5");
            Assert.Contains("_noBoatWindow(Clone)/_ok [tap]", Run("screen"));
            Run("tap _noBoatWindow(Clone)/_close");
            var status = Resolve<Survival.Models.PlayerStatus>();
            var hunger = status.Hunger.Value;

            SwimTo(island);

            // The trip costs 10 to 11 hunger.
            Assert.InRange(status.Hunger.Value, hunger - 11, hunger - 10);
            // The speed-up spent the one dublon the player has in this test.
            Assert.Equal(0, Resolve<PlayerManager>().GetPlayerJson().Dublon);
            Assert.True(Vector3.Distance(Object.FindObjectOfType<Movement>().transform.position, island.GetModel().Position) < 15);
            Assert.False(Object.FindObjectOfType<Movement>().IsSwimming());
        }

        [Fact]
        public void J38_BackToRaftFromTheIslandPutsThePlayerOnTheRaft()
        {
            SwimTo(IslandsAtAnchor(1));
            Resolve<Acme.Gui.Controllers.WindowsController>().Window<Survival.Windows.BackToRaftPopupManager>().Fire();
            Run("wait 0.5");
            Run("tap _backToRaftPopup(Clone)/_ok");
            Run("wait 2");

            Assert.True(Object.FindObjectOfType<Movement>().transform.position.magnitude < 10);
            // Only enemy corpses may remain once the island is left.
            Assert.DoesNotContain(Object.FindObjectsOfType<DropContainerComponent>(), c => c.Type != DropContainers.Type.Enemy);
            Assert.Contains("_infoWindowNoAdv(Clone)", Run("screen")); // after the interstitial on the way back
        }

        [Fact]
        public void J42_UsingTheBoatOnTheRaftShowsTheNoInternetAlert()
        {
            StartIn("Game");
            Resolve<Builder>().Create(Resolve<Constructions>().Find("Boat"), Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity);
            // The camera looks at the boat so the action button shows the boat's icon.
            Object.FindObjectOfType<Movement>().transform.Find("_head").GetComponentInChildren<Camera>().transform.LookAt(Object.FindObjectOfType<UIBoatComponent>().transform);
            Run("wait 0.5");
            Assert.Contains("_actionImage sprite=function_icon_06", Run("screen"));
            Run("tap _actionButton");
            Run("wait 0.5");
            Assert.Contains("_alertAttentionPopup(Clone)/_description text=\"No internet connection\"", Run("screen"));
        }

        [Fact]
        public void J35_AFloatingDublonDriftsByAfterTheTutorialAndHookingItGivesTheDublonButtonsThreeDublons()
        {
            StartIn("Game");
            Resolve<Quests.TutorialManager>().GetJson().IsTutorialDone = true;
            GameObject dublon = null;
            // The search polls for up to 300 s of game time. If no dublon appears, the next line
            // throws on null.
            while (dublon == null && Time.time < 300f)
            {
                Run("wait 1");
                dublon = GameObject.Find("Dublon(Clone)ActiveSpawn");
            }

            Resolve<PlayerLookAt>().Fire(dublon.transform.position, 0.3f);
            Run("wait 0.5");
            Run("tap Dublon(Clone)ActiveSpawn");
            Run("wait 5");
            Assert.Contains("_buttonDubli [tap]", Run("screen"));
            Run("tap _buttonDubli");
            Run("wait 0.5");

            // The hook's three dublons come on top of the one the player already has, making 4.
            Assert.Equal(4, Resolve<SaveGameManager>().GetPlayer().Dublon);
        }

        [Fact]
        public void J35_ADublonChestOnAnIslandOpensItsWindowWhoseVideoAddsItsDublonsAndRemovesIt()
        {
            var island = IslandsAtAnchor(1);
            var chest = Resolve<Survival.Islands.Data.Drop.DropPrefabs>().GetClosedChests().Single(c => c.name == "DublonStatic");
            // The island's first container is replaced by the dublon chest before arrival, so the
            // chest spawns on the island.
            island.GetModel().Containers[0].Container = chest.GetComponent<DropContainerComponent>();
            SwimTo(island);
            var at = GameObject.Find("DublonStatic(Clone)").transform.position;
            Object.FindObjectOfType<Movement>().transform.position = at + Vector3.right;
            Resolve<PlayerLookAt>().Fire(at, 0.1f);
            Run("wait 0.5");

            Run("tap DublonStatic(Clone)");
            Run("wait 1");
            Assert.Contains("_dublonChestOpen(Clone)/_text text=\"3\"", Run("screen"));
            Run("tap _dublonChestOpen(Clone)/_video");
            Run("wait 1");

            // The speed-up used the player's one dublon, so the chest's 3 leave exactly 3.
            Assert.Equal(3, Resolve<SaveGameManager>().GetPlayer().Dublon);
            Assert.Null(GameObject.Find("DublonStatic(Clone)"));
            Assert.DoesNotContain(island.GetModel().Containers, c => c.Container.Uid == "DublonStatic");
        }
    }
}
