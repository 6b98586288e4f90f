/*
 * Exposes a Camera reference that the map interface view finds in the scene.
 */
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapWindowInterface
{
    public class MapCamera : MonoBehaviour
    {
        public Camera Camera;
    }
}
