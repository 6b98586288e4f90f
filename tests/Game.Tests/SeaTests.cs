using System.Linq;
using DamageSystem;
using Installers;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Components;
using Survival.Views;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>J36-J42: sharks and other enemies, islands and their loot.</summary>
    public class SeaTests : GameTest
    {
        private static T Resolve<T>() => Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();

        private static IEnemyManager Shark() => Resolve<EnemyFabric>().GetManagers().Values.Single(m => m.GetTruncateUid == "Shark");

        [Fact]
        public void SharkAroundTheRaftTakesSpearDamageOnItsHpBarAndDiesIntoLoot()
        {
            StartIn("Game");
            var shark = Shark();
            var player = Object.FindObjectOfType<Movement>().transform;
            Assert.DoesNotContain("_healthBarPrefab(Clone)", Run("screen"));

            Resolve<DamageManager>().DoDamage(shark.GetObject, 30);
            player.LookAt(shark.GetObject.transform);
            Run("wait 0.1");
            Assert.Contains("_healthBarPrefab(Clone)/_slider", Run("screen"));

            Resolve<DamageManager>().DoDamage(shark.GetObject, 100);
            Run("wait 2");

            Assert.Equal("DropContainer", LayerMask.LayerToName(shark.GetObject.layer));
        }

        [Fact]
        public void TakeAllFromASharkCorpseMovesItsLootToTheBackpack()
        {
            StartIn("Game");
            var shark = Shark();
            Resolve<DamageManager>().DoDamage(shark.GetObject, 1000);
            Run("wait 2");
            shark.GetObject.transform.position = Object.FindObjectOfType<Movement>().transform.position;

            Resolve<OnPickupDropContainer>().Fire(shark.GetObject.GetComponent<DropContainerComponent>());
            Run("wait 0.5");
            Assert.Contains("_dropContainer(Clone)/_header text=\"Enemy.Enemy\"", Run("screen"));
            Run("tap _onTakeAll");
            Run("wait 0.5");

            Assert.DoesNotContain("_dropContainer(Clone)", Run("screen"));
            Run("tap _backpackButton");
            Run("wait 0.5");
            Assert.Contains("_inventory/_prefab(Clone)/_icon sprite=Hat", Run("screen"));
        }

        [Fact]
        public void DraftIslands()
        {
            var log = new System.IO.StreamWriter("/tmp/isl.txt") { AutoFlush = true };
            System.Console.SetOut(log);
            try
            {
                StartIn("Game");
                Resolve<Survival.Islands.IslandsGenerator>().CreateIslandsForAnchor(1);
                System.Console.WriteLine(Run("wait 1"));
                System.Console.WriteLine(Run("screen"));
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                throw;
            }
        }
    }
}
