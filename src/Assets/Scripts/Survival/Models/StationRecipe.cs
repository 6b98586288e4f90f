/*
 * Recipe data for a station. Inject resolves each consumed and produced ingredient to its item
 * through the Items lookup. CanCreate checks a set of cells against the Consume list by totalling
 * quantities per uid.
 */
using System.Collections.Generic;
using Containers.Models;
using Things.Models;

namespace Survival.Models
{
	[System.Serializable]
	public class StationRecipe
	{
		public int Level;
		public int SpeedUpTime;
		public Ingredient[] Consume;
		public Ingredient[] Result;

		public int Duration = 120;


		public void Inject(Items db)
		{
			foreach (var each in Consume)
				each.Item = db.Get(each.Thing);

			foreach (var each in Result)
				each.Item = db.Get(each.Thing);
		}
		
		/// <summary>
		/// Stacks with the same uid are summed first, so cells holding 3 and 4 satisfy an
		/// ingredient needing 5. Empty cells are skipped, and an empty Consume list returns true.
		/// </summary>
		public bool CanCreate(Cell[] cells)
		{
			var acc = new Dictionary<string, int>();
			
			foreach (var cell in cells)
			{
				if (cell.Thing == null)
					continue;

				var id = cell.Thing.Uid.Uid;
				
				if (acc.ContainsKey(id))
					acc[id] += cell.Quantity;
				else
					acc.Add(id, cell.Quantity);
			}

			foreach (var each in Consume)
			{
				var id = each.Thing.Uid;

				if (acc.ContainsKey(id))
				{
					if (acc[id] < each.Amount)
						return false;
				}
				else
				{
					return false;
				}
			}

			return true;
		}
	}
}
