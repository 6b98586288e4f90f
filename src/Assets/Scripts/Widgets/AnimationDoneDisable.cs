/*
 * Deactivates the game object this component sits on whenever OnAnimationDone is called.
 */
using UnityEngine;

namespace Survival.Widgets
{
    public class AnimationDoneDisable : MonoBehaviour
    {
        public void OnAnimationDone()
        {
            gameObject.SetActive(false);
        }
    }
}
