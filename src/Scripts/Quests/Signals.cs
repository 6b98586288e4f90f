/*
 * Declares five Zenject signals, each with one string argument. QuestSignals groups them so a
 * consumer receives all five through one constructor parameter. In the listeners, Awake and Done
 * carry a quest uid.
 */
using Zenject;

namespace Quests.Signals
{
	public class QuestAwake : Signal<string, QuestAwake>
	{
	}

	public class QuestStart : Signal<string, QuestStart>
	{
	}

	public class QuestFinish : Signal<string, QuestFinish>
	{
	}

	public class QuestDone : Signal<string, QuestDone>
	{
	}

	public class QuestChange : Signal<string, QuestChange>
	{
	}

	public class QuestSignals
	{
		public readonly QuestAwake Awake;
		public readonly QuestStart Start;
		public readonly QuestFinish Finish;
		public readonly QuestDone Done;
		public readonly QuestChange Change;

		public QuestSignals(
			QuestAwake awake,
			QuestStart start,
			QuestFinish finish,
			QuestDone done,
			QuestChange change)
		{
			Awake = awake;
			Start = start;
			Finish = finish;
			Done = done;
			Change = change;
		}
	}
}
