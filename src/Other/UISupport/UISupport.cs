using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    public static class UISupport
    {
        /// <summary>
        /// The name is a path under a Resources folder, without a file extension. A missing asset
        /// yields null.
        /// </summary>
        public static Sprite GetSprite(string name)
        {
            return Resources.Load<Sprite>(name);
        }

        public static void SetSprite(this Image image, string name)
        {
            image.sprite = GetSprite(name);
        }

        public static Tweener DoAlpha(this CanvasGroup group, float endValue, float duration)
        {
            // SetTarget(group) lets DOTween.Kill(group) stop this tween along with others on the
            // same group.
            return DOTween.To(() => group.alpha, x => group.alpha = x, endValue, duration).SetTarget(group);
        }
    }
}
