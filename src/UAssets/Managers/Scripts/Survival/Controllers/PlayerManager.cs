/*
 * Loads the saved player record from the data service at construction, passes it to the containers
 * factory, and keeps it in memory for other code to read and change. Save copies container state
 * into the record before writing it back, while SaveData writes the record as it is. A new player
 * gets a fresh record seeded with every recipe whose Time is zero. Each learned recipe uid is
 * paired by index with a timestamp in ticks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Save.Models;
using Things.Models;

namespace Survival.Controllers
{
    public class PlayerManager
    {
        private readonly IDataService _dataService;
        private readonly ContainersFactory _container;
        private readonly Items _items;

        private PlayerJson _player;
        
        private string _isGameUpdate;

        public string IsGameUpdate
        {
            get => _isGameUpdate;
            set => _isGameUpdate = value;
        }

        /// <summary>
        /// A player counts as new when nothing was saved, or when the saved player died and chose
        /// RespawnType.NewGame.
        /// </summary>
        public bool IsNewPlayer => _player == null || (_player.IsDie && _player.RespawnType == RespawnType.NewGame);
        
        public PlayerManager(IDataService dataService, Items items, ContainersFactory container)
        {
            _dataService = dataService;
            _container = container;
            _items = items;
            Initialize();
        }

        private void Initialize()
        {
            _player = _dataService.GetObject<PlayerJson>("Player.Data");
            if (_player != null) 
            {
                _container.Load(_player);
                // A loaded save whose recipe list is null or empty gets the starting recipes, and
                // both recipe lists are replaced.
                if (_player.RecipeUids == null || _player.RecipeUids.Count == 0)
                {
                    SetStartRecipes();
                }
            }
        }

        public void Save()
        {
            // Container contents go into _player first so that the write below includes them.
            _container.Save(_player);
            SaveData();
        }

        public void SaveData()
        {
            _dataService.SetObject("Player.Data", _player);
        }

        public void RemoveAllContainers()
        {
            _player.Containers = new List<Containers.Models.StorageJson>();
            _player.Entries = null;
            _container.RemoveAllContainers();
        }

        public PlayerJson GetPlayerJson()
        {
            return _player;
        }

        public PlayerJson Create()
        {
            _player = new PlayerJson();
            SetStartRecipes();
            return _player;
        }

        void SetStartRecipes()
        {
            ClearRecipes();
            // Recipes with Time 0 make up the starting set; for example, recipes with Times 0, 30
            // and 0 yield the first and third uids.
            var uids = _items.Recipes.Where(r => r.Time == 0).Select(r => r.Uid).ToArray();
            AddRecipes(uids);
        }

        void ClearRecipes()
        {
            _player.RecipeUids = new List<string>();
            _player.RecipeTimers = new List<long>();
        }

        void AddRecipes(params string[] uids)
        {
            foreach (var uid in uids)
            {
                _player.RecipeUids.Add(uid);
                // Every uid gets the current local time in ticks at the same index, which keeps
                // RecipeUids and RecipeTimers the same length.
                _player.RecipeTimers.Add(DateTime.Now.Ticks);
            }
        }
    }
}
