/*
 * Shows a text message for quests whose definition has the Message flag, and hides it when such a
 * quest is done. The awake handler only records the quest uid; the Show signal fires on the next
 * Step, so the message appears from the stepping loop rather than inside the signal callback.
 * Initialize subscribes to four signals, and all four are removed when the level unload signal
 * fires. The pause flag is only stored and reported through IsPaused.
 */
using Acme.Gui.Signals;

using LoadLevelManager.Signals;

using Quests.Signals;

using Spreadsheets.Stepables;

using Survival.Signals;

using UnityEngine;

using Zenject;

namespace Quests
{
	public class QuestTextMessage : IInitializable, IStepable
	{
		private readonly QuestSignals _questSignals;
		private readonly UnloadLevel _unloadLevel;
		private readonly TextMessageSignals _message;
		private readonly QuestsDatabase _db;
		private readonly Pause _pause;

		private bool _isMessage;
		private bool _isPause;

		private string _uid;
		public QuestTextMessage(QuestSignals questSignals,
			UnloadLevel unloadLevel,
			TextMessageSignals message,
			Pause pause,
			QuestsDatabase db
			)
		{
			_questSignals = questSignals;
			_unloadLevel = unloadLevel;
			_message = message;
			_db = db;
			_pause = pause;
		}
		
		public void Initialize()
		{
			_unloadLevel.Listen(Dispose);
			_pause.Listen(OnPause);
			_questSignals.Awake.Listen(OnQuestStart);
			_questSignals.Done.Listen(OnQuestDone);
		}

		private void Dispose()
		{
			_questSignals.Awake.Unlisten(OnQuestStart);
			_questSignals.Done.Unlisten(OnQuestDone);
			_unloadLevel.Unlisten(Dispose);
			_pause.Unlisten(OnPause);
		}

		private void OnPause(bool pause)
		{
			_isPause = pause;
		}

		/// <summary>
		/// Uids missing from the database and quests without Message are ignored. A second awake
		/// before the next Step overwrites _uid, so only the latest message is shown.
		/// </summary>
		private void OnQuestStart(string uid)
		{
			var quest = _db.Get(uid);
			if (quest == null)
				return;
			
			if (!quest.Message)
				return;
			
			_isMessage = true;
			_uid = uid;
		}

		private void OnQuestDone(string uid)
		{
			var quest = _db.Get(uid);
			if (!quest.Message)
				return;

			_message.Hide.Fire();
		}

		public bool IsPaused
		{
			get { return _isPause; }
		}

		public void Step()
		{
			// Clearing the flag after firing makes each recorded awake show at most once.
			if (_isMessage)
			{
				// The text key is built from the uid, so uid Q1 gives
				// "Quest.WindowInfo.Description.Q1".
				_message.Show.Fire("Quest.WindowInfo.Description." + _uid);
				_isMessage = false;
			}
		}
	}
}
