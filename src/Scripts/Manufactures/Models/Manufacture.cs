/*
 * Runs a station recipe over time. Execute adds elapsed time to Progress, and once enough has
 * built up for whole recipe runs, it consumes inputs and fills outputs in batches capped by
 * CalculateSteps. Input and Output are cell arrays searched by thing uid, and output goes to a
 * cell already holding that thing or else to the first empty one. Each produced batch reports
 * every result through the onCraft callback and sends one analytics event tagged with the station
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme;
using Containers.Models;
using LoadLevelManager.Signals;
using Survival.Models;
using Things.Models;
using UnityEngine;
using Zenject;
using Acme.Analytics;

namespace Manufactures
{
	public class Manufacture : IManufacture
	{
		readonly string _name;

		readonly AnalyticsManager _analitics;

		readonly Action<string, int> _onCraft;

		int _oldAmount = 0;

		public Manufacture(string name, AnalyticsManager analitics, Action<string, int> onCraft)
		{
			_name = name;
			_analitics = analitics;
			_onCraft = onCraft;
		}

		public long Estimaged => Duration - Progress.Value;

		public float Percentage => Progress.Value / (float)Duration;

		public int Duration => Recipe == null ? 0 : Recipe.Duration;

		public StationRecipe Recipe { get; set; }

		public Cell[] Input { get; set; }

		public Cell[] Output { get; set; }

		public LongEntry Progress { get; set; }

		bool IsInputActual
		{
			get
			{
				foreach (Ingredient o in Recipe.Consume)
				{
					Cell inputCell = GetInput(o.Thing.Uid);
					if (inputCell == null)
					{
						return false;
					}

					if (inputCell.Quantity < o.Amount)
					{
						return false;
					}
				}

				return true;
			}
		}

		bool IsOtputFit
		{
			get
			{
				foreach (Ingredient o in Recipe.Result)
				{
					Cell outputCell = GetOutput(o.Thing.Uid);
					if (outputCell != null)
					{
						var result = outputCell.Quantity + o.Amount;
						if (result > o.Item.StackSize)
						{
							return false;
						}
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Returns how much of delta was spent. Example with Duration 10, Progress 4, delta 25 and
		/// CalculateSteps giving 5: stepsCount is 29 / 10 = 2, so two runs are produced, Progress
		/// becomes 29 % 20 = 9 and 11 is returned. When no run is possible (-1), all of delta is
		/// returned and Progress does not move.
		/// </summary>
		public int Execute(int delta)
		{
			int steps = CalculateSteps();
			if (steps > -1)
			{
				int stepsCount = (int)(delta + Progress.Value) / Recipe.Duration;

				// When the time covers every possible run, only those runs are made and the
				// leftover time is dropped. The return reads Progress after it is zeroed, so it
				// equals steps times Duration.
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
			// remove items
			RemoveInput(count);

			// produce items
			SetOutput(count);
		}

		bool IsActual()
		{
			return IsInputActual && IsOtputFit;
		}

		/// <summary>
		/// Returns -1 if any consumed thing is missing or short, if no matching or empty output
		/// cell exists, or if one more batch would pass the stack size. Otherwise arr holds the
		/// runs each input allows, and samples holds, per result and input, the smaller of Amount
		/// times that count and the free stack room divided by Amount; the minimum of all of these
		/// wins. Example: 7 held with 2 needed gives 3, and a stack of 20 holding 5 with result
		/// Amount 4 gives 15 / 4 = 3, so the result is 3.
		/// </summary>
		public int CalculateSteps()
		{
			int[] arr = new int[Recipe.Consume.Length];
			var samples = new List<int>();
			for (int i = 0; i < Recipe.Consume.Length; i++)
			{
				Ingredient o = Recipe.Consume[i];
				Cell inputCell = GetInput(o.Thing.Uid);

				if (inputCell == null)
				{
					return -1;
				}

				if (inputCell.Quantity < o.Amount)
				{
					return -1;
				}

				arr[i] = inputCell.Quantity / o.Amount;
			}

			for (int i = 0; i < Recipe.Result.Length; i++)
			{
				Ingredient outgredient = Recipe.Result[i];
				Cell outputCell = GetOutputOrEmpty(outgredient.Thing.Uid);

				if (outputCell == null)
				{
					return -1;
				}

				int result = outputCell.Quantity + outgredient.Amount;
				if (result > outgredient.Item.StackSize)
				{
					return -1;
				}

				int delta = outgredient.Item.StackSize - outputCell.Quantity;
				foreach (int i1 in arr)
				{
					int settings = delta / outgredient.Amount;
					int step = Mathf.Min(outgredient.Amount * i1, settings);
					samples.Add(step);
				}
			}

			int result2 = arr.Min();

			int result3 = samples.Min();

			return Mathf.Min(result2, result3);
		}

		public void Reset()
		{
			Progress.Value = 0;
		}

		public bool RecipeIsActual()
		{
			return Recipe != null && IsInputActual;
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
				_onCraft(ingredient.Item.Uid.Uid, quantity);
			}

			_analitics.Event("game.craft.item.station", dictionary);
		}

		void RemoveInput(int count)
		{
			foreach (Ingredient ingredient in Recipe.Consume)
			{
				Cell inputCell = GetInput(ingredient.Thing.Uid);
				if (inputCell == null)
				{
					continue;
				}

				inputCell.Remove(count * ingredient.Amount);
			}
		}

		Cell GetInput(string uid)
		{
			var output = from f in Input
				where !f.IsEmpty()
				where f.Thing.Uid.Uid == uid
				select f;
			return output.FirstOrDefault();
		}

		Cell GetOutput(string uid)
		{
			var output = from f in Output
			             where !f.IsEmpty()
			             where f.Thing.Uid.Uid == uid
			             select f;
			return output.FirstOrDefault();
		}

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
