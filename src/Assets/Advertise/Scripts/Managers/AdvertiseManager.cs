/*
 * Holds one advertising controller, built once in the constructor from an app key and preload
 * value, exposed read-only.
 */
using Advertising.Controllers;
using Advertising.Enums;
using Advertising.Interfaces;

namespace Advertising {

	public class AdvertiseManager {

		public readonly IAdvertiseController Controller;

		public AdvertiseManager(
			int autopreload = 0,
			string key = "APP_KEY_PLACEHOLDER")
		{
			Controller = new AppodealController(key, autopreload);
		}
	}

}
