/*
 * Map settings asset holding serialized location views and a marker prefab. The properties return
 * the stored array reference itself, not a copy.
 */
using Survival.Map;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Zenject;

namespace Installers
{
	[CreateAssetMenu(menuName = "Settings/Map settings", fileName = "MapSettings")]
	public class LocationsDb : ScriptableObject
	{
		[SerializeField]
		private LocationView[] _locations;

		[SerializeField]
		private MarkerView _markerPrefab;

		public LocationView[] Locations { get { return _locations; } }
		public MarkerView MarkerPrefab { get { return _markerPrefab; } }
	}
}
