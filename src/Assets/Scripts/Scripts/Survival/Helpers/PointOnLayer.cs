/*
 * Finds ground points by casting a ray straight down onto a given layer. RandomInCircle repeats
 * this at random spots around a centre until one hits, and falls back to the centre itself.
 */
using UnityEngine;

namespace Survival.Helpers
{
	public static class PointOnLayer
	{
		public static Vector3? Get(float x, float z, int maxHeight, string layer)
		{
			return Get(new Vector3(x, maxHeight, z), layer);
		}

		public static Vector3? Get(float x, float z, int maxHeight, int layer)
		{
			return Get(new Vector3(x, maxHeight, z), layer);
		}
		
		public static Vector3? Get(Vector3 point, string layer)
		{
			var mask = LayerMask.GetMask(layer);
			return Get(point, mask);
		}
		
		public static Vector3? Get(Vector3 point, int layerMask)
		{
			// An empty mask means the layer name was not found, because LayerMask.GetMask returns
			// 0 for unknown names; no ray is cast.
			if (layerMask == 0)
			{
				Debug.LogError("Can't find layer = '" + LayerMask.LayerToName(layerMask) + "'");
				return null;
			}

			// The ray length is twice the start height, so from y = 100 it reaches down to y =
			// -100.
			if (Physics.Raycast(point, Vector3.down, out RaycastHit hit, (point.y * 2), layerMask))
				return hit.point;

			return null;
		}
		
		public static Vector3 RandomInCircle(int layerMask, Vector3 centr, float radius, float ignoreRadius = 0f, int tryCount = 10, int maxHeight=100)
		{
			// Reseeds Unity's shared random generator from the real time, which also changes the
			// sequence that other users of UnityEngine.Random see afterwards.
			Random.InitState(Time.realtimeSinceStartup.GetHashCode());
			Vector3? point;
			int attempts = 0;
			string details = string.Empty;
			do
			{
				// Checked before each try, so with tryCount 10 there are 11 tries (attempts 0 to
				// 10) before the centre is returned.
				if (attempts > tryCount)
				{
					Debug.LogErrorFormat("Can't generate point on {0} around {1} for {2} attempts. Return centr.{3}"
						, LayerMask.LayerToName(layerMask), centr, tryCount, details);
					return centr;
				}
				
				Vector2 insideUnitCircle = Random.insideUnitCircle * Random.Range(ignoreRadius, radius);
				// The centre coordinates are rounded to whole numbers, so (3.6, 0, -2.4) gives x 4
				// and z -2. The ray starts maxHeight above the rounded centre height. The
				// unit-circle point is scaled by a random length between ignoreRadius and radius.
				point = Get(insideUnitCircle.x + System.Convert.ToInt32(centr.x), 
							insideUnitCircle.y + System.Convert.ToInt32(centr.z), 
							maxHeight + System.Convert.ToInt32(centr.y),
							layerMask);
				
				++attempts;
				details += "\n" + insideUnitCircle;
			} while (point == null);

			return point.Value;
		}
		
		public static Vector3 RandomInCircle(string layer, Vector3 centr, float radius, float ignoreRadius = 0f, int tryCount = 10, int maxHeight=100)
		{
			var mask = LayerMask.GetMask(layer);
			return RandomInCircle(mask, centr, radius, ignoreRadius, tryCount, maxHeight);
		}
	}
}
