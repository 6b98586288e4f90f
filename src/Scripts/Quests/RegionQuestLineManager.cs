/*
 * Runs a fixed chain of swim quests, awakening each one after a delay. Finishing a quest in the
 * list advances _currentQuest and starts the next, and finishing Tutorial45_Swim starts the
 * current index again. The index waiting for its delayed awake is saved under AWAIT_INDEX through
 * the data service. It becomes -1 once that quest is awakened and -2 once the chain is finished,
 * and Load reads it to resume. A pending tween is killed on level unload.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;

using DG.Tweening;

using InteractableInterface.Signals;

using LoadLevelManager.Signals;

using Quests.Signals;

namespace Quests
{
	public class RegionQuestLineManager
	{
		private readonly string AWAIT_INDEX;
		private readonly QuestManager _questManager;
		private readonly TutorialManager _tutorial;
		private readonly QuestSignals _questSignals;
		private readonly IDataService _service;
		private readonly UnloadLevel _unLoadLevel;
		private readonly UpdateInterfaceTree _updateInterfaceTree;

		private Tween _delayCall;

		private List<string> _quests = new List<string>
		{
			"Quest_Swim_3",
			"Quest_Swim_4",
			"Quest_Swim_5",
			"Quest_Swim_6",
			"Quest_Swim_7"
		};


		private int _currentQuest;

		public RegionQuestLineManager(QuestManager questManager, TutorialManager tutorial, QuestSignals questSignals,
			IDataService service, UnloadLevel unLoadLevel, UpdateInterfaceTree updateInterfaceTree)
		{
			AWAIT_INDEX = "RegionQuest.Await.Index";
			_questManager = questManager;
			_questSignals = questSignals;
			_service = service;
			_unLoadLevel = unLoadLevel;
			_updateInterfaceTree = updateInterfaceTree;
			_tutorial = tutorial;
			_questSignals.Done.Listen(OnDone);
			_unLoadLevel.Listen(Dispose);
		}

		private void Start(int index)
		{
			// Out-of-range indices do nothing. This is how Load's past-the-end value ends the
			// chain without awakening anything.
			if (index < 0 || index >= _quests.Count)
				return;
			
			UnityEngine.Debug.Log(string.Format("*** [RegionQuestLineManager] Start, quest - {0} ***", _quests[index]));

			_updateInterfaceTree.Fire();
			_service.SetInt(AWAIT_INDEX, index);

			// The delay is 2 seconds when index equals the position of "Tutorial41" in _quests,
			// otherwise 4 seconds.
			var delay = index == GetTutorialNumber("Tutorial41") ? 2f : 4f;

			_delayCall = DOVirtual.DelayedCall(delay, () =>
			{
				// If _currentQuest has moved past this index, the callback is dropped and
				// AWAIT_INDEX is left unchanged.
				if (index < _currentQuest)
					return;
				_questSignals.Awake.Fire(_quests[index]);
				_service.SetInt(AWAIT_INDEX, -1);
				_delayCall = null;
			});
		}

		private void OnDone(string quest)
		{
			UnityEngine.Debug.Log(string.Format("*** [RegionQuestLineManager] OnDone, quest - {0} ***", quest));
			
			if (quest == "Tutorial45_Swim")
			{
				Start(_currentQuest);
				return;
			}
			if (_quests.Contains(quest))
			{
				_currentQuest++;
				if (_currentQuest < _quests.Count)
				{
					Start(_currentQuest);
				}
				else
				{
					// -2 marks the chain as complete for the next Load.
					_service.SetInt(AWAIT_INDEX, -2);
				}
			}
		}

		/// <summary>
		/// Before tutorial 14 nothing is resumed. After that, a saved index other than -1 and -2
		/// restarts its delayed awake directly.
		/// </summary>
		public void Load()
		{
			var currentTutorial = _tutorial.CurrentTutorial();

			if (currentTutorial < 14)
			{
				return;
			}

			var startedQuests = _questManager.Started;
			var awaitIndex = _service.GetInt(AWAIT_INDEX);
			if (awaitIndex != -1 && awaitIndex != -2)
			{
				_currentQuest = awaitIndex;
				Start(_currentQuest);
				return;
			}

			// The first started swim quest found in _quests becomes current. Started swim quests
			// not in the list are force-completed along the way.
			foreach (var entry in startedQuests.Where(x => x.Uid.Contains("Quest_Swim")))
			{
				var index = _quests.FindIndex(f=> f == entry.Uid);
				if (index != -1)
				{
					_currentQuest = index;
					Start(_currentQuest);
					return;
				}
				else
				{
					_questManager.ForceDone(entry.Uid);
				}
			}

			// After the loop awaitIndex can only be -1 or -2, and both lead to Count + 1. With
			// five quests that is 6, so Start returns at once.
			if (awaitIndex == -2)
			{
				_currentQuest = _quests.Count + 1;
				Start(_currentQuest);
				return;
			}
			else if (awaitIndex == -1)
			{
				awaitIndex = _quests.Count + 1;
			}
			_currentQuest = awaitIndex;
			Start(_currentQuest);
		}

		private int GetTutorialNumber(string uid)
		{
			return _quests.FindIndex(u => u.Equals(uid));
		}

		/// <summary>
		/// Killing the tween cancels a delayed awake that has not yet fired.
		/// </summary>
		private void Dispose()
		{
			if(_delayCall != null)
				_delayCall.Kill();
			_unLoadLevel.Unlisten(Dispose);
		}
	}
}
