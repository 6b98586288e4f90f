/*
 * Button that plays an optional sound and runs a click callback on pointer release. It reports
 * press state through a second callback: true with event data on pointer down, and false with null
 * after each click.
 */
using System;
using Other;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Survival.Widgets.UI.Button
{
    public class UIAudioButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private AudioClip _onClickSound;

        /// <summary>
        /// The delegates default to no-ops, so Click and the pointer handlers never need null
        /// checks; Unlisten restores these defaults.
        /// </summary>
        private Action _callback = () => { };

        private Action<bool, PointerEventData> _press = (a, b) => { };

        [Inject]
        private AudioPlayer _audioPlayer;

        /// <summary>
        /// This overload replaces only the click callback and leaves any press callback in place.
        /// </summary>
        public virtual void Listen(Action click)
        {
            this._callback = click;
        }

        public virtual void Listen(Action click, Action<bool, PointerEventData> press)
        {
            this._callback = click;
            this._press = press;
        }

        public virtual void Listen<T>(Action<T> click, T arg)
        {
            this._callback = () => { click(arg); };
        }

        public virtual void Unlisten()
        {
            _callback = () => { };
            _press = (a, b) => { };
        }

        public void Click()
        {
            if (_onClickSound != null)
            {
                _audioPlayer.Play(_onClickSound);
            }

            _callback();
            _press(false, null);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _press(true, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Unity sends pointer-up to the object that received pointer-down, so releasing
            // outside the button still runs Click.
            Click();
        }
    }
}
