/*
 * Upgrade data for one station level; Inject resolves each ingredient's Item through the Items
 * lookup.
 */
using System;
using Things.Models;

namespace Survival.Models
{
	[Serializable]
	public class StationUpgrade
	{
		public int Level;
		public int ProcessCount;
		public Ingredient[] Ingredients;
		public int Dublons;

		public void Inject(Items db)
		{
			foreach (var each in Ingredients)
				each.Item = db.Get(each.Thing);
		}
	}
}
