/*
 * Button that drives its required Animator with two triggers named after its methods, so the
 * Animator controller needs trigger parameters called Blink and Off.
 */
using UnityEngine;

namespace Survival.Widgets
{
    [RequireComponent(typeof(Animator))]
    public class UIBlinkButton : Survival.Widgets.UI.Button.UISimpleButton
    {
        private Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Blink()
        {
            _animator.SetTrigger(nameof(Blink));
        }

        public void Off()
        {
            _animator.SetTrigger(nameof(Off));
        }
    }
}
