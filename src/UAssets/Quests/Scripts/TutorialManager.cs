/*
 * Runs the scripted tutorial as an ordered list of quest uids, chosen by A/B test group, and
 * tracks progress in _currentQuest. Each Start shows the quest's dialog, records its index under
 * AWAIT_INDEX, and after a delay awakens the quest. When the quest system reports a listed quest
 * done, OnDone advances the index and starts the next quest. Once _currentQuest reaches the slot
 * after EndTutorialQuestName, the next check marks the tutorial done and saves TutorialJson. Load
 * rebuilds the position after a restart from started quests, the saved await index and launch
 * statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.AbTest;
using Acme.Cloud.DataService.Interfaces;
using Adrvertise;
using Dialogs.Signals;
using DG.Tweening;
using InteractableInterface.Signals;
using LoadLevelManager.Signals;
using ModestTree;
using Observer;
using Observer.Models;
using Quests.Signals;
using Save.Models;
using Statistics;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Random = System.Random;

namespace Quests
{
    public class TutorialManager
    {
        /// <summary>
        /// Data-service key for the index of a quest whose dialog was shown but which has not been
        /// awakened; -1 means it was awakened and -2 means every listed quest was finished.
        /// </summary>
        private readonly string AWAIT_INDEX = "Tutorial.Await.Index";

        private readonly QuestManager _questManager;

        private readonly QuestSignals _questSignals;
        private readonly StatisticsManager _statisticsManager;
        private readonly IDataService _service;
        private readonly UnloadLevel             _unLoadLevel;
        private readonly TutorialDone            _tutorialDone;
        private readonly TutorialQuestStart      _tutorialQuestStart;
        private readonly AnalyticsRaft           _analyticsRaft;
        private readonly UpdateInterfaceTree     _updateInterfaceTree;
        private readonly PlayerManager           _playerManager;
        private readonly DialogSignals           _dialogSignals;

        private Tween _delayCall;

        /// <summary>
        /// Order used when the A/B test is inactive or the group is 0; Tutorial08 is at index 10
        /// here, so the tutorial counts as done from index 11.
        /// </summary>
        private List<string> _tutorialQuests1 = new List<string>
        {
            "Tutorial01",
            
            "Tutorial39",
            "Tutorial40",
            "Tutorial33",
            
            "Tutorial35_NewIsland",
            "Tutorial36_IslandZombie",
            "Tutorial37_FindBoxes",
            "Tutorial38_ReturnToRaft",
            
            "Tutorial41",
            "Tutorial42",
            
            "Tutorial08",

            "Tutorial43_Radar",
            "Tutorial44_Research",
            "Tutorial45_Swim",

            "Tutorial11",
            "Tutorial12",
            "Tutorial13",
            "Tutorial14",
            "Tutorial15",
            "Tutorial16",
            "Tutorial17",
            "Tutorial18",
            
            "Tutorial20",
            "Tutorial21",
            "Tutorial22",
            "Tutorial23",

            "Tutorial27",
            "Tutorial29",
            "Tutorial30",
            "Tutorial32",

        };
        
        /// <summary>
        /// Order for any other A/B group; Tutorial08 is at index 7, giving an end index of 8.
        /// </summary>
        private List<string> _tutorialQuests2 = new List<string>
        {
            "Tutorial01",
            "Tutorial02",
            "Tutorial03",
            "Tutorial04",
            "Tutorial05",
            "Tutorial06",
            "Tutorial07",
            "Tutorial08",
            "Tutorial09",
            "Tutorial31",
            
            "Tutorial10",
            "Tutorial11",
            "Tutorial12",
            "Tutorial13",
            "Tutorial14",
            "Tutorial15",
            "Tutorial16",
            "Tutorial17",
            "Tutorial18",
            
            "Tutorial19",
            "Tutorial20",
            "Tutorial21",
            "Tutorial22",
            "Tutorial23",

            "Tutorial24",
            "Tutorial25",
            "Tutorial27",
            
            "Tutorial28",
            "Tutorial29",
            "Tutorial30"
        };

        private List<string> _tutorialQuests;

        private int _endTutorialQuestIndex;

        /// <summary>
        /// Index into _tutorialQuests of the quest in progress; Load may set it past the end to
        /// mean the tutorial is over.
        /// </summary>
        private int _currentQuest;

        private TutorialJson _tutorialJson;

        private Observable<bool> _tutorialDoneObs;

        /// <summary>
        /// The uid last reported through _tutorialQuestStart, so a quest that is restarted, for
        /// example after a "Look" step, is not reported twice in a row.
        /// </summary>
        private string _lastQuestStarted = " ";

        public TutorialManager(QuestManager questManager, QuestSignals questSignals, StatisticsManager statisticsManager,
            IDataService service, TutorialStepDone stepDone, UnloadLevel unLoadLevel,
            AbTestManager abTestManager, TutorialDone tutorialDone, UpdateInterfaceTree updateInterfaceTree, PlayerManager playerManager,
            ObserverManager observerManager, DialogSignals dialogSignals, TutorialQuestStart tutorialQuestStart,
            AnalyticsRaft analyticsRaft)
        {
            _questManager = questManager;
            _questSignals         = questSignals;
            _statisticsManager    = statisticsManager;
            _service              = service;
            _unLoadLevel          = unLoadLevel;
            _tutorialDone         = tutorialDone;
            _tutorialQuestStart   = tutorialQuestStart;
            _analyticsRaft        = analyticsRaft;
            _updateInterfaceTree  = updateInterfaceTree;
            _playerManager        = playerManager;
            _dialogSignals        = dialogSignals;

            // Completed quests, finished tutorial steps and level unload all reach this class
            // through these subscriptions.
            _questSignals.Done.Listen(OnDone);
            stepDone.Listen(OnStepDone);

            _unLoadLevel.Listen(Dispose);
            _tutorialDoneObs = (Observable<bool>)observerManager.GetObserver<bool>("TutorialDone");

            _tutorialQuests = !abTestManager.IsActive || abTestManager.Group == 0? _tutorialQuests1 : _tutorialQuests2;
            // FindIndex gives -1 for an absent uid, which makes this 0, so CheckTutorialEnd would
            // treat the tutorial as done from the start.
            _endTutorialQuestIndex = _tutorialQuests.FindIndex(t => t == EndTutorialQuestName) + 1;

            Initialize();
        }

        public string EndTutorialQuestName => "Tutorial08";

        private void Initialize()
        {
            _tutorialJson = _service.GetObject<TutorialJson>("Tutorial.Data");
            if (_tutorialJson == null)
            {
                _tutorialJson = new TutorialJson();
                Save();
            }
            CheckTutorialEnd();
        }

        public TutorialJson GetJson()
        {
            return _tutorialJson;
        }

        private void SetDone()
        {
            Debug.Log("!!! Set Tutor Done");
            _tutorialJson.IsTutorialDone = true;

            // The observable and the saved flag change before _tutorialDone fires, so listeners
            // that read either one see the done state.
            _tutorialDoneObs.SetValue(true);
            Save();
            _tutorialDone.Fire();
        }

        private void Save()
        {
            _service.SetObject("Tutorial.Data", _tutorialJson);
        }

        private void OnStepDone(string obj)
        {
            // A "Look" step restarts the current quest, which shows its dialog again and schedules
            // another awaken.
            if (obj == "Look")
            {
                Debug.Log("Start quest from OnStepDone " +_currentQuest);
                Start(_currentQuest);
            }
        }

        private void Start(int index)
        {
            // Out-of-range indexes start nothing, including the -1 from GetTutorialNumber for an
            // absent uid and the Count + 1 that Load uses to mean finished.
            if (index < 0 || index >= _tutorialQuests.Count)
                return;
            
            Debug.Log("*** [TutorialManager] Start, index - " + index + " ***");
            
            _updateInterfaceTree.Fire();
            // This checks _currentQuest, not index; after OnDone moves past the end quest, this is
            // where the tutorial gets marked done.
            CheckTutorialEnd();
            
            // Recording the index before the delay lets Load resume this quest if the game closes
            // before the awaken below runs.
            _service.SetInt(AWAIT_INDEX, index);

            _dialogSignals.Start.Fire("StartQuest." + _tutorialQuests[index]);
            
            // Tutorial41 waits 2 seconds and every other quest waits 4; passing false for
            // ignoreTimeScale makes the wait follow Time.timeScale.
            float delay = index == GetTutorialNumber("Tutorial41")? 2 : 4;
            _delayCall = DOVirtual.DelayedCall(delay, () =>
            {
                Debug.Log("Start quest!");
                
                // A later quest may have become current during the wait; for example, with index 3
                // and _currentQuest already 4, the stale call does nothing.
                if (index < _currentQuest)
                    return;
                
                _questSignals.Awake.Fire(_tutorialQuests[index]);
                _service.SetInt(AWAIT_INDEX, -1);

                _delayCall = null;

                if (_lastQuestStarted != _tutorialQuests[index])
                {
                    _tutorialQuestStart.Fire(_tutorialQuests[index]);
                    _lastQuestStarted = _tutorialQuests[index];
                }
            }, false);
        }

        private void CheckTutorialEnd()
        {
            if (_currentQuest >= _endTutorialQuestIndex)
                SetDone();
        }

        private void OnDone(string quest)
        {
            Debug.Log("*** [TutorialManager] OnDone, quest - " + quest + " ***");
            if (quest == "Tutorial43_Radar")
                _analyticsRaft.TutorialEnd();

            if (_tutorialQuests.Contains(quest))
            {
                // Any listed quest that completes moves the index forward by one, not only the
                // current quest.
                _currentQuest++;
                if (_currentQuest < _tutorialQuests.Count)
                {
                    Start(_currentQuest);
                }
                else
                {
                    // -2 tells Load on the next run that the whole list was finished.
                    _service.SetInt(AWAIT_INDEX, -2);
                }
            }
        }

        public void Load()
        {
            D.Plain("*** [TutorialManager] Load ***").Red.Log();
            var questsEntry = _questManager.Started;
            var launch = _statisticsManager.Get("player.gameLaunch");
            // With no started quests, nothing awaited and no recorded launch, nothing starts.
            if (questsEntry.Count == 0 && !_service.Has(AWAIT_INDEX) && launch == 0)
                return;

            // With no quests and no awaited index but a recorded launch, in local or global
            // statistics, the tutorial starts from the first quest.
            if (questsEntry.Count == 0 && !_service.Has(AWAIT_INDEX) &&
                (launch > 0 || _statisticsManager.GetGlobalEntry("player.gameLaunch") != null))
            {
                _currentQuest = 0;
                Start(_currentQuest);
                return;
            }

            int index = _service.GetInt(AWAIT_INDEX);
            // Any other saved value means a dialog was shown but its quest was never awakened, so
            // that quest starts again.
            if(index != -1 && index != -2)
            {
                _currentQuest = index;
                Start(_currentQuest);
                return;
            }

            // The second list has no radar quest, so there indexRadar is -1 and Start rejects it.
            // This branch does not return, so the loop below can still override it.
            int indexRadar = GetTutorialNumber("Tutorial43_Radar");
            
            if (_playerManager.IsGameUpdate == "1.10" && _currentQuest >= indexRadar)
            {
                _currentQuest = indexRadar;
                Start(_currentQuest);
            }
            
            // Only the first started quest whose uid contains "Tutorial" is examined, since every
            // branch inside returns.
            foreach (var entry in questsEntry.Where(x => x.Uid.Contains("Tutorial")))
            {
                int idx = _tutorialQuests.FindIndex(f => f == entry.Uid);
                if (idx != -1)
                {
                    _currentQuest = idx;
                    Start(_currentQuest);
                    return;
                }

                // A tutorial-named quest missing from the chosen list is forced done. The player
                // then restarts at the first quest, or at the end index if the tutorial is already
                // done.
                _questManager.ForceDone(entry.Uid);

                if (!_tutorialJson.IsTutorialDone)
                {
                    _currentQuest = 0;
                    Start(_currentQuest);
                    return;
                }

                _currentQuest = _endTutorialQuestIndex;
                Start(_currentQuest);
                return;
            }

            // After a finished list, the tutorial is marked done and the index goes past the end,
            // which Start rejects, so no quest starts.
            if (index == -2)
            {
                SetDone();
                _currentQuest = _tutorialQuests.Count + 1;
                Start(_currentQuest);
                return;
            }
            
            Debug.Log("** " + index);
            
            // Only -1 gets this far, because every other value returned above; it is handled the
            // same way as -2.
            if (index == -1)
            {
                SetDone();
                index = _tutorialQuests.Count + 1;
            }
                
            _currentQuest = index;
            Debug.Log("** " + index);
            Start(_currentQuest);
        }
        
        public int CurrentTutorial()
        {
            // A negative index is reported as Count + 1, the same past-the-end value Load uses for
            // a finished tutorial.
            return _currentQuest >= 0 ? _currentQuest : _tutorialQuests.Count + 1;
        }

        public int GetTutorialNumber(string uid)
        {
            return _tutorialQuests.FindIndex(u =>  u.Equals(uid));
        }

        public string CurrentTutorialName()
        {
            
            if (_tutorialQuests == null || _tutorialQuests.IsEmpty()) 
                return string.Empty;

            // Out-of-range indexes are clamped to the first or last uid, so a finished tutorial
            // reports its final quest.
            if (_currentQuest < 0)
                return _tutorialQuests[0];

            if (_currentQuest >= _tutorialQuests.Count)
                return _tutorialQuests[_tutorialQuests.Count - 1];

            return _tutorialQuests[_currentQuest];

        }

        private void Dispose()
        {
            // Killing the pending delayed call keeps a quest from being awakened after the level
            // unloads.
            if(_delayCall != null)
                _delayCall.Kill();

            _unLoadLevel.Unlisten(Dispose);
        }

        public bool TutorDone()
        {
            var isTutorState = _tutorialJson != null && _tutorialJson.IsTutorialDone;
            return isTutorState;
        }

        public bool IsTutorialIIsland()
        {
            if (_tutorialJson.IsTutorialDone)
                return false;
            
            // A started quest of Island type counts only while the tutorial is not done.
            if (_questManager.Started.Any(q => q.Type == Quest.Type.Island))
                return true;

            return false;
        }
    }
}
