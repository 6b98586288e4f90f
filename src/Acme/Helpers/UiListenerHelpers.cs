/*
 * Extension methods that attach plain Actions to button clicks and slider changes, and remove a
 * control's listeners.
 */
using System;
using UnityEngine.UI;

namespace Acme.Helpers
{
    public static class UiListenerHelpers
    {
        public static void ListenClick(this Button button, Action onClick)
        {
            // The wrapping lambda can't be removed on its own; only UnlistenAll drops it, along
            // with every other listener added from code.
            button.onClick.AddListener(() => onClick());
        }

        public static void UnlistenAll(this Button button)
        {
            button.onClick.RemoveAllListeners();
        }

        public static void ListenChange(this Slider slider, Action<float> onChange)
        {
            slider.onValueChanged.AddListener(value => onChange(value));
        }

        public static void UnlistenAll(this Slider slider)
        {
            slider.onValueChanged.RemoveAllListeners();
        }
    }
}
