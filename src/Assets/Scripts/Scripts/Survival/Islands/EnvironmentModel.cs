/*
 * Island environment component listing its spawn points for drop containers, enemies, trash and
 * resources. Each Get method returns the point at an index, or the component's own transform when
 * the index is out of range.
 */
using UnityEngine;

namespace DefaultNamespace.Survival.Islands
{
	public class EnvironmentModel : MonoBehaviour
	{
		[SerializeField]
		private Transform[] _placesForDropContainers;
		[SerializeField]
		private Transform[] _placesForEnemy;
		[SerializeField]
		private Transform[] _placesForTrash;
		[SerializeField]
		private Transform[] _placesForResources;

		public Transform GetPlaceForDropContainer(int place)
		{
			// Any index outside 0 to Length-1, such as the default -1, falls back to the root
			// transform rather than failing.
			return place >= 0 && place < _placesForDropContainers.Length ? _placesForDropContainers[place] : transform;
		}
		
		public Transform GetPlaceForEnemy(int place)
		{
			return place >= 0 && place < _placesForEnemy.Length ? _placesForEnemy[place] : transform;
		}
		
		public Transform GetPlaceForTrash(int place)
		{
			return place >= 0 && place < _placesForTrash.Length ? _placesForTrash[place] : transform;
		}

		public Transform GetPlaceForResources(int place)
		{
			return place >= 0 && place < _placesForResources.Length ? _placesForResources[place] : transform;
		}

		public int GetMaxTrashPlaces()
		{
			return _placesForTrash.Length;
		}

		public int GetMaxEnemyPlaces()
		{
			return _placesForEnemy.Length;
		}

		public int GetMaxDropPlaces()
		{
			return _placesForDropContainers.Length;
		}

		public int GetMaxResourcesPlaces()
		{
			// Only this count treats a missing array as 0 places.
			return _placesForResources == null ? 0 : _placesForResources.Length;
		}
	}
}
