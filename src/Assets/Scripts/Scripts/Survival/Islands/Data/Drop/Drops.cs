/*
 * Downloadable asset mapping each archipelago number to drop counts: ranges for loose drops and
 * for each chest kind, plus a fixed main-chest count.
 */
using System;
using Range = Survival.Helpers.Range;
using System.Collections.Generic;
using Survival.Helpers;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.Data.Drop
{
	[CreateAssetMenu(menuName = "Islands/Drops", fileName = "Drops")]
	public class Drops : DownloadableScriptableObject
	{
		[FormerlySerializedAs("_drops")]
		[SerializeField]
		private List<DropsModel> _drops;

		public DropsModel Get(int archipelago)
		{
			// Returns the first model for the archipelago. An unknown number logs an error and
			// falls back to the first entry, so the list is expected to have at least one model.
			DropsModel drops = _drops.Find(a => a.Archipelago == archipelago);
			if (drops == null)
			{
				Debug.LogError("[Drops] Get model is null");
				return _drops[0];
			}

			return drops;
		}

		public override void Clear()
		{
			_drops.Clear();
		}
	}

	[Serializable]
	public class DropsModel
	{
		public int Archipelago;
		public Range Drop;
		public Range Chest;
		public Range ClosedChest;
		public Range Closed2Chest;
		public int MainChest;
	}
}
