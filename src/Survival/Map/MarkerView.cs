using UnityEngine;

namespace Survival.Map
{
    public class MarkerView : MonoBehaviour
    {
    }
}
