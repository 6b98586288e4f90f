/*
 * Tracks the islands that exist in the current session, creating them from an anchor, from the
 * tutorial, or from saved models, and stores all their models under one data-service key. Save
 * rebuilds an IslandModels snapshot from every manager in list order and writes it. Save runs
 * after islands are destroyed or created and on pause, and it is also handed to the fabric as a
 * callback with each island it creates. Tutorial quest start and done signals create the tutorial
 * island, place the boat marker, remove islands, and create the islands of anchor 1 once the
 * tutorial ends. For a returning player, Initialize calls Load, which replaces missing or broken
 * container lists with random ones.
 */
using System;
using Index = Survival.Islands.Data.Index;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Utils;
using DefaultNamespace;
using DefaultNamespace.Survival.Islands;
using ModestTree;
using Quests;
using Quests.Signals;
using Statistics.Signals;
using Survival.Components;
using Survival.Controllers;
using Survival.GlobalMap.Data;
using Survival.Helpers;
using Survival.Islands.Data;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Survival.Islands
{
   public class IslandsGenerator : IInitializable, IDisposable
   {
      /// <summary>
      /// Save writes the whole IslandModels snapshot under this one key, and Load reads it back
      /// from the same key.
      /// </summary>
      public static string ISLANDS_SAVE_KEY = "islands.save.copy";

      private readonly IslandsFabric _fabric;
      private readonly IDataService _dataService;
      private readonly Acme.Gui.Signals.Pause _pause;
      private readonly PlayerManager _player;
      private readonly Signals.TutorialQuestStart _tutorialStart;
      private readonly StatisticsInc _statisticsInc;
      private readonly MovementController _movement;
      private readonly QuestSignals _questSignals;
      private readonly TutorialManager _tutorialManager;
      private readonly Installers.EndGameTimer _endGameTimer;
      private readonly IslandsSystem _islandsSystem;
      /// <summary>
      /// This flag is set when Tutorial38_ReturnToRaft is done. After that, CreateTutorialIslands
      /// only saves, so a saved tutorial model no longer brings its island back on load.
      /// </summary>
      private bool _stopCreateTutorialIslands = false;

      /// <summary>
      /// Save keeps this list's order, and the tutorial handlers treat element 0 as the tutorial
      /// island.
      /// </summary>
      private List<IslandManager> _islandManagers = new List<IslandManager>();

      public IslandsGenerator(IslandsFabric fabric,
         IDataService dataService,
         Acme.Gui.Signals.Pause pause,
         GameTimer gameTimer,
         PlayerManager player,
         Signals.TutorialQuestStart tutorialStart,
         StatisticsInc statisticsInc,
         MovementController movement,
         TutorialManager tutorialManager,
         QuestSignals questSignals, 
         IslandsSystem islandsSystem)
      {
         _fabric = fabric;
         _dataService = dataService;
         _pause = pause;
         _player = player;
         _tutorialStart = tutorialStart;
         _statisticsInc = statisticsInc;
         _movement = movement;
         _questSignals = questSignals;
         _tutorialManager = tutorialManager;
         _islandsSystem = islandsSystem;
         // Signals are subscribed at construction, so quest and pause events are handled even
         // before Initialize runs.
         _tutorialStart.Listen(OnQuestStart);
         _questSignals.Done.Listen(OnQuestDone);
         _pause.Listen(OnPause);
      }

      public List<IslandManager> IslandManagers => _islandManagers;

      public void Initialize()
      {
         // The list can only hold islands here if a signal created them earlier. The swim check
         // runs before Load, so islands loaded below are not checked.
         if (!_islandManagers.IsEmpty())
         {
            CheckSwimToIsland();
         }

         if (!_player.IsNewPlayer)
         {
            Load();
         }
      }

      public void DestroyAllIslands()
      {
         foreach (var islandManager in _islandManagers)
         {
            islandManager.DestroyIsland();
         }

         _islandManagers.Clear();
         Save();
      }

      public void CreateIslandsForAnchor(int anchor)
      {
         // Anchor 0 leaves the current islands untouched.
         if (anchor == 0)
         {
            return;
         }
         
         // DestroyAllIslands already saves an empty list, and the Save at the end then writes the
         // new set.
         DestroyAllIslands();
         var islands = _islandsSystem.GetIslandsFromAnchor(anchor);
        
         foreach (var index in islands)
         {
            CreateIsland(index.Uid);
         }

         Save();
      }

      private void CreateTutorialIslands()
      {
         if (_stopCreateTutorialIslands == false)
         {
            // The fabric gets Save as a callback, so the island can save itself later.
            var manager = _fabric.CreateTutorialIsland(Save);
            _islandManagers.Add(manager);
         }

         // Save runs even when creation is skipped.
         Save();
      }

      /// <summary>
      /// No save happens here. CreateIslandsForAnchor saves once after the whole batch.
      /// </summary>
      public void CreateIsland(Index island)
      {
         _islandManagers.Add(_fabric.CreateIsland(island, Save));
      }

      /// <summary>
      /// Returns false when nothing is stored. Otherwise it returns true if any manager exists
      /// afterwards, including managers created before Load.
      /// </summary>
      public bool Load()
      {
         if (!_dataService.Has(ISLANDS_SAVE_KEY))
         {
            return false;
         }

         var islands = _dataService.GetObject<IslandModels>(ISLANDS_SAVE_KEY);
         var info = "Load Islands Numbers!!! [archipelagoNumber.islandNumber.timerId]\n";
         foreach (var islandModel in islands.Models)
         {
            if (islandModel == null)
            {
               throw new Exception("[IslandGenerator] in Load() null model");
            }

            // The index must be initialized before IsTutorial and GetUid are used on it.
            islandModel.Index.Initialize();

            var index = islandModel.Index;
            if (index.IsTutorial())
            {
               // A tutorial model is not rebuilt from its data. A fresh tutorial island is created
               // instead, and that call also saves while the load is still in progress.
               CreateTutorialIslands();
               info += " " + index.GetUid();
               continue;
            }

            var containers = islandModel.Containers;
            // Containers are regenerated in three cases: the list is null, empty, or has null
            // entries. For example, with 3 containers of which 1 is null, nullCount is 1 and all 3
            // are replaced.
            var needCreateNewContainers = containers == null || containers.Count == 0;

            if (containers == null)
            {
               Debug.LogErrorFormat("[IslandGenerator] Null Containers in model {0}\nisland type = {1}", islandModel.Index.GetUid(), islandModel.IslandType.ToString());
            }
            else if (containers.Count == 0)
            {
               Debug.LogErrorFormat("[IslandGenerator] Containers Count = 0 in model {0}\nisland type = {1}", islandModel.Index.GetUid(), islandModel.IslandType.ToString());
            }
            else
            {
               var nullCount = containers.FindAll(x => x.Container == null).Count;
               if (nullCount > 0)
               {
                  needCreateNewContainers = true;
                  Debug.LogErrorFormat("[IslandGenerator] Null Containers Count = {0} in model {1}\nisland type = {2}", nullCount, islandModel.Index.GetUid(), islandModel.IslandType.ToString());
               }
            }

            if (needCreateNewContainers)
            {
               // The old list is cleared before the fabric's new random list replaces it; the
               // null-conditional handles the case where it is null.
               islandModel.Containers?.Clear();
               islandModel.Containers = _fabric.CreateRandomContainers(islandModel);

               Debug.LogErrorFormat("[IslandGenerator] Create new containers on island {0}\nisland type = {2}\nnew containers count = {1}", islandModel.Index.GetUid(), islandModel.Containers.Count, islandModel.IslandType);
            }

            _islandManagers.Add(_fabric.CreateFromModel(islandModel, Save));
            info += " " + index.GetUid();
         }

         Debug.Log(info);

         return !_islandManagers.IsEmpty();
      }

      private void OnQuestDone(string name)
      {
         Debug.Log("Quest done=" + name);
         // Completing the return-to-raft quest stops the tutorial island from being recreated by
         // later calls.
         if (name == "Tutorial38_ReturnToRaft")
         {
            _stopCreateTutorialIslands = true;
         }

         if (name == _tutorialManager.EndTutorialQuestName)
         {
            // When the tutorial ends, its start handler has already removed the tutorial island,
            // and here the first real anchor's islands are created.
            CreateIslandsForAnchor(1);
         }
      }

      private void OnQuestStart(string name)
      {
         // Any of these three quests creates the tutorial island, but only when no island exists,
         // so repeated starts do not duplicate it.
         if (name == "Tutorial35_NewIsland" ||
             name == "Tutorial36_IslandZombie" ||
             name == "Tutorial37_FindBoxes")
         {
            if (_islandManagers.IsEmpty())
            {
               CreateTutorialIslands();
            }
         }

         if (name.Equals("Tutorial38_ReturnToRaft") && !_islandManagers.IsEmpty())
         {
            _islandManagers[0].CreateBoatMarker();
         }

         // Starting the final tutorial quest clears every island, which saves an empty list.
         if (name == _tutorialManager.EndTutorialQuestName)
         {
            if (!_islandManagers.IsEmpty())
            {
               DestroyAllIslands();
            }
         }

         // Only quests 35 to 38 get past this check, and 35 returns right after it. That leaves 36
         // and 37 reaching the distance check with nothing further to do, so only 38 acts.
         if ((name != "Tutorial35_NewIsland") && (name != "Tutorial36_IslandZombie") &&
             (name != "Tutorial37_FindBoxes") && (name != "Tutorial38_ReturnToRaft"))
         {
            return;
         }

         if ((name == "Tutorial35_NewIsland") || (name == "Tutorial33"))
         {
            return;
         }

         // The return-to-raft action runs only when the player is within 100 units of the world
         // origin.
         if (_movement.GetPosition().magnitude > 100)
         {
            return;
         }

         if (name == "Tutorial38_ReturnToRaft")
         {
            _statisticsInc.Fire("click.return.raft");
            if (_islandManagers.Count > 0)
            {
               // The first island's scene object is destroyed and the state is saved.
               _islandManagers[0].DestroyIsland();
               Save();
            }

            return;
         }
      }


      /// <summary>
      /// The list is wrapped in a serializable class so the data service can store it as a single
      /// object.
      /// </summary>
      [System.Serializable]
      public class IslandModels
      {
         public List<IslandModel> Models = new List<IslandModel>();
      }

      public void Save()
      {
         var islands = new IslandModels();

         var info = "Save Islands Numbers !!!\n";

         foreach (var islandManager in _islandManagers)
         {
            info += " " + islandManager.GetModel().Index.GetUid();
            islands.Models.Add(islandManager.GetModel());
         }

         Debug.Log(info + "\n[archipelagoNumber.islandNumber.timerId]");

         _dataService.SetObject(ISLANDS_SAVE_KEY, islands);
         _dataService.Save();
      }

      public void Dispose()
      {
         _pause.Unlisten(OnPause);
      }

      private void OnPause(bool isPause)
      {
         if (isPause)
         {
            // Saving whenever the game pauses keeps the stored islands current if the application
            // stops.
            Save();
         }
      }

      public void CheckSwimToIsland()
      {
         foreach (var islandManager in _islandManagers)
         {
            // Only the first island whose model is still marked as moving is resumed.
            if (islandManager.GetModel().InMoving)
            {
               islandManager.MovingToIsland(0);
               break;
            }
         }
      }

      public void StartIsland(Index index)
      {
         // Islands are matched by Index equality; when none matches, the method logs an error and
         // does nothing.
         var island = _islandManagers.Find(x => x.GetModel().Index == index);
         if (island == null)
         {
            Debug.LogError("Island not found " + index);
            return;
         }

         island.OnIslandClick();
      }

      public void ShowMarkers(bool show)
      {
         foreach (var islandManager in _islandManagers)
         {
            islandManager.ShowMarker(show);
         }
      }
   }
}
