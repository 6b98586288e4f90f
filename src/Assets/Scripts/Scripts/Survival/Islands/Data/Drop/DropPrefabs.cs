/*
 * Asset holding prefab lists for resources and for the different chest kinds used when dropping
 * loot on islands.
 */
using System;
using Survival.Components;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.Data.Drop
{
	[CreateAssetMenu(menuName = "Islands/DropPrefabs", fileName = "DropPrefabs")]
	public class DropPrefabs : ScriptableObject
	{
		[SerializeField]
		private GameObject[] _resources;
		[SerializeField]
		private GameObject[] _openChests;
		[SerializeField]
		private GameObject[] _closedChests;
		[SerializeField]
		private GameObject[] _closed2Chests;
		[SerializeField]
		private GameObject[] _mainChests;

		/// <summary>
		/// The getters return the serialized arrays themselves, so changing an element changes the
		/// asset's data.
		/// </summary>
		public GameObject[] GetOpenChests()
		{
			return _openChests;
		}

		public GameObject[] GetClosedChests()
		{
			return _closedChests;
		}

		public GameObject[] GetClosed2Chests()
		{
			return _closed2Chests;
		}

		public GameObject[] GetMainChests()
		{
			return _mainChests;
		}

		/// <summary>
		/// Keeps only prefabs that have a PickableComponent, logging each one that does not, and
		/// keeps their order.
		/// </summary>
		public PickableComponent[] GetResources()
		{
			int maxResources = _resources.Length;
			PickableComponent[] picks = new PickableComponent[maxResources];
			int current = 0;
			foreach (GameObject resource in _resources)
			{
				PickableComponent pick = resource.GetComponent<PickableComponent>();
				if (pick == null)
				{
					Debug.LogError("[DropPrefabs] can't get PickableComponent in resource " + resource.name);
					continue;	
				}

				picks[current] = pick;
				current++;
			}

			// Trims the unused tail: 5 prefabs with one missing the component give an array of 4.
			if (current < maxResources)
			{
				Array.Resize(ref picks, current);
			}
			return picks;
		}
	}
}
