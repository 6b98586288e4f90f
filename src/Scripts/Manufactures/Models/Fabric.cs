/*
 * Converts elapsed time into finished cycles of a station recipe, and each cycle adds every result
 * ingredient to the Output cells. Execute asks CalculateSteps how many whole batches all outputs
 * can still hold, produces up to that many at once through SetOutput, and keeps the leftover time
 * in Progress. Recipe, Output and Progress are assigned from outside and must be set before
 * Execute runs, because Recipe is read without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using LoadLevelManager.Signals;
using Survival.Models;
using Things.Models;
using UnityEngine;
using Zenject;
using Acme.Analytics;

namespace Manufactures
{
	public class Fabric : IManufacture
	{
		readonly string _name;

		readonly AnalyticsManager _analitics;

		int _oldAmount = 0;

		public Fabric(string name, AnalyticsManager analitics)
		{
			_name = name;
			_analitics = analitics;
		}

		public StationRecipe Recipe { get; set; }

		public Cell[] Input { get; set; }

		public Cell[] Output { get; set; }

		public LongEntry Progress { get; set; }

		public long Estimaged => Duration - Progress.Value;

		public float Percentage => Progress.Value / (float)Duration;

		public int Duration => Recipe == null ? 0 : Recipe.Duration;

		/// <summary>
		/// Returns steps * Duration when output room caps the run. After a partial run it returns
		/// stepsCount * Duration minus the carried remainder. It returns delta when no cycle
		/// finished or the outputs cannot take another batch.
		/// </summary>
		public int Execute(int delta)
		{
			int steps = CalculateSteps();
			if (steps > -1)
			{
				int stepsCount = (int)(delta + Progress.Value) / Recipe.Duration;

				if (stepsCount >= steps)
				{
					Produce(steps);
					Progress.Value = 0;
					return (steps * Recipe.Duration) - (int)Progress.Value;
				}

				if (stepsCount > 0)
				{
					Produce(stepsCount);
					Progress.Value = (delta + Progress.Value) % (stepsCount * Recipe.Duration);
					return (stepsCount * Recipe.Duration) - (int)Progress.Value;
				}

				Progress.Value += delta;
				return delta;
			}
			
			return delta;
		}

		void Produce(int count)
		{
			// produce items
			SetOutput(count);
		}

		/// <summary>
		/// The minimum bounds the batch, because SetOutput adds count * Amount of every result at
		/// once; capacities of 2 and 5 yield 2. Returns -1 when any result lacks a cell or cannot
		/// fit one more Amount.
		/// </summary>
		public int CalculateSteps()
		{
			int[] arr = new int[Recipe.Result.Length];
			for (int i = 0; i < Recipe.Result.Length; i++)
			{
				Ingredient o = Recipe.Result[i];
				Cell outputCell = GetOutputOrEmpty(o.Thing.Uid);

				if (outputCell == null)
				{
					return -1;
				}

				int result = outputCell.Quantity + o.Amount;
				if (result > o.Item.StackSize)
				{
					return -1;
				}

				int delta = o.Item.StackSize - outputCell.Quantity;
				int step = delta / o.Amount;

				arr[i] = step;
			}

			return arr.Min();
		}

		public void Reset()
		{
			Progress.Value = 0;
		}

		public bool RecipeIsActual()
		{
			return Recipe != null;
		}

		void SetOutput(int count)
		{
			if (count < 1)
			{
				return;
			}

			var dictionary = new Dictionary<string, object>
			{
				{"name", _name}
			};

			int index = 1;
			foreach (Ingredient ingredient in Recipe.Result)
			{
				Cell outputCell = GetOutputOrEmpty(ingredient.Thing.Uid);

				// All count cycles land in one call, so count 3 with Amount 2 stores 6.
				int quantity = count * ingredient.Amount;
				if (outputCell.IsEmpty())
				{
					outputCell.Set(ingredient.Item, quantity, 0);
				}
				else
				{
					outputCell.Add(quantity);
				}
				dictionary.Add("item" + index, ingredient.Item.Uid.Uid);
				dictionary.Add("quantity" + index++, quantity.ToString());
			}

			_analitics.Event("game.craft.item.station", dictionary);
		}

		Cell GetOutput(string uid)
		{
			var output = from f in Output
			             where !f.IsEmpty()
			             where f.Thing.Uid.Uid == uid
			             select f;
			return output.FirstOrDefault();
		}

		/// <summary>
		/// Prefers a non-empty cell already holding uid, then the first empty cell, and returns
		/// null when neither exists.
		/// </summary>
		Cell GetOutputOrEmpty(string uid)
		{
			var output = from f in Output
				where !f.IsEmpty()
				where f.Thing.Uid.Uid == uid
				select f;
			Cell cell = output.FirstOrDefault();
			if (cell == null)
			{
				var secondOutput = from f in Output
					where f.IsEmpty()
					select f;
				cell = secondOutput.FirstOrDefault();
			}

			return cell;
		}
	}
}
