/*
 * Finds the object under the centre of the screen by casting from the main camera and returns a
 * component of type T from the collider it hits, or null.
 */
using UnityEngine;

namespace Survival.Helpers
{
	public class Caster 
	{
		/// <summary>
		/// The centre and the camera are fixed when the object is built, so a later change in
		/// screen size or main camera is not picked up.
		/// </summary>
		private Vector3 _screenCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
		private readonly Camera _camera;

		public Caster()
		{
			_camera = Camera.main;
		}

		public T SphereCast<T>(float distance, LayerMask mask) where T : UnityEngine.Object
		{
			Ray ray = _camera.ScreenPointToRay(_screenCenter);
			RaycastHit hit;

			// Tries a 0.5-radius sphere over half the distance first, then a thin ray over the
			// full distance. GetComponent can still return null if the hit collider lacks T.
			if (Physics.SphereCast(ray, .5f, out hit, distance / 2, mask) || Physics.Raycast(ray, out hit, distance, mask))
				return hit.collider.GetComponent<T>();

			return null;
		}
		
		public T Cast<T>(float distance, LayerMask mask) where T : UnityEngine.Object
		{
			Ray ray = _camera.ScreenPointToRay(_screenCenter);
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit, distance, mask))
				return hit.collider.GetComponent<T>();

			return null;
		}
	}
}
