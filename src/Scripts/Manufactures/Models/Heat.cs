/*
 * Tracks fuel for a heat source as a stored calorie value in Callories plus fuel items in the
 * Input cell. Amount totals the items times Calorific plus the stored value. Consume draws delta
 * from that total and returns how much it granted.
 */
using Containers.Models;
using Survival.Models;
using UnityEngine;

namespace Manufactures
{
	public class Heat
	{
		public LongEntry CalloriesOld;

		public LongEntry Callories;

		public Cell Input;

		public int Amount => Input.Quantity * Calorific + (int)Callories.Value;

		public float Percentage
		{
			get
			{
				int calorific = Calorific;
				if (calorific == 0)
				{
					return 0;
				}
				else
				{
					return Callories.Value / (float)calorific;
				}
				
			}
		}



		public int Calorific
		{
			get
			{
				return 0;
			}
		}

		public int Consume(int delta)
		{
			// When the stored value alone exceeds delta, only the store is reduced. For example,
			// 50 stored with delta 20 leaves 30 and returns 20.
			if (Callories.Value > delta)
			{
				Callories.Value -= delta;
				return delta;
			}

			// With no calorific value per item, the rest of the store is handed out whole and
			// zeroed, so the return can be less than delta.
			if (Calorific == 0)
			{
				int total = (int) Callories.Value;
				Callories.Value = 0;
				return total;
			}

			int amount = Amount;
			if (amount > delta)
			{
				int result = amount - delta;

				int callorific = Mathf.Max(Calorific, 1);
				if (result >= Calorific)
				{
					Input.Set(Input.Thing, result / Calorific, 0);
					if (Input.Quantity == 0)
					{
						Input.Reset();
					}
				}
				else
				{
					Input.Reset();
				}

				Callories.Value = result % callorific;
				return delta;
			}

			Input.Reset();
			Callories.Value = 0;
			return delta;
		}
	}
}
