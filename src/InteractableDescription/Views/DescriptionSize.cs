/*
 * Empty MonoBehaviour with no members; it adds no behaviour of its own.
 */
using UnityEngine;

namespace InteractableDescription.Views
{
    public class DescriptionSize : MonoBehaviour
    {
    }
}
