/*
 * Fallback activity that is always actual, never reports a target and only logs when used. Its
 * priority is the lowest of these activities.
 */
using Survival.Helpers;
using Survival.Views;
using Things.Models;
using Survival.Windows;
using UnityEngine;

namespace Survival.Activities
{
	public class Nothing : IActivity
	{
		public string Icon { get { return "icon-empty"; } }

		public int Priority { get { return -999999; } }

		public bool IsActual(ScreenState state) { return true; }

		public void Act() { D.Log("Does nothing"); }

		public bool Check() { return false; }
	}
}
