using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

namespace Adrvertise
{
    /// <summary>
    /// Sends game analytics through AnalyticsManager and keeps one-shot event names, island count
    /// and counters in IDataService so they survive restarts.
    /// </summary>
    public class AnalyticsRaft
    {
        /// <summary>
        /// Serializable so the list can be stored and read back through SetObject/GetObject under
        /// SAVE_EVENTS.
        /// </summary>
        [Serializable]
        private class LastEvents
        {
            public List<string> LastSendEvents = new List<string>();
        }
        
        private const string SAVE_EVENTS = "save.last.events";
        private const string SAVE_ISLANDS = "save.visited.islands";
        private const string SAVE_TUTORIAL_DEATH = "save.tutorial.death";
        private const string SAVE_SHOW_VIDEO = "save.show.video.5";
        private const string SAVE_TIME_IN_GAME = "save.time.in.game";
        private const string SAVE_SPENT_COINS = "save.spent.coins.20";

        private readonly AnalyticsManager _analyticsManager;
        private readonly IDataService _dataService;

        private LastEvents _lastSendEvents = new LastEvents();

        private int _visitedIslands;

        
        public AnalyticsRaft(AnalyticsManager analyticsManager, IDataService dataService)
        {
            _analyticsManager = analyticsManager;
            _dataService = dataService;
            
            // Loads persisted state before any event method runs, so the first calls already see
            // earlier sends.
            LoadEvents();
            LoadIslands();
        }
        
        #region RaftGame
        
        public void OnIslandStart()
        {
            // Reports the number of the island being started, which is one past the stored count:
            // after two go-backs this sends "3".
            var dic = GetDictionary("travel.count", (_visitedIslands + 1).ToString());
            _analyticsManager.Event("game.island.travel", new Dictionary<string, object>() {{"count", dic}});
        }

        public void OnIslandComplete()
        {
            _analyticsManager.Event("game.island.travel", GetDictionary("complete", String.Empty));
        }

        public void OnIslandSpeedup(string type)
        {
            _analyticsManager.Event("game.island.travel", GetDictionary("speedup", type));
        }

        public void OnIslandDie()
        {
            // The death count persists across sessions, so the first death ever sends "1".
            int count = 0;
            if (_dataService.Has(SAVE_TUTORIAL_DEATH))
                count = _dataService.GetInt(SAVE_TUTORIAL_DEATH);

            count++;
            
            _analyticsManager.Event("game.island.travel", GetDictionary("die", count.ToString()));

            _dataService.SetInt(SAVE_TUTORIAL_DEATH, count);
            _dataService.Save();
        }

        public void OnIslandGoBack()
        {
            _analyticsManager.Event("game.island.travel", GetDictionary("goback", String.Empty));
            // Only going back advances the island count; completing an island does not.
            _visitedIslands++;

            SaveIslands();
        }

        public void OnDeathInTutorial()
        {
            _analyticsManager.Event("island.spider.die");
        }

        public void OnCraftBuilding(string buildingName)
        {
            _analyticsManager.Event("game.craft.building", GetDictionary("building", buildingName));
        }

        public void OnStudyRecipe(string recipeName)
        {
            _analyticsManager.Event("game.craft.research", GetDictionary("recipe", recipeName));
        }

        public void OnBuildingUpgrade(string buildingName, int level)
        {
            // The building name is the key and the level is folded into the value, e.g. "level3".
            _analyticsManager.Event("game.craft.upgrade", GetDictionary(buildingName, "level" + level));
        }

        public void OnBuildingExtendCells(string buildingName, int count)
        {
            _analyticsManager.Event("game.craft.process", GetDictionary(buildingName, "count" + count));
        }

        public void OnTutorialEvent(string name)
        {
            // Each tutorial event name is sent at most once per save, across sessions.
            if(IsAlreadySend(name))
                return;
            
            _analyticsManager.Event("tutorial.new",GetDictionary("event", name));
            // Added before SaveEvents so the persisted list includes this name.
            _lastSendEvents.LastSendEvents.Add(name);
            
            SaveEvents();
        }

        public void OnTutorialStep(string step)
        {
            var value = string.Empty;
            // Maps tutorial step ids to event names; any step not listed leaves value empty.
            switch (step)
            {
                case "39.02":
                    value = "net.dev.craft.button";
                    break;
                
                case "39.03":
                    value = "net.dev.select.building";
                    break;
                    
                case "39.04":
                    value = "net.dev.build.button";
                    break;
                    
                case "39.05":
                    value = "net.dev.interface.close";
                    break;
                    
                case "39.07":
                    value = "net.dev.install.done";
                    break;
                    
                case "39.08":
                    value = "net.fish.open";
                    break;
                    
                case "39.09":
                    value = "net.fish.select";
                    break;
                    
                case "39.10":
                    value = "net.fish.start";
                    break;
                    
                case "39.11":
                    value = "net.fish.close";
                    break;
                    
                    
                case "40.02":
                    value = "rain.dev.craft.button";
                    break;
                    
                case "40.03":
                    value = "rain.dev.select.building";
                    break;
                    
                case "40.04":
                    value = "rain.dev.build.button";
                    break;
                    
                case "40.05":
                    value = "rain.dev.interface.close";
                    break;
                    
                case "40.07":
                    value = "rain.dev.install.done";
                    break;
                    
                case "40.08":
                    value = "rain.bottle.open";
                    break;
                    
                case "40.09":
                    value = "rain.bottle.select";
                    break;
                    
                case "40.10":
                    value = "rain.bottle.start";
                    break;
                    
                case "40.11":
                    value = "rain.bottle.close";
                    break;
                    
                case "33.02":
                    value = "boat.dev.craft.button";
                    break;
                    
                case "33.03":
                    value = "boat.dev.select.building";
                    break;
                    
                case "33.04":
                    value = "boat.dev.build.button";
                    break;
                    
                case "33.05":
                    value = "boat.dev.interface.close";
                    break;
                    
                case "33.06":
                    value = "boat.dev.install.done";
                    break;
                    
                case "35_NewIsland.02":
                    value = "island.menu.open";
                    break;
                    
                case "35_NewIsland.03":
                    value = "island.menu.start";
                    break;
                    
                case "36_IslandZombie.03":
                    value = "island.fight.click";
                    break;
                    
                case "41.02":
                    value = "raft.net.click";
                    break;
                    
                case "41.03":
                    value = "raft.net.collect";
                    break;
                case "42.02":
                        value = "raft.rain.click";
                        break;
                        
                case "42.03":
                        value = "raft.rain.collect";
                        break;
            }

            // Unmapped steps send nothing.
            if (value == string.Empty)
                return;

            OnTutorialEvent(value);
        }

        public void OnDublonSubstract(string placement)
        {
            _analyticsManager.Event("ad.coins.spend", GetDictionary("placement", placement));
        }

        public void OnDublonAdd(string placement)
        {
            // A null or empty placement sends nothing.
            if (string.IsNullOrEmpty(placement))
                return;
            
            _analyticsManager.Event("ad.coins.get", GetDictionary("placement", placement));
        }
        
        #endregion
        
        #region SpecialOffer

        public void OpenSpecialOffer()
        {
            _analyticsManager.Event("ab.show.windows");
        }

        public void CloseSpecialOffer()
        {
            _analyticsManager.Event("ab.push.close");
        }

        public void ClickOnPurchseInSpecialOffer()
        {
            _analyticsManager.Event("ab.push.purchase");
        }

        public void PlaceButtonSpecialOffer(int place)
        {
            // 0 means "button_up"; any other value, negative included, means "button_down".
            var value = place == 0 ? "button_up" : "button_down";
            _analyticsManager.Event("ab.test", GetDictionary("group", value));
        }
        
        #endregion

        #region NewEvents

        public void ShowVideo5()
        {
            // Once the event is recorded, the counter is no longer read or written.
            if(IsAlreadySend("tracking_ad_vast_count_5"))
                return;
            
            int count = 0;
            if (_dataService.Has(SAVE_SHOW_VIDEO))
                count = _dataService.GetInt(SAVE_SHOW_VIDEO);
            
            count++;
            
            _dataService.SetInt(SAVE_SHOW_VIDEO,count);
            _dataService.Save();

            // Fires on exactly the fifth call; the name goes into the in-memory list, which
            // reaches storage when a later SaveEvents runs.
            if (count == 5)
            {
                _analyticsManager.Event("tracking_ad_vast_count_5");
                _lastSendEvents.LastSendEvents.Add("tracking_ad_vast_count_5");
            }
        }

        public void UpLevel5()
        {
            if(IsAlreadySend("tracking_level_up_5"))
                return;
            
            _analyticsManager.Event("tracking_level_up_5");
            _lastSendEvents.LastSendEvents.Add("tracking_level_up_5");
        }

        public void TutorialEnd()
        {
            _analyticsManager.Event("tracking_tutorial_complete");
        }

        public void PlayerInGame72Hour()
        {
            if(IsAlreadySend("tracking_retention_3"))
                return;
            
            // The first call only stamps the start time and returns; elapsed time is counted from
            // that stamp.
            if (!_dataService.Has(SAVE_TIME_IN_GAME))
            {
                _dataService.SetLong(SAVE_TIME_IN_GAME,DateTime.Now.Ticks);
                _dataService.Save();
                return;
            }
            
            var ticks = DateTime.Now.Ticks - _dataService.GetLong(SAVE_TIME_IN_GAME);
            
            // new DateTime() is tick zero, so adding the stored ticks rebuilds the saved time for
            // the log lines.
            DateTime savedDate = new DateTime().AddTicks(_dataService.GetLong(SAVE_TIME_IN_GAME));
            Debug.Log("[Raft] now day, hour="+DateTime.Now.Day +", "+DateTime.Now.Hour);
            Debug.Log("[Raft] saved day, hour="+savedDate.Day +", "+savedDate.Hour);
            Debug.Log("[Raft] tick in game=" + ticks);
            
            // Whole hours by integer division: 71 h 59 m gives 71, which does not pass the check.
            var hours = ticks / TimeSpan.TicksPerSecond / 60 / 60;
            Debug.Log("[Raft] hours in game=" + hours);
            
            // Saved right away so the event is not sent again after a restart.
            if (hours >= 72)
            {
                _analyticsManager.Event("tracking_retention_3");
                _lastSendEvents.LastSendEvents.Add("tracking_retention_3");
                SaveEvents();
            }
        }

        public void PlayerSpend20Coins(int coins)
        {
            if(IsAlreadySend("tracking_ad_coins_spent_20"))
                return;
            
            int count = 0;
            if (_dataService.Has(SAVE_SPENT_COINS))
                count = _dataService.GetInt(SAVE_SPENT_COINS);

            // Spends add up across calls and sessions; a single spend of 25 fires immediately, and
            // the total stops growing once sent.
            count += coins;
            
            _dataService.SetInt(SAVE_SPENT_COINS,count);
            _dataService.Save();
            
            if (count >= 20)
            {
                _analyticsManager.Event("tracking_ad_coins_spent_20");
                _lastSendEvents.LastSendEvents.Add("tracking_ad_coins_spent_20");
                SaveEvents();
            }
        }

        public void OpenLocation(int count)
        {
            _analyticsManager.Event(
                "game.island.anchor.",
                new Dictionary<string, object>()
                {
                    {"count",GetDictionary("anchor.count", count.ToString())}
                });
        }
        
        #endregion
        
        private bool IsAlreadySend(string eventName)
        {
            // Exact, case-sensitive match on the name.
            return _lastSendEvents.LastSendEvents.FindIndex(x => x.Equals(eventName)) != -1;
        }

        /// <summary>
        /// Builds a one-entry payload; callers pass the key and value as strings.
        /// </summary>
        private Dictionary<string, object> GetDictionary(string key, string value)
        {
            var dic = new Dictionary<string, object>();
            dic.Add(key, value);
            
            return dic;
        }

        private void SaveEvents()
        {
            _dataService.SetObject<LastEvents>(SAVE_EVENTS, _lastSendEvents);
            _dataService.Save();
        }

        private void LoadEvents()
        {
            // With no saved key, the empty list from the field initializer stays.
            if (_dataService.Has(SAVE_EVENTS))
            {
                _lastSendEvents = _dataService.GetObject<LastEvents>(SAVE_EVENTS);
            }

            // Guards against a stored value that reads back as null, so later Add calls have a
            // list.
            if (_lastSendEvents == null)
            {
                _lastSendEvents = new LastEvents();
            }
        }

        private void LoadIslands()
        {
            // With no saved key the count stays 0.
            if (_dataService.Has(SAVE_ISLANDS))
            {
                _visitedIslands = _dataService.GetInt(SAVE_ISLANDS);
            }
        }

        private void SaveIslands()
        {
            _dataService.SetInt(SAVE_ISLANDS, _visitedIslands);
            _dataService.Save();
        }
    }
}
