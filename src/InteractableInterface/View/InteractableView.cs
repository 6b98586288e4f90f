/*
 * Empty MonoBehaviour with no members; it adds no behaviour of its own.
 */
using UnityEngine;

namespace InteractableInterface.View
{
    public class InteractableView : MonoBehaviour
    {
    }
}
