/*
 * Holds a Settings object with a default velocity of 3 and angular rate of 6, stored by the
 * constructor and not read elsewhere in the class.
 */
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Components;
using UnityEngine;

namespace Survival.Ai.Shark {
	public class SharkController {
		private readonly Settings _settings;
		    
		public SharkController(Settings settings) {
			_settings = settings;
		}
    
		public class Settings {
			public float Velocity = 3f;
			public float Angular = 6f;
		}
	}
}
