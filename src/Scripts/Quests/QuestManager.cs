/*
 * Tracks the quests the player has started and moves each one through its states (started,
 * finished, done), persisting them through the data service. Signals from QuestSignals drive the
 * flow: Awake registers a quest and records per-condition statistic baselines, Start marks it
 * started, periodic progress checks call Finish when conditions are met, and Done grants rewards
 * and drops the quest. Progress is measured either as a statistic's growth past its baseline or as
 * a current inventory or open-region count. Every state change fires the Change signal and most
 * also save, while Awake and Done send tutorial-step analytics events.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;

using JetBrains.Annotations;

using LoadLevelManager.Signals;

using Quests.Enums;

using Spreadsheets;

using Survival.GlobalMap;
using Survival.Signals;

using Things.Models;

namespace Quests
{
	using System;
	using UnityEngine;

	using Zenject;

	using Acme.AbTest;
	using Acme.Localization.Controllers;
	using Acme.Localization.Signals;
	using InteractableInterface;

	using Observer;

	using Survival.Views.PrimitiveView.Models;

	using Assets.Scripts.Quests;

	using Containers.Controllers;
	using Statistics.Models;
	using Observer.Models;

	using InteractableTutorial.Signals;

	using Statistics.Signals;

	public class QuestManager
	{
		/// <summary>
		/// Data-service key under which the whole started-quest list is stored as one object.
		/// </summary>
		private const string QuestProgressEntry = "Quests.Progress";
		private readonly List<QuestEntry> _quests = new List<QuestEntry>();
		/// <summary>
		/// Localized title for the quest-done splash, refreshed whenever the language changes.
		/// </summary>
		private string _questDoneTxt;

		private readonly QuestsDatabase _db;
		private readonly Statistics.StatisticsManager _statistic;
		private readonly Quests.Signals.QuestSignals _signals;
		private readonly AddItem _addItem;
		private readonly IDataService _service;
		private readonly AnalyticsManager _analitics;
		private readonly AddExpirience _addExpirience;
		private readonly ScreenMessage _screenMessage;
		private readonly LocalizationManager _localization;
		private readonly LocalizationSignal.OnLanguageChanged _onLanguageChanged;
		private readonly RegisterTutorialStep _registerInteractable;
		private readonly UnregisterTutorialStep _unregisterInteractable;
		private readonly Things.Models.Items _itemsDb;
		private readonly StackContainer _stackContainer;
		private readonly UnloadLevel _unLoadLevel;
		private readonly AbTestManager _abTest;
		private readonly AvailablePlacesManager _mapManager;
		/// <summary>
		/// This instance is replaced in the constructor by the observer manager's shared
		/// "QuestStartUid" observable, so Awake writes to that shared one.
		/// </summary>
		private Observable<string> _observableQuestStartUid = new Observable<string>("QuestStartUid", true);

		public QuestManager(
			QuestsDatabase db,
			Statistics.StatisticsManager statistic,
			StatisticEvent onProgress,
			Quests.Signals.QuestSignals signals,
			AddItem addItem,
			IDataService service,
			AnalyticsManager analitics,
			AddExpirience addExpirience,
			ScreenMessage screenMessage,
			LocalizationManager localization,
			LocalizationSignal.OnLanguageChanged onLanguageChanged,
			ObserverManager observerManager,
			RegisterTutorialStep registerInteractable,
			UnregisterTutorialStep unregisterInteractable,
			Things.Models.Items itemsDB,
			StackContainer stackContainer,
			UnloadLevel unLoadLevel,
			AvailablePlacesManager mapManager,
			AbTestManager abTest
		)
		{
			_db = db;
			_signals = signals;
			_addItem = addItem;
			_service = service;
			_analitics = analitics;
			_addExpirience = addExpirience;
			_screenMessage = screenMessage;
			_localization = localization;
			_onLanguageChanged = onLanguageChanged;
			_registerInteractable = registerInteractable;
			_unregisterInteractable = unregisterInteractable;
			_itemsDb = itemsDB;
			_stackContainer = stackContainer;
			_unLoadLevel = unLoadLevel;
			_abTest = abTest;
			_mapManager = mapManager;

			_statistic = statistic;

			// Inventory changes rerun the completion check, so inventory-based conditions are
			// re-evaluated without a statistic event.
			_stackContainer.Listen(Refresh);
			onProgress.Listen(OnProgress);
			_signals.Awake.Listen(Awake);
			_signals.Start.Listen(Start);
			_signals.Finish.Listen(Finish);
			_signals.Done.Listen(Done);
			_observableQuestStartUid = (Observable<string>)observerManager.GetObserver<string>("QuestStartUid");

			_onLanguageChanged.Listen(SetQuestTxt);
			_unLoadLevel.Listen(Dispose);

			SetQuestTxt();
		}

		public List<QuestEntry> Started
		{
			get { return _quests; }
		}

		private void Refresh()
		{
			// OnProgress ignores its arguments, so an empty key and null entry are enough here.
			OnProgress(string.Empty, null);
		}

		private void SetQuestTxt()
		{
			_questDoneTxt = _localization.Get("QuestDone", "Name");
		}

		/// <summary>
		/// Collects the uids of complete quests and stops listening to their condition statistics,
		/// then finishes them after the loop, so _quests is not touched while it is being
		/// enumerated.
		/// </summary>
		private void OnProgress(string key, StatisticEntry entry)
		{
			var forRemove = new List<string>();
			foreach (var item in _quests)
			{
				if (IsComplete(item))
				{
					foreach (var condition in item.Conditions)
					{
						_statistic.Unlisten(condition.Key);
					}

					forRemove.Add(item.Uid);
				}
			}

			foreach (var item in forRemove)
			{
				Finish(item);
			}
		}

		/// <summary>
		/// A quest missing from the database counts as complete. Conditions with no matching entry
		/// are skipped. Otherwise the result is true when every checked condition is met, or when
		/// any met condition is a base step, even if others are not.
		/// </summary>
		private bool IsComplete([NotNull] QuestEntry instance)
		{
			var quest = _db.Get(instance.Uid);
			if (quest == null)
				return true;

			var isComplete = true;
			var isBaseStep = false;
			foreach (var condition in quest.Conditions)
			{
				var isFounded = false;
				var conditionEntry = instance.Conditions.SingleOrDefault(f => f.Key == condition.Key);
				if (conditionEntry == null)
				{
					continue;
				}
				
				if (!condition.InInventory)
				{
					var statisticEntry = _statistic.GetLocalEntry(condition.Key);
					// Progress is measured from the baseline stored in Awake or Load; e.g.
					// statistic 15, baseline 10, required 5 gives 5 >= 5, so the condition is met.
					var abs = statisticEntry[condition.ValueKey] - conditionEntry.Value;
					if (abs >= condition.Value)
					{
						isFounded = true;
						if (condition.IsBaseStep)
							isBaseStep = true;
					}
					else
						isComplete = false;
				}
				else
				{
					var count = 0;
					if (condition.Key.Contains("Radar.Take"))
					{
						// For Radar.Take keys the last dot-separated segment must parse as an int
						// region, and the count is how many open regions equal it; a non-numeric
						// segment makes int.Parse throw.
						int region = int.Parse(condition.Key.Split('.').Last());
						count = _mapManager.Places.GetOpenRegions().Count(x => x == region);
					}
					else
						count = _stackContainer.Count(new ThingType(condition.Key));

					if (count >= condition.Value)
					{
						isFounded = true;
						if (condition.IsBaseStep)
							isBaseStep = true;
					}
					else
						isComplete = false;
				}

				if (!isFounded)
					continue;

				if (conditionEntry.IsAnalized)
					continue;
			}

			return isComplete || isBaseStep;

		}

		/// <summary>
		/// Ignores a uid that is already tracked. It builds an entry from the database quest, whose
		/// uid must exist there.
		/// </summary>
		private void Awake(string uid)
		{
			if (Has(uid))
				return;

			var quest = _db.Get(uid);
			var entry = new QuestEntry(quest);
			for (var i = 0; i < quest.Conditions.Count; i++)
			{
				var condition = quest.Conditions[i];
				if (condition.InInventory)
					continue;

				var statisticEntry = _statistic.GetLocalEntry(condition.Key);
				// For ValueKeyEnum.Last no baseline is recorded, so the entry keeps its initial
				// value. For other keys the current statistic becomes the baseline, or 0 if there
				// is no entry yet. entry.Conditions is indexed by the same position as
				// quest.Conditions.
				if (condition.ValueKey != ValueKeyEnum.Last)
				{
					entry.Conditions[i].Value = statisticEntry == null
						? 0
						: statisticEntry[condition.ValueKey];
				}
				_statistic.Listen(condition.Key);
			}

			_registerInteractable.Fire(quest.Uid, quest.InteractableSelect);
			_quests.Add(entry);

			_observableQuestStartUid.SetValue(uid);
			_signals.Change.Fire(uid);
			// A quest with no conditions is finished right away.
			if (quest.Conditions.Count == 0)
				_signals.Finish.Fire(uid);

			Save();


			// Takes the first two characters after removing "Tutorial", so the uid must have at
			// least two left; e.g. "TutorialX1Y" gives "X1", reported as step "X1.01".
			string name = uid.Replace("Tutorial", string.Empty).Substring(0,2);
			var analitics = new Dictionary<string, object>
			{
				{ "tutorial", name },
				{ "step", "01" },
				{ "tutorial.step", name + ".01" }
			};
			_analitics.Event("quest.tutorial.step", analitics);

			// When an events-type A/B test is active, the same step is also sent nested under the
			// test name and the player's group name.
			if (_abTest.IsActive && _abTest.TestType == TestType.Events)
			{
				_analitics.Event(
					"ie.quest.tutorial.step",
					new Dictionary<string, object>
					{
						{
							_abTest.TestName, 
							new Dictionary<string, object> { { _abTest.GetGroupName(), name + ".01" } } 
						}
					});
			}
		}

		private void Start(string quest)
		{
			Debug.LogError(string.Format("*** [QuestManager] Start, quest - {0} ***", quest));

			var entry = Get(quest);
			if (entry == null)
				return;
			entry.State = QuestState.Start;
			_signals.Change.Fire(quest);
		}

		/// <summary>
		/// Marks the quest finished and unregisters the tutorial interactable. The quest stays in
		/// _quests until Done or ForceDone removes it.
		/// </summary>
		private void Finish(string quest)
		{
			var entry = Get(quest);
			if (entry == null)
				return;
			entry.State = QuestState.Finished;
			
			Debug.Log("[QuestManager] Finish");

			_unregisterInteractable.Fire();

			_signals.Change.Fire(quest);
			
		}

		/// <summary>
		/// Removes the quest, grants each reward item and the quest's experience, shows a splash
		/// listing the rewards, saves, and reports the quest's last step number as analytics.
		/// </summary>
		private void Done(string uid)
		{
			Debug.Log("quest done");
			var entry = Get(uid);
			if (entry == null)
				return;

			entry.State = QuestState.Done;
			_quests.Remove(entry);

			var quest = _db.Get(uid);
			foreach (var item in quest.Rewards)
			{
				_addItem.Fire(item.Thing.Uid, item.Amount);
			}

			_signals.Change.Fire(uid);
			_addExpirience.Fire(quest.Exp);

			var subs = new List<SplashSub>();
			foreach (var item in quest.Rewards)
			{
				var itemTemplate = _itemsDb.Get(item.Thing);
				subs.Add(new SplashSub(itemTemplate.Icon, string.Format("+{0} {1}", item.Amount,
					_localization.Get(item.Thing.Uid, "Name")), itemTemplate.BackgroundIcon));
			}

			_screenMessage.Fire(new ItemAdd(quest.Icon, _questDoneTxt, subs.ToArray()));

			Save();

			string name = uid.Replace("Tutorial", string.Empty);
			int questNumber = quest.LastStepNumber();
			// Pads to two digits: 7 becomes "07", while 12 stays "12".
			string number = questNumber < 10 ? "0" + questNumber : questNumber.ToString();
			var analitics = new Dictionary<string, object>
			{
				{ "tutorial", name},
				{ "step", number},
				{ "tutorial.step", name + "." + number}
			};
			_analitics.Event("quest.tutorial.step", analitics);

			if (_abTest.IsActive && _abTest.TestType == TestType.Events)
			{
				_analitics.Event("ie.quest.tutorial.step", new Dictionary<string, object>
				{
					{ _abTest.TestName, new Dictionary<string, object> { { _abTest.GetGroupName(), name + "." + number }} }
				});
			}
		}

		/// <summary>
		/// Removes the quest and saves like Done, but grants no rewards and sends no splash or
		/// analytics.
		/// </summary>
		public void ForceDone(string uid)
		{
			var entry = Get(uid);
			if (entry == null)
				return;

			entry.State = QuestState.Done;
			_quests.Remove(entry);

			_signals.Change.Fire(uid);
			Save();
		}

		private bool Has(string uid)
		{
			return _quests.Any(f => f.Uid == uid);
		}

		/// <summary>
		/// Restores started quests from the data service and resumes listening to every condition
		/// key. A quest no longer in the database is kept with an empty condition list, so
		/// IsComplete treats it as complete.
		/// </summary>
		public void Load()
		{
			if (_service.Has(QuestProgressEntry))
			{
				var entry = _service.GetObject<QuestsJson>(QuestProgressEntry);
				foreach (var progress in entry.Quests)
				{
					var quest = _db.Get(progress.U);
					QuestEntry item = null;
					if (quest != null)
					{
						var actualCondition = GetActualCondition(quest, progress);

						item = new QuestEntry(progress.U, progress.T, progress.S, actualCondition, progress.Type);
					}
					else
						item = new QuestEntry(progress.U, progress.T, progress.S, new List<ConditionEntry>(), progress.Type);
					
					_quests.Add(item);
					foreach (var conditionEntry in item.Conditions)
					{
						_statistic.Listen(conditionEntry.Key);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the condition list from the current database definition. Saved baselines and
		/// analyzed flags are matched by key, so conditions removed from the quest are dropped.
		/// Conditions added since the save get a fresh baseline, the same way Awake sets one.
		/// </summary>
		private List<ConditionEntry> GetActualCondition(Quest questDB, JsonQuestEntry questLoaded)
		{
			List<ConditionEntry> actualConditionEntries = new List<ConditionEntry>();
			foreach (var condition in questDB.Conditions)
			{
				actualConditionEntries.Add(new ConditionEntry(condition.Key));
			}

			List<ItemEntry> loadedItems = questLoaded.I.ToList();

			int index = 0;
			foreach (var entry in actualConditionEntries)
			{
				QuestConditionEntry condition = questDB.Conditions[index];
				var item = loadedItems.FindIndex(f => f.K == entry.Key);
				if (item != -1)
				{
					entry.Value = loadedItems[item].V;
					entry.IsAnalized = loadedItems[item].A;
				}
				else
				{
					StatisticEntry statisticEntry = _statistic.GetLocalEntry(entry.Key);
					
					if (condition.ValueKey != ValueKeyEnum.Last)
					{
						entry.Value = statisticEntry == null
						? 0 :
						statisticEntry[condition.ValueKey];
					}
				}

				index++;
			}

			return actualConditionEntries;
		}

		/// <summary>
		/// SingleOrDefault throws when a uid appears more than once. The catch keeps the first
		/// match and removes the other duplicates from _quests. An unknown uid yields an empty
		/// QuestProgress.
		/// </summary>
		public QuestProgress GetQuestProgress(string uid)
		{
			QuestEntry quest = null;

			try
			{
				quest = _quests.SingleOrDefault(f => f.Uid == uid);
			}
			catch (InvalidOperationException e)
			{
				Debug.LogError(e.Message);

				quest = _quests.Find(f => f.Uid == uid);
				_quests.RemoveAll(f => f.Uid == uid && f != quest);
			}
			

			return quest == null ? new QuestProgress() : GetProgress(quest);
		}

		private QuestProgress GetProgress(QuestEntry entry)
		{
			var quest = _db.Get(entry.Uid);

			if (quest == null)
				return new QuestProgress();


			// Only visible conditions become steps, so the step count can be smaller than the
			// quest's condition count.
			var conditions = quest.Conditions.Where(q => q.Visible);
			var steps = new StepProgress[conditions.Count()];
			var i = 0;
			foreach (var condition in conditions)
			{
				var conditionEntry = entry.Conditions.SingleOrDefault(f => f.Key == condition.Key);

				// A statistic condition with no stored entry is shown as 0 progress toward its
				// required value and not done.
				if (conditionEntry == null && !condition.InInventory)
				{
					steps[i] = new StepProgress(condition.Key, 0, (int)condition.Value, false);
					i++;
					continue;
				}

				if (!condition.InInventory)
				{
					var statisticEntry = _statistic.GetLocalEntry(condition.Key);
					var value = statisticEntry[condition.ValueKey] - conditionEntry.Value;
					// Done when progress reaches the required value, the same test IsComplete
					// uses.
					steps[i] = new StepProgress(condition.Key, (int)value, (int)condition.Value, !(value < condition.Value));
				}
				else
				{
					var value = 0;
					if (condition.Key.Contains("Radar.Take"))
					{
						int region = int.Parse(condition.Key.Split('.').Last());
						value = _mapManager.Places.GetOpenRegions().Count(x => x == region);
					}
					else
						value = _stackContainer.Count(new ThingType(condition.Key));

					steps[i] = new StepProgress(condition.Key, value, (int)condition.Value,
						!(value < condition.Value));
				}

				i++;
			}

			return new QuestProgress(entry.Uid, steps);
		}

		private void Save()
		{
			Debug.Log("Save quests");
			// An empty list deletes the stored key, so Load later finds nothing to restore.
			if (_quests.Count > 0)
				_service.SetObject(QuestProgressEntry, new QuestsJson(_quests));
			else
				_service.Delete(QuestProgressEntry);
		}

		public void Clear()
		{
			_service.Delete(QuestProgressEntry);
		}

		private QuestEntry Get(string uid)
		{
			return _quests.Find(x => x.Uid == uid);
		}

		/// <summary>
		/// Runs on level unload: saves progress, then unsubscribes from language changes and from
		/// the unload signal.
		/// </summary>
		private void Dispose()
		{
			Save();
			_onLanguageChanged.Unlisten(SetQuestTxt);
			_unLoadLevel.Unlisten(Dispose);
		}
	}
}
