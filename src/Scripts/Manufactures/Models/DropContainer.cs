/*
 * Implements IManufacture as a data holder only. Recipe, Input, Output and Progress can be
 * assigned, and Estimaged, Percentage and Duration keep their defaults. Execute, Reset,
 * RecipeIsActual and CalculateSteps each throw NotSupportedException when called.
 */
using System;
using Containers.Models;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Manufactures
{
	public class DropContainer : IManufacture
	{
		public StationRecipe Recipe { get; set; }

		public Cell[] Input { get; set; }

		public Cell[] Output { get; set; }

		public LongEntry Progress { get; set; }


		public long Estimaged { get; private set; }

		public float Percentage { get; private set; }

		public int Duration { get; private set; }

		public int Execute(int delta)
		{
			throw new NotSupportedException();
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}

		public bool RecipeIsActual()
		{
			throw new NotSupportedException();
		}

		public int CalculateSteps()
		{
			throw new NotSupportedException();
		}
	}
}
