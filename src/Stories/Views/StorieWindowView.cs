/*
 * A MonoBehaviour type with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Stories.Views
{
    public class StorieWindowView : MonoBehaviour
    {
    }
}
