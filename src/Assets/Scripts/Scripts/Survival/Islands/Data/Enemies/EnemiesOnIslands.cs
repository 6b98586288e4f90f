/*
 * Downloadable asset listing, per island index, which enemies can appear, with weights and count
 * ranges. GetEnemies rolls how many distinct enemy kinds to place, picks each kind by weighted
 * chance without picking it twice, and adds that kind's index once per rolled copy.
 */
using System;
using System.Collections.Generic;
using Survival.Ai.Enemy.Models;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Survival.Islands.Data.Enemies
{
	[CreateAssetMenu(menuName = "Enemy/EnemiesOnIslands", fileName = "EnemiesOnIslands")]
	public class EnemiesOnIslands : DownloadableScriptableObject
	{
		[FormerlySerializedAs("_eoi")]
		[SerializeField]
		private List<EnemiesOnIsland> _eoi;

		public EnemiesOnIsland Get(Index index)
		{
			EnemiesOnIsland islandEnemies = _eoi.Find(e => e.Index == index);
			// A missing island is logged as plain info and gives null; GetEnemies turns that into
			// an empty list.
			if (islandEnemies == null)
			{
				Debug.Log("[EnemiesOnIslands] can't find island with index = " + index.GetUid());
				return null;
			}

			return islandEnemies;
		}

		public List<EnemyIndex> GetEnemies(Index islandIndex)
		{
			List<EnemyIndex> enemies = new List<EnemyIndex>();
			
			EnemiesOnIsland islandEnemies = Get(islandIndex);
			if (islandEnemies == null)
			{
				return enemies;
			}

			int enemiesCount = islandEnemies.Enemies.Count;
			if (enemiesCount <= 0)
			{
				Debug.LogError("[EnemiesOnIslandManager] islandEnemies.Enemies.Count <= 0. Return empty enemies list.");
				return enemies;
			}

			// The total weight is summed once from all entries. Clones are taken so the working
			// list can be shrunk without touching the asset's data.
			int chanceWeight = 0;
			List<EnemyOnIsland> cloneList = new List<EnemyOnIsland>();
			foreach (EnemyOnIsland enemy in islandEnemies.Enemies)
			{
				chanceWeight += enemy.Chance;
				cloneList.Add(enemy.Clone());
			}

			// Rolls the number of kinds between Min and Max inclusive, capped at the number of
			// entries because each kind can be picked only once.
			int max = Random.Range(islandEnemies.Min, islandEnemies.Max + 1);
			if (max > enemiesCount)
			{
				max = enemiesCount;
			}
			while (max > 0)
			{
				int random = Random.Range(0, chanceWeight);
				float current = 0;
				for (int i = 0, imax = cloneList.Count; i < imax; i++)
				{
					EnemyOnIsland enem = cloneList[i];
					// Each entry covers a slice of the weight line. With chances 30 and 70, a roll
					// of 45 misses [0, 30), moves current to 30 and lands in [30, 100), picking
					// the second entry.
					if (random >= current && random < current + enem.Chance)
					{
						for (int j = 0, jmax = enem.GetCount(); j < jmax; j++)
						{
							enemies.Add(enem.Index);
						}

						// Removing the picked entry is what stops it from being chosen again in
						// later rounds.
						cloneList.RemoveAt(i);
						max--;
						break;
					}

					current += cloneList[i].Chance;
				}
			}

			return enemies;
		}

		public override void Clear()
		{
			_eoi.Clear();
		}
	}
	

	[Serializable]
	public class EnemiesOnIsland
	{
		[HideInInspector]
		public string Header;
		[HideInInspector]
		public Index Index;
		public int Min;
		public int Max;
		public List<EnemyOnIsland> Enemies;

		public void Initialize()
		{
			Header = Index.GetUid();
		}
	}

	[Serializable]
	public class EnemyOnIsland
	{
		[HideInInspector]
		public string Header;
		[HideInInspector]
		public EnemyIndex Index;
		public int Min;
		public int Max;
		public int Chance;

		public string Uid => Index.ToString();

		public int GetCount()
		{
			return Random.Range(Min, Max + 1);
		}

		public EnemyOnIsland Clone()
		{
			EnemyOnIsland eoi = new EnemyOnIsland
			{
				Header = Header,
				Index = Index,
				Min = Min,
				Max = Max,
				Chance = Chance
			};
			
			return eoi;

		}
	}
}
