/*
 * Builds island models and wraps each in a dependency-injected IslandManager, for generated
 * islands, the tutorial island and previously saved models. For a generated island it looks up the
 * island type, places the island on a circle around the origin, and fills the model with random
 * drop containers, enemies capped to the island's enemy places, and trash on distinct places.
 * Every manager is parented under one shared "Islands" transform that is created on first use.
 * Chest counts are drawn per chest kind, and each kind uses up part of a shared drop-place budget
 * in a fixed order.
 */
using System;
using Range = Survival.Helpers.Range;
using Index = Survival.Islands.Data.Index;
using System.Collections.Generic;
using Acme.Utils;
using DefaultNamespace.MapView;
using DefaultNamespace.Survival.Islands;
using Survival.Ai.Enemy.Models;
using Survival.Components;
using Survival.Controllers;
using Survival.GlobalMap.Data;
using Survival.Helpers;
using Survival.Islands.Data;
using Survival.Islands.Data.Drop;
using Survival.Islands.Data.Enemies;
using UnityEngine;
using Zenject;

namespace Survival.Islands
{
   public class IslandsFabric
   {
      /// <summary>
      /// Distance from the origin at which every island is placed; GetPosition keeps only a
      /// direction and scales it to this length.
      /// </summary>
      private const float RADIUS_EARTH = 400;

      private float _lastAngle;

      /// <summary>
      /// Shared root for all island objects, filled in lazily by GetParent; Unity's overloaded null
      /// check also makes a destroyed root count as null, so it is recreated.
      /// </summary>
      Transform _parent;
      private readonly IslandPrefabs _islandPrefabs;
      private readonly DiContainer _di;
      private readonly IslandsEnvironmentObjects _environmentObjects;
      private readonly DropPrefabs _dropPrefabs;
      private readonly Drops _drops;
      private readonly EnemiesOnIslands _enemiesOnIslands;
      private readonly MapIslandGenerator _mapIslandGenerator;
      private readonly IslandsSystem _islandsSystem;

      public IslandsFabric(IslandPrefabs islandPrefabs,
         DiContainer di,
         IslandsEnvironmentObjects environmentObjects,
         DropPrefabs dropPrefabs,
         Drops drops,
         EnemiesOnIslands enemiseOnIslands,
         MapIslandGenerator mapIslandGenerator,
         IslandsSystem islandsSystem)
      {
         _islandPrefabs = islandPrefabs;
         _di = di;
         _environmentObjects = environmentObjects;
         _dropPrefabs = dropPrefabs;
         _drops = drops;
         _enemiesOnIslands = enemiseOnIslands;
         _mapIslandGenerator = mapIslandGenerator;
         _islandsSystem = islandsSystem;
      }

      private Transform GetParent()
      {
         if (_parent == null)
         {
            _parent = new GameObject("Islands").transform;
         }

         return _parent;
      }

      /// <summary>
      /// Injection happens before manager.CreateIsland so the manager's injected members are set
      /// when it builds the scene objects from the model.
      /// </summary>
      public IslandManager CreateIsland(Index index, Action save)
      {
         var manager = new IslandManager(save);

         _di.Inject(manager);

         var type = _islandsSystem.GetModelIsland(index).Type;

         var model = new IslandModel(type, index, GetPosition(index));

         model.Containers = CreateRandomContainers(index, type);
         model.Enemies = CreateEnemies(index, type);
         model.Trash = CreateTrash(_environmentObjects.GetAvailableTrash(), _environmentObjects.GetMaxTrashPlacesForIsland(type));

         manager.CreateIsland(model, GetParent());
         return manager;
      }

      /// <summary>
      /// Enemies beyond the island's enemy places are dropped, keeping list order: 7 enemies with 5
      /// places yields the first 5. When nothing is trimmed, the list returned by _enemiesOnIslands
      /// is passed through as is.
      /// </summary>
      private List<EnemyIndex> CreateEnemies(Index index, IslandTypes type)
      {
         var enemies = _enemiesOnIslands.GetEnemies(index);

         var max = _environmentObjects.GetMaxEnemiesPlacesForIsland(type);

         var count = enemies.Count;
         if (count > max)
         {
            Debug.LogErrorFormat("Врагов больше чем мест для них !!! Для острова '{0}', и индекса = {1}\n Врагов - {2}, мест - {3}\nИспользуем только первые {3}",
               type.ToString(),
               index.GetUid(),
               count,
               max);

            count = max;

            // костылим, но приятно)
            List<EnemyIndex> newList = new List<EnemyIndex>();
            for (int i = 0; i < count; i++)
            {
               newList.Add(enemies[i]);
            }

            enemies = newList;
         }

         Debug.LogFormat("[IslandFabric] Create {0} enemies\n for island {1}", enemies.Count, index.GetUid());

         return enemies;
      }


      /// <summary>
      /// Draws a new random container set using the index and type already stored in the model.
      /// </summary>
      public List<DropContainersForIsland> CreateRandomContainers(IslandModel model)
      {
         return CreateRandomContainers(model.Index, model.IslandType);
      }

      /// <summary>
      /// Each of the count picks chooses a prefab at random with repeats allowed, so the result can
      /// hold the same prefab several times. Prefabs without a DropContainerComponent are logged
      /// and skipped, so fewer than count entries may come back. A count of zero or less returns an
      /// empty list without logging.
      /// </summary>
      private static List<DropContainersForIsland> CreateContainers(DropContainers.Type type, GameObject[] prefabs, int count)
      {
         var list = new List<DropContainersForIsland>();

         if (prefabs == null)
         {
            Debug.LogError("[IslandsFabric] Can't CreateContainers(..) prefabs == null");
            return list;
         }

         if (count > 0)
         {
            for (int i = 0; i < count; i++)
            {
               var prefabId = UnityEngine.Random.Range(0, prefabs.Length);
               var prefab = prefabs[prefabId];
               var component = prefab == null ? null : prefab.GetComponent<DropContainerComponent>();
               if (component == null)
               {
                  Debug.LogErrorFormat(
                     "[IslandsFabric] Can't CreateContainers(..) cause can't find in prefab {0} (prefabs[{1}]) script DropContainerComponent",
                     prefab,
                     prefabId);
                  continue;
               }

               // The type is written to the component on the prefab itself, not on a spawned
               // instance.
               component.Type = type;

               var container = new DropContainersForIsland
               {
                  Container = component
               };

               list.Add(container);
            }

            if (list.Count == 0)
            {
               Debug.LogErrorFormat("{0} containers({1}).Count == 0",
                  "[IslandsFabric] Can't CreateContainers(..) ",
                  type);
            }
         }
         
         return list;
      }

      /// <summary>
      /// Treats a fixed count as a Range whose lower and upper bounds are both that count.
      /// </summary>
      private int CheckMax(int max, int count, int archipelago, IslandTypes island)
      {
         return CheckMax(max, new Range(count, count), archipelago, island);
      }

      /// <summary>
      /// Draws a count from the range and clamps it to max. With max 3 and a draw of 5 the result
      /// is 3. The log reports range.Max, not the drawn value.
      /// </summary>
      private int CheckMax(int max, Range range, int archipelago, IslandTypes island)
      {
         var count = range.Random();
         var realValue = range.Max;
         if (max < count)
         {
            Debug.LogErrorFormat("[IslandsFabric] Max drops places = {3} in island = {0}, but in archipelago {1} max drops count = {2}",
               island.ToString(),
               archipelago,
               realValue,
               max);
            count = max;
         }

         return count;
      }

      /// <summary>
      /// Chest kinds are filled in the order Main, Open, Close2, Close, and each one takes from
      /// what the earlier kinds left. With 6 places, 1 main chest and 4 open chests, 1 place is
      /// left for Close2 chests and possibly none for Close chests. Any exception is logged, and
      /// the containers collected up to that point are returned.
      /// </summary>
      public List<DropContainersForIsland> CreateRandomContainers(Index index, IslandTypes island)
      {
         var archipelago = index.Archipelago;

         var list = new List<DropContainersForIsland>();
         try
         {
            var drop = _drops.Get(archipelago);

            var max = _islandPrefabs.GetEnvironmentModel(island).GetMaxDropPlaces();

            var count = CheckMax(max, drop.MainChest, archipelago, island);
            list.AddRange(CreateContainers(DropContainers.Type.Main, _dropPrefabs.GetMainChests(), count));
            // Because CheckMax never returns more than max, the remaining budget never drops below
            // zero when it starts at zero or above.
            max -= count;

            count = CheckMax(max, drop.Chest, archipelago, island);
            list.AddRange(CreateContainers(DropContainers.Type.Open, _dropPrefabs.GetOpenChests(), count));
            max -= count;

            count = CheckMax(max, drop.Closed2Chest, archipelago, island);
            list.AddRange(CreateContainers(DropContainers.Type.Close2, _dropPrefabs.GetClosed2Chests(), count));
            max -= count;

            count = CheckMax(max, drop.ClosedChest, archipelago, island);
            list.AddRange(CreateContainers(DropContainers.Type.Close, _dropPrefabs.GetClosedChests(), count));
         }
         catch (System.Exception e)
         {
            Debug.LogError(e);
         }

         return list;
      }

      /// <summary>
      /// The tutorial island is fixed at (0, 0, 400). Other islands take the direction from their
      /// anchor's map point to their own map point, with map y mapped to world z. For example,
      /// anchor (0,0) and island (3,4) give (3,0,4), which normalizes to (0.6,0,0.8) and scales to
      /// (240,0,320). An island sitting on its anchor normalizes to the zero vector and ends up at
      /// the origin.
      /// </summary>
      private Vector3 GetPosition(Index island)
      {
         if (island == Index.GetTutorial())
         {
            return Vector3.forward * RADIUS_EARTH;
         }

         var anchor = _islandsSystem.GetAnchor(island);

         var vectorCenter = _mapIslandGenerator.GetAnchor(anchor);
         var vectorIsland = _mapIslandGenerator.GetIsland(island);

         var point = vectorIsland - vectorCenter;

         point.z = point.y;
         point.y = 0;

         point = point.normalized;

         point = point * RADIUS_EARTH;

         return point;
      }

      /// <summary>
      /// Rebuilds a manager from an existing model without generating containers, enemies or trash,
      /// so saved contents are kept.
      /// </summary>
      public IslandManager CreateFromModel(IslandModel model, Action save)
      {
         var manager = new IslandManager(save);

         _di.Inject(manager);

         manager.CreateIsland(model, GetParent());

         return manager;
      }

      /// <summary>
      /// Unlike CreateIsland, the tutorial takes a fixed chest set, and its enemies are not capped
      /// to the island's enemy places.
      /// </summary>
      public IslandManager CreateTutorialIsland(Action save)
      {
         var manager = new IslandManager(save);

         _di.Inject(manager);

         var index = Index.GetTutorial();
         var type = _islandsSystem.GetModelIsland(index).Type;

         var model = new IslandModel(type, Index.GetTutorial(), GetPosition(index));

         model.Containers = CreateTutorialContainers(type);
         model.Enemies = _enemiesOnIslands.GetEnemies(Index.GetTutorial());

         model.Trash = CreateTrash(_environmentObjects.GetAvailableTrash(), _environmentObjects.GetMaxTrashPlacesForIsland(type));

         manager.CreateIsland(model, GetParent());

         return manager;
      }

      /// <summary>
      /// The trash kind is a weighted pick: each uid is added Probability times. With A at 3 and B
      /// at 1, A is chosen 3 times out of 4, and a probability of zero or less excludes that uid.
      /// </summary>
      private List<TrashForIsland> CreateTrash(List<IslandsEnvironmentObjects.Trashes> trashes, int maxTrash)
      {
         var trashesChanced = new List<string>();
         foreach (var trash in trashes)
         {
            for (int i = 0; i < trash.Probability; i++)
            {
               trashesChanced.Add(trash.Uid);
            }
         }

         var list = new List<TrashForIsland>();

         // i counts placed trash and j counts attempts. A randomly chosen place that is already
         // taken is rejected, and after maxTrash*3 attempts the loop stops. This can leave fewer
         // than maxTrash items, but never two on the same place.
         for (int i = 0, j = 0; i < maxTrash && j < maxTrash*3; j++)
         {
            var randomTrash = UnityEngine.Random.Range(0, trashesChanced.Count);
            var randomPlace = UnityEngine.Random.Range(0, maxTrash);

            if (list.FindIndex(x => x.Place == randomPlace) == -1)
            {
               var trashResult = new TrashForIsland(trashesChanced[randomTrash], randomPlace);
               list.Add(trashResult);
               i++;
            }
         }
         
         return list;
      }

      /// <summary>
      /// Always returns three containers, built from the open-chest prefabs at positions 0, 1 and
      /// 3, so at least four open-chest prefabs must exist. Unlike CreateContainers, no container
      /// type is assigned.
      /// </summary>
      public List<DropContainersForIsland> CreateTutorialContainers(IslandTypes type)
      {
        var open = _dropPrefabs.GetOpenChests();

        var list = new List<DropContainersForIsland>();

        int[] indexes = new[] {0, 1, 3};

        for (int i = 0; i < 3; i++)
        {
           var prefab = open[indexes[i]];
           var container = new DropContainersForIsland();
           container.Container = prefab.GetComponent<DropContainerComponent>();
           list.Add(container);
        }

        return list;
      }
   }
}
