/*
 * Shows or hides the sun by setting its game object's active state.
 */
using UnityEngine;

namespace Other
{
    public class Sun : MonoBehaviour
    {
        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
