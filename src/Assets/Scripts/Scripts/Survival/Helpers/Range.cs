/*
 * Serializable whole-number range whose Random includes both ends. Unity's int Random.Range
 * excludes its upper bound, hence Max + 1: Range(2, 4) gives 2, 3 or 4.
 */
using System;
using UnityEngine;

namespace Survival.Helpers
{
	[Serializable]
	public struct Range
	{
		public int Min;
		public int Max;

		public Range(int min, int max)
		{
			Min = min;
			Max = max;
		}

		public int Random()
		{
			return UnityEngine.Random.Range(Min, Max + 1);
		}
	}
}
