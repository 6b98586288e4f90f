/*
 * Declares an empty component with no fields or behavior of its own.
 */
using UnityEngine;

namespace Survival.Widgets
{
    public class InteractableSelecterInventory : MonoBehaviour
    {
    }
}
