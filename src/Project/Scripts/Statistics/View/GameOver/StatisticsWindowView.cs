/*
 * Shows the game-over window: a heading, a subheader, three statistic texts and a next button
 * whose click goes to a single listener. Hide plays the animator's hide state and finishes after a
 * fixed delay.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Acme.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    public class StatisticsWindowView : AbstractWindowPrefab
    {
        [SerializeField] private Animator _animator;
        
        [SerializeField] private Text _heading;
        [SerializeField] private Text _subHeader;

        [SerializeField] private Text _gameTime;
        [SerializeField] private Text _sharkKills;
        [SerializeField] private Text _resource;

        [SerializeField] private Button _next;

        public void SetHeading(string text)
        {
            _heading.text = text;
        }

        public void SetSubheader(string text)
        {
            _subHeader.text = text;
        }

        /// <summary>
        /// Needs at least three values: game time, kills and resources, in that order.
        /// </summary>
        public void Show(long[] statistic)
        {
            _gameTime.text = statistic[0].ToString();
            _sharkKills.text = statistic[1].ToString();
            _resource.text = statistic[2].ToString();
        }

        /// <summary>
        /// After 0.5 s, the window deactivates and then calls onComplete, which must not be null.
        /// </summary>
        public override void Hide(Action onComplete)
        {
            _animator.SetBool("Hide", true);
            DOVirtual.DelayedCall(0.5f, () =>
            {
                gameObject.SetActive(false);
                onComplete();
            });
        }

        public void Listen(Action onNext)
        {
            UiListenerHelpers.ListenClick(_next, onNext);
        }

        public override void Unlisten()
        {
            UiListenerHelpers.UnlistenAll(_next);
        }
    }
}
