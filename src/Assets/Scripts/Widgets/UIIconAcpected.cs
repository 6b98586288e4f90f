/*
 * Sets a single icon sprite by name and fades the whole widget through a CanvasGroup that must sit
 * on the same object.
 */
namespace Survival.Widgets
{
    using Other.UISupport;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIIconAcpected : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;

        public void Set(string value)
            => _icon.SetSprite(value);

        /// <summary>
        /// The CanvasGroup is fetched on every call.
        /// </summary>
        public void Alpha(float alpha)
            => GetComponent<CanvasGroup>().alpha = alpha;
    }
}
