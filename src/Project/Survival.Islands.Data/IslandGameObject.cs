/*
 * Component on an island prefab whose PlayerPoint marks the player's landing spot.
 */
using UnityEngine;

namespace Survival.Islands.Data
{
    public class IslandGameObject : MonoBehaviour
    {
        public Transform PlayerPoint;
    }
}
