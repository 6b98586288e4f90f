/*
 * Runs a click callback when the pointer is released, and reports both press and release through
 * an optional press callback. Both callbacks default to no-ops, and Unlisten restores those
 * no-ops, so they can be invoked without a null check.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Button
{
    public class UISimpleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private Action _callback = () => { };

        private Action<bool, PointerEventData> _press = (a, b) => { };

        /// <summary>
        /// Any earlier press callback stays in place.
        /// </summary>
        public void Listen(Action click)
        {
            _callback = click;
        }

        public void Listen(Action click, Action<bool, PointerEventData> press)
        {
            _callback = click;
            _press = press;
        }

        public void Listen<T>(Action<T> click, T arg)
        {
            // The argument is captured now and passed on every later click.
            _callback = () => { click(arg); };
        }

        public void Unlisten()
        {
            _callback = () => { };
            _press = (a, b) => { };
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            _press(true, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            // The click callback runs before the release is reported.
            _callback();
            _press(false, eventData);
        }
    }
}
