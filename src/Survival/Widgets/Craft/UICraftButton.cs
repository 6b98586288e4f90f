/*
 * Starts a timed craft on click. A fill image runs from 0 to 1 over _duration; onStart fires at
 * once and onCraft fires when the fill completes. Playing blocks repeat clicks until then, and
 * Unlisten cancels a running fill without crafting.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets.Craft
{
    public class UICraftButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image _fill;
        [SerializeField] private float _duration = 0.5f;

        private Action _onStart;
        private Action _onCraft;
        private Tween _tween;

        public bool Playing { get; private set; }

        public void Listen(Action onStart, Action onCraft)
        {
            _onStart = onStart;
            _onCraft = onCraft;
        }

        public void Unlisten()
        {
            _onStart = null;
            _onCraft = null;
            // Killing the tween skips its OnComplete, so onCraft does not fire.
            _tween?.Kill();
            Playing = false;
            _fill.fillAmount = 0f;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are ignored while a fill is running, or before Listen has supplied a craft
            // callback.
            if (Playing || _onCraft == null)
            {
                return;
            }

            Playing = true;
            _onStart?.Invoke();
            _fill.fillAmount = 0f;
            // Example: with _duration 0.5 the fill reaches 1 after half a second, then Complete
            // resets it to 0 and runs the craft.
            _tween = DOTween.To(() => _fill.fillAmount, x => _fill.fillAmount = x, 1f, _duration).OnComplete(Complete);
        }

        private void Complete()
        {
            Playing = false;
            _fill.fillAmount = 0f;
            _onCraft?.Invoke();
        }
    }
}
