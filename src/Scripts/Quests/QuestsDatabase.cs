/*
 * A Unity asset that holds the list of quest definitions and looks them up by uid.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Serialization;

namespace Quests
{
	using System.Linq;
	using Survival.Models;


	[CreateAssetMenu(menuName = "Quests/QuestsDatabase", fileName = "QuestsDatabase")]
	public class QuestsDatabase : DownloadableScriptableObject
	{
		[FormerlySerializedAs("_quests")]
		[SerializeField]
		private List<Quest> _quests;

		public Quest[] GetAll()
		{
			// ToArray returns a new array, so callers cannot add or remove quests through it.
			return _quests.ToArray();
		}

		public override void Clear()
		{
			_quests.Clear();
		}

		public Quest Get(string uid)
		{
			// SingleOrDefault returns null when no quest has the uid and throws if more than one
			// does.
			return _quests.SingleOrDefault(f => f.Uid == uid);
		}
	}
}
