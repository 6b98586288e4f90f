/*
 * Controls the popup for sailing to an island. The caller sets the target with SetIslandManager,
 * then fills the cost and description. SetDescription also picks up to four trophy previews by
 * pooling the drop containers placed on the island. On swim, OnSwim looks the cost up again by
 * island index. If hunger and thirst both cover it, the popup closes, each enemy manager from the
 * factory is destroyed, the cost is deducted and the island move starts. Otherwise the need water
 * or food popup opens, with food checked first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using DefaultNamespace;
using DefaultNamespace.Survival.Islands;
using DefaultNamespace.Survival.Islands.View.Windows.View;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Islands.Data;
using Survival.Models;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Item = Things.Models.Item;

namespace Survival.Islands.View.Windows.Managers
{
    public class SwimToIslandWindowManager : AbstractWindowManager, IPopUp
    {
        private readonly SwimToIslandWindow _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        private readonly AdvertiseShow _advertise;
        private readonly Survival.Models.DropContainers _dropContainers;
        private readonly IslandPrefabs _islands;
        private readonly EnemyFabric _enemyFabric;
        private readonly IslandRequired _islandRequired;
        private readonly PlayerStatus _playerStatus;
        private readonly WindowsController _windows;
        private IslandManager _island;
        private OpenSignal<NeedWaterFoodWindowManager, NeedWaterFoodWindowManager.Model> _needWaterWindowManager;
       

        public SwimToIslandWindowManager(SwimToIslandWindow view, OnBack onBack,
            LocalizationManager localizationManager, 
            AdvertiseShow advertise,
            IslandPrefabs islands, 
            EnemyFabric enemyFabric, 
            IslandsEnvironmentObjects environmentObjects,
            IslandRequired islandRequired,
            PlayerStatus playerStatus,
            Survival.Models.DropContainers dropContainers,
            WindowsController windows) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _advertise = advertise;
            _dropContainers = dropContainers;
            _islands = islands;
            _enemyFabric = enemyFabric;
            _islandRequired = islandRequired;
            _playerStatus = playerStatus;
            _windows = windows;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnSwim);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
        
        /// <summary>
        /// Must be called before SetDescription or OnSwim, because both read the island model
        /// through _island.
        /// </summary>
        public void SetIslandManager(IslandManager island)
        {
            _island = island;
        }
        
        /// <summary>
        /// Only displays the cost; OnSwim looks the cost up again rather than reusing this value.
        /// </summary>
        public void SetParameters(IslandRequiredModel.CostModel cost)
        {
            _view.SetCost(cost);
        }
        
        /// <summary>
        /// desc is a key in the "Islands" localization table.
        /// </summary>
        public void SetDescription(string desc)
        {
            IslandModel island = _island.GetModel();
            string resultDescription = _localizationManager.Get("Islands",desc);
            _view.SetHeader(resultDescription);
            _view.SetIcon(_islands.GetPicture(island.IslandType));
            string[] uids = GetTrophiesFromContainers(island.Containers);

            Item[] items = _islands.GetItems(uids);
            GetIcons(items, out string[] icons, out string[] backgrounds);
            _view.SetTrophies(icons, backgrounds, items);
        }

        /// <summary>
        /// Both arrays are fixed at four entries to match GetTrophiesFromContainers, so items must
        /// have at most four entries. Slots past items.Length stay null. The "Nothing" uid maps to
        /// the placeholder icon, and a missing background falls back to "rectangle_21".
        /// </summary>
        private void GetIcons(Item[] items, out string[] icons, out string[] backgrounds)
        {
            icons = new string[4];
            backgrounds = new string[4];
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].Uid.Uid == "Nothing")
                {
                    icons[i] = "unknown_cell_02";
                    backgrounds[i] = "rectangle_21";
                    continue;
                }

                icons[i] = items[i].Icon;
                backgrounds[i] = (String.IsNullOrEmpty(items[i].BackgroundIcon))
                    ? "rectangle_21"
                    : items[i].BackgroundIcon;
            }
        }

        private void OnSwim()
        {
            IslandModel model = _island.GetModel();
            IslandRequiredModel.CostModel cost = _islandRequired.GetCost(model.Index);
            
            // Hunger and Thirst work as stocks compared with >=, so an exact match is enough. For
            // example, hunger 30 against food cost 30 passes and leaves 0 after the deduction
            // below.
            if (_playerStatus.Hunger.Value >= cost.Food &&
                _playerStatus.Thirst.Value >= cost.Water)
            {
                OnClose();
                foreach (KeyValuePair<int,IEnemyManager> enemy in _enemyFabric.GetManagers())
                {
                    enemy.Value.Destroy();
                }
                _playerStatus.Hunger.Change(-cost.Food);
                _playerStatus.Thirst.Change(-cost.Water);
                // InMoving is set before MovingToIsland starts the timed move.
                model.InMoving = true;
                _island.MovingToIsland(cost.Time);
            }
            else
            {
                
                // When both are short, only the food popup opens because this branch returns.
                if (_playerStatus.Hunger.Value < cost.Food)
                {
                    _needWaterWindowManager =
                        _windows.Window<NeedWaterFoodWindowManager, NeedWaterFoodWindowManager.Model>();
                    // Passing OnClose as CloseParent lets the child popup close this one when it
                    // sends the player to a station.
                    _needWaterWindowManager.Fire(new NeedWaterFoodWindowManager.Model {
                        CloseParent = OnClose,
                        NeedFood = true
                    });
                    return;
                }
                
                if (_playerStatus.Thirst.Value < cost.Water)
                {
                    _needWaterWindowManager =
                        _windows.Window<NeedWaterFoodWindowManager, NeedWaterFoodWindowManager.Model>();
                    _needWaterWindowManager.Fire(new NeedWaterFoodWindowManager.Model {
                        CloseParent = OnClose,
                        NeedWater = true
                    });
                }
            }
        }

        /// <summary>
        /// Sums weights by item uid across all containers, with each chance rounded to an int.
        /// "DublonStatic" containers add a fixed 25 to "Coins" instead of being looked up, and null
        /// entries or null containers are skipped.
        /// </summary>
        private string[] GetTrophiesFromContainers(
            List<DropContainersForIsland> dropContainersForIsland) 
        {
            string[] result = new string[4];
            Dictionary<string, int> items = new Dictionary<string, int>();
            foreach (DropContainersForIsland container in dropContainersForIsland)
            {
                if (container == null)
                {
                    continue;
                }
                
                if (container.Container == null)
                {
                    continue;
                }

                if (container.Container.Uid == "DublonStatic")
                {
                    AddItem(items, "Coins", 25);
                    continue;
                }

                DropContainers.Models.DropContainerModel dropCeontainer =  _dropContainers.Get(container.Container);
                
                foreach (ItemEntry item in dropCeontainer.Content.Items)
                {
                    AddItem(items, item.Uid, Mathf.RoundToInt(item.Chance));
                }
            }

          // Sorts ascending by total weight, so the lowest weights come first. For example,
          // {Wood:80, Coins:25, Rope:40} becomes Coins, Rope, Wood.
          items =  items.OrderBy(pair => pair.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
          
          List<string> keys =  items.Keys.ToList();
          
          // Copies at most four keys; with fewer keys the remaining result slots stay null.
          for (int i = 0; i < ((items.Count>4)?4:items.Count); i++)
          {
              result[i] = keys[i];
          }
          
            return result;
        }

        /// <summary>
        /// Adds to an existing total or starts a new one. For example, adding Coins 25 twice gives
        /// 50.
        /// </summary>
        private void AddItem(Dictionary<string,int > items, string uid, int countUid)
        {
            if (items.ContainsKey(uid)) 
            {
                int value = items[uid];
                items.Remove(uid);
                items.Add(uid,value + countUid);
            }
            else
            {
                items.Add(uid, countUid);
            }
        }
    }
}
