/*
 * Empty MonoBehaviour with no members; it adds no behaviour of its own.
 */
using UnityEngine;

namespace Installers
{
    public class UIFishingBobber : MonoBehaviour
    {
    }
}
