using System.Linq;
using Acme.Joys;
using Containers.Controllers;
using DamageSystem;
using Survival.Ai.Enemy;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>J8-J13: the player's HUD controls, status, death and respawn, experience, eating, restoring by video.</summary>
    public class SurvivalTests : GameTest
    {
        [Fact]
        public void HudOpensBackpackAndCraftingThenSticksLookAndWalkIntoTheSea()
        {
            StartIn("Game");
            var player = Object.FindObjectOfType<Movement>();
            Run("tap _backpackButton");
            Assert.Contains("_backpack(Clone)/_close [tap]", Run("screen"));
            Run("tap _backpack(Clone)/_close");
            Run("tap _craftingButton");
            Assert.Contains("_crafting(Clone)/_close [tap]", Run("screen"));
            Run("tap _crafting(Clone)/_close");

            Run("swipe _joystickLook 100 0 0.5");
            Assert.NotEqual(0f, player.transform.eulerAngles.y);

            Run("swipe _joystickMove 0 80 2"); // the first launch's intro stops the first walk after two seconds
            Run("wait 4");
            Run("tap _telephone/_takeCall"); // then the captain calls
            Run("tap _continue");
            Run("tap _close");
            Run("swipe _joystickMove 0 80 1");
            Run("swipe _joystickMove 0 80 3");
            // The two walks must carry the player more than 2 units from the origin and into the
            // water.
            Assert.True(player.transform.position.magnitude > 2f, player.transform.position.ToString());
            Assert.True(player.IsSwimming(), player.transform.position.ToString());

            // While the player swims, tapping the backpack button opens no backpack.
            Run("tap _backpackButton");
            Assert.DoesNotContain("_backpack(Clone)", Run("screen"));
        }

        [Fact]
        public void ThirstDrainsDamageRaisesTheHpAlertWhichLeadsToTheInventory()
        {
            StartIn("Game");
            var status = Resolve<PlayerStatus>();
            Run("wait 46");
            // Forty-six seconds drain one thirst point, and the bar shows value over maximum, so
            // "9/10".
            Assert.Equal(9, status.Thirst.Value);
            Assert.Contains("_statusHealthBar(Clone)/_thirst/_text text=\"9/10\"", Run("screen"));

            status.Thirst.SetValue(0);
            Run("wait 0.1");
            // With thirst at zero, health loses 5 points from 100 within a tenth of a second.
            Assert.Equal(95, status.Health.Value);

            // 95 minus 70 leaves 25, the figure the HP alert shows.
            Resolve<Damage>().Fire("Shark", 70);
            Run("wait 0.1");
            Assert.Contains("_hpAlertView(Clone)/_hpText text=\"25\"", Run("screen"));
            Run("tap _hpAlertView(Clone)/_inventory");
            Assert.Contains("_backpack(Clone)/_close [tap]", Run("screen"));
        }

        [Fact]
        public void DeathShowsTheGameOverStatisticsAndNextRespawnsOnTheRaft()
        {
            StartIn("Game");
            // 90 damage leaves 10 HP, which the autosave must write before the final 10 points
            // kill the player.
            Resolve<Damage>().Fire("Shark", 90);
            Run("wait 16"); // both HP alerts passed: the autosave still runs
            Assert.Equal(10, Resolve<SaveGameManager>().GetPlayer().Health.Value);
            Resolve<Damage>().Fire("Shark", 10);
            Run("wait 1");
            Assert.Equal("GameOver", Run("scene").Trim());
            Assert.Contains("_heading text=\"EATEN BY A SHARK\"", Run("screen"));
            Run("tap _next");
            Run("wait 1");
            Assert.Equal("Game", Run("scene").Trim());
            var status = Resolve<PlayerStatus>();
            // Respawning must reset health, the saved death flag and the alert step, or the next
            // life starts dying.
            Assert.Equal(100, status.Health.Value);
            Assert.Contains("_healthText text=\"100/100\"", Run("screen"));
            Assert.False(Resolve<SaveGameManager>().GetPlayer().IsDie);
            Assert.Equal(0, status.Health.CurrentAlertStep);
        }

        /// <summary>J10: the GameOver window counts the enemies killed in this life.</summary>
        [Fact]
        public void J10_TheGameOverWindowCountsTheEnemiesKilled()
        {
            StartIn("Game");
            // Single throws unless exactly one enemy manager is the Shark.
            var shark = Resolve<EnemyFabric>().GetManagers().Values.Single(m => m.GetTruncateUid == "Shark");
            // The shark dies here, so the statistics of this life must count one kill.
            Resolve<DamageManager>().DoDamage(shark.GetObject, 1000);
            Run("wait 2");
            Resolve<Damage>().Fire("Shark", 100);
            Run("wait 1");

            Assert.Contains("_statistics(Clone)/_sharkKills text=\"1\"", Run("screen"));
        }

        /// <summary>J10/J9: a launch after a quit at the GameOver window respawns with no regeneration, or the Canopy's.</summary>
        [Fact]
        public void J10_ARelaunchAtTheGameOverWindowRegeneratesOnlyWithACanopy()
        {
            StartIn("Game");
            // Pass 0 dies without a Canopy and expects "+0"; pass 1 builds one first and expects
            // "+1".
            for (var regenerate = 0; regenerate < 2; regenerate++)
            {
                if (regenerate == 1)
                {
                    var canopy = Resolve<Construct.Model.Constructions>().Find("Canopy");
                    Resolve<Construct.Model.Builder>().Create(canopy, Construct.Model.Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity);
                }
                Resolve<Damage>().Fire("Shark", 100);
                Run("wait 1");
                Assert.Equal("GameOver", Run("scene").Trim());
                // Restarting while on the GameOver window stands in for quitting there.
                Restart();
                StartIn("Map");
                Run("tap Raft(Clone)/_button");
                Run("wait 2");

                Assert.Equal(100, Resolve<PlayerStatus>().Health.Value);
                Assert.Contains($"_amountHealthBonus text=\"+{regenerate}\"", Run("screen"));
            }
        }

        [Fact]
        public void ExperienceLevelsUpAndRaisesMaximumHealth()
        {
            StartIn("Game");
            // 60 experience reaches level 2, which raises maximum health from 100 to 110.
            Resolve<AddExpirience>().Fire(60);
            Run("wait 0.1");
            var screen = Run("screen");
            Assert.Contains("_level text=\"2\"", screen);
            Assert.Contains("_healthText text=\"100/110\"", screen);
        }

        /// <summary>Experience gained after the backpack was opened and closed while a gain was still showing shows its own gain.</summary>
        [Fact]
        public void ExperienceGainedAfterTheBackpackClosedMidPopupIsShown()
        {
            StartIn("Game");
            Resolve<AddExpirience>().Fire(7);
            Run("wait 0.1");
            Run("tap _backpackButton");
            Run("tap _backpack(Clone)/_close");
            // This gain, 9, differs from the first, 7, so the assertion can tell the popups apart.
            Resolve<AddExpirience>().Fire(9);
            Run("wait 0.5");

            Assert.Contains("+ 9", Run("screen"));
        }

        [Fact]
        public void EatingTheSelectedCoconutUsesUpOneAndRaisesHungerAndThirst()
        {
            StartIn("Game");
            var status = Resolve<PlayerStatus>();
            // One coconut adds 5 to hunger and thirst, taking both from 4 to 9, and leaves one
            // coconut of the two.
            status.Hunger.SetValue(4);
            status.Thirst.SetValue(4);
            Run("tap _backpackButton");
            // Array.Find returns null when no coconut icon shows, and the next line then throws.
            var coconut = System.Array.Find(Object.FindObjectsOfType<UnityEngine.UI.Image>(), i => i.name == "_icon" && i.sprite != null && i.sprite.name == "Coconut");
            var cell = coconut.transform.parent.gameObject;
            // Pointer down followed by click reproduces a tap that selects the cell and opens its
            // food description.
            var click = new PointerEventData(null) { pointerEnter = cell };
            cell.GetComponent<IPointerDownHandler>().OnPointerDown(click);
            cell.GetComponent<IPointerClickHandler>().OnPointerClick(click);
            Run("wait 0.1");
            Assert.Contains("_foodDescription/_buttonUse [tap]", Run("screen"));

            Run("tap _foodDescription/_buttonUse");

            Assert.Equal(1, Resolve<StackContainer>().Count("Coconut"));
            Assert.Equal(9, status.Hunger.Value);
            Assert.Equal(9, status.Thirst.Value);
        }

        [Fact]
        public void J13_RestoreHungerButtonShowsAtFiveAndItsVideoRestoresHunger()
        {
            StartIn("Game");
            var status = Resolve<PlayerStatus>();
            // Hunger 5 is where the restore button appears; its video raises hunger by 3, to 8.
            status.Hunger.SetValue(5);
            Run("wait 0.1");
            Assert.Contains("_restoreHunger [tap]", Run("screen"));

            Run("tap _restoreHunger");
            Run("wait 1");

            Assert.Equal(8, status.Hunger.Value);
        }

        [Fact]
        public void J9_TheThirstAlertOpensAtItsThresholdAndItsInventoryButtonOpensTheBackpack()
        {
            StartIn("Game");
            Resolve<PlayerStatus>().Thirst.SetValue(3);
            Run("wait 0.1");
            // Thirst 3 out of a maximum of 10 shows as 30.
            Assert.Contains("_thirstHungerAlert(Clone)/_thirstText text=\"30\"", Run("screen"));

            Run("tap _thirstHungerAlert(Clone)/_inventory");

            var screen = Run("screen");
            Assert.DoesNotContain("_thirstHungerAlert(Clone)", screen);
            Assert.Contains("_backpack(Clone)/_secondary/_inventoryInfoNEW(Clone)", screen);
        }

        /// <summary>J9: the player walks again after the thirst alert is closed by its button and the low-HP alert by back.</summary>
        [Fact]
        public void J9_ThePlayerWalksAfterTheThirstOrHpAlertIsClosed()
        {
            StartIn("Game");
            var player = Object.FindObjectOfType<Movement>().transform;
            Resolve<PlayerStatus>().Thirst.SetValue(3);
            Run("wait 0.1");
            // The walk that follows must move the player, so closing the alert has to release
            // movement.
            Run("tap _thirstHungerAlert(Clone)/_close");
            var before = player.position;
            Run("swipe _joystickMove 0 80 1");
            Assert.NotEqual(before, player.position);

            Resolve<Damage>().Fire("Shark", 70);
            Run("wait 0.1");
            // Escape acts as back and must close the HP alert as well as release movement.
            Run("key Escape");
            Run("wait 0.1");
            Assert.DoesNotContain("_hpAlertView(Clone)", Run("screen"));
            before = player.position;
            Run("swipe _joystickMove 0 -80 1");
            Assert.NotEqual(before, player.position);
        }

        [Fact]
        public void J9_HealthRegeneratesOnceTheCanopyIsBuilt()
        {
            StartIn("Game");
            var health = Resolve<PlayerStatus>().Health;
            health.SetValue(50);
            Run("wait 6");
            // Without a Canopy, health does not regenerate at all.
            Assert.Equal(50, health.Value);

            var canopy = Resolve<Construct.Model.Constructions>().Find("Canopy");
            Resolve<Construct.Model.Builder>().Create(canopy, Construct.Model.Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity);
            Run("wait 6"); // 1 HP each 5 s (Canopy level 1)

            Assert.Equal(52, health.Value);
        }
    }
}
