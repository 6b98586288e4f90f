/*
 * Scrolls a ScrollRect toward the position of a given child index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace InteractableInterface.Signals
{
    public class ScrollToObject : MonoBehaviour
    {
        [SerializeField] private ScrollRect _scroll;

        public void MoveToObject(int index)
        {
            var count = _scroll.content.childCount;
            // The index is divided by the child count minus one and clamped: 5 children with index
            // 2 gives 0.5. One child or none gives 0, the top-left end.
            var t = count > 1 ? Mathf.Clamp01(index / (float) (count - 1)) : 0f;
            _scroll.normalizedPosition = new Vector2(t, 1f - t);
        }
    }
}
