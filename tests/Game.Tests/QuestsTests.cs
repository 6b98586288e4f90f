using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Quests;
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
        private static T Get<T>()
        {
            return Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }

        private static void StartTutorial()
        {
            StartIn("Game");
            Get<TutorialStepDone>().Fire("Look");
            Run("wait 5");
        }

        [Fact]
        public void TutorialStartsItsFirstQuestWithHints()
        {
            StartTutorial();

            Assert.Equal("Tutorial01", Get<TutorialManager>().CurrentTutorialName());
            Assert.Contains(Get<QuestManager>().Started, q => q.Uid == "Tutorial01");
            Assert.Equal("Tutorial01", Get<IDataService>().GetString("InteractableTutorial.Step"));
        }

        [Fact]
        public void FinishedQuestGivesItsRewardAndTheNextQuestStarts()
        {
            StartTutorial();
            var backpack = Get<StackContainer>();
            var wood = backpack.Count(new ThingType("Wood"));

            Get<StatisticsInc>().Fire("resource.collected.all");
            Assert.Equal(Quests.Enums.QuestState.Finished, Get<QuestManager>().Started.Single(q => q.Uid == "Tutorial01").State);
            Get<QuestSignals>().Done.Fire("Tutorial01");
            Run("wait 5");

            Assert.Equal(wood + 2, backpack.Count(new ThingType("Wood")));
            Assert.Equal("Tutorial39", Get<QuestManager>().Started.Single().Uid);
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
        public void AlertShowsItsTextAndClosesWithOk()
        {
            StartIn("Game");
            var windows = Get<Acme.Gui.Controllers.WindowsController>();

            windows.Window<Survival.Windows.AlertPopupManager, string>().Fire("NotEnoughProducts");
            Assert.Contains("_description text=\"Not enough resources\"", Run("screen"));
            Run("tap _okButton");
            Assert.DoesNotContain("Not enough resources", Run("screen"));

            windows.Window<Survival.Windows.AlertAttentionPopupManager, string>().Fire("RestorePurchases");
            Assert.Contains("_description text=\"No purchases to restore\"", Run("screen"));
        }
    }
}
