/*
 * Flashes a CanvasGroup. Each Act adds amount to the current alpha, clamped to 1 (0.7 plus 0.5
 * gives 1), and restarts a one-second fade to zero that ends by deactivating the object. Killing
 * the old sequence keeps its callback from hiding a new flash.
 */
using Acme.Helpers;
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UIAlphaDecaying : MonoBehaviour
    {
        private CanvasGroup _widget;
        private DG.Tweening.Sequence _sequence;

        private void Awake()
        {
            _widget = GetComponent<CanvasGroup>();
            _widget.alpha = 0f;
            gameObject.Deactivate();
        }

        public void Act(float amount)
        {
            _sequence?.Kill();
            gameObject.Activate();
            _widget.alpha = Mathf.Clamp01(_widget.alpha + amount);
            _sequence = DOTween.Sequence()
                .Append(DOTween.To(() => _widget.alpha, a => _widget.alpha = a, 0f, 1f))
                .AppendCallback(() => gameObject.Deactivate());
        }
    }
}
