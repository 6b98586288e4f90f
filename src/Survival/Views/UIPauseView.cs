/*
 * Pause-menu window that wires its close button, volume and sensitivity sliders, and option
 * buttons to caller callbacks, and shows current settings through the Set methods. Vibration and
 * graphics each use a pair of buttons that share one callback, and SetVibration and SetGraphics
 * decide which button of the pair is visible. Show and Hide force the alpha of the window's
 * CanvasGroups before handing over to the base class.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Survival.Views
{
    public class UIPauseView : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _close;

        [SerializeField]
        private Slider _volume;

        [SerializeField]
        private Slider _sensivity;

        [SerializeField]
        private UISimpleButton _language;

        [SerializeField]
        private UISimpleButton _vibrationOn;

        [SerializeField]
        private UISimpleButton _vibrationOff;

        [SerializeField]
        private UISimpleButton _graphicsOn;

        [SerializeField]
        private UISimpleButton _graphicsOff;

        [SerializeField]
        private UISimpleButton _restorePurchases;

        public void Listen(Action onClose, Action<float> onVolume, Action<float> onSensivity,Action onLanguage,Action onVibrate,Action onGraphics, Action onRestore)
        {
            _close.Listen(onClose);
            // The close action is registered both on the button and through ListenClose, so both
            // routes run the same onClose.
            ListenClose(onClose);
            _volume.ListenChange(onVolume);
            _sensivity.ListenChange(onSensivity);
            _language.Listen(onLanguage);
            // Both buttons of each pair get the same callback, so the caller decides the new state
            // and then reflects it with SetVibration or SetGraphics.
            _vibrationOff.Listen(onVibrate);
            _vibrationOn.Listen(onVibrate);
            _graphicsOn.Listen(onGraphics);
            _graphicsOff.Listen(onGraphics);
            _restorePurchases.Listen(onRestore);
        }

        public void SetVibration(bool vibrate)
        {
            if (vibrate)
            {
                _vibrationOn.gameObject.SetActive(true);
                _vibrationOff.gameObject.SetActive(false);
            }
            else
            {
                _vibrationOn.gameObject.SetActive(false);
                _vibrationOff.gameObject.SetActive(true);
            }
        }

        public void SetGraphics(bool cellShader)
        {
            if (cellShader)
            {
                _graphicsOn.gameObject.SetActive(true);
                _graphicsOff.gameObject.SetActive(false);
            }
            else
            {
                _graphicsOn.gameObject.SetActive(false);
                _graphicsOff.gameObject.SetActive(true);
            }
        }

        public override void Show(Action listen)
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1;

            // GetComponentsInChildren also returns the root's own group and skips inactive
            // children, so groups on hidden children keep their alpha.
            var canvasGroups = GetComponentsInChildren<CanvasGroup>();

            foreach (var group in canvasGroups)
            {
                group.alpha = 1;
            }

            base.Show(listen);
        }

        public override void Hide(Action onComplete)
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            // The content becomes invisible at once, before base.Hide is called with onComplete.
            canvasGroup.alpha = 0;

            var canvasGroups = GetComponentsInChildren<CanvasGroup>();

            foreach (var group in canvasGroups)
            {
                group.alpha = 0;
            }

            base.Hide(onComplete);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _volume.UnlistenAll();
            _sensivity.UnlistenAll();
            _language.Unlisten();
            _vibrationOff.Unlisten();
            _vibrationOn.Unlisten();
            _graphicsOn.Unlisten();
            _graphicsOff.Unlisten();
            _restorePurchases.Unlisten();
        }

        public void SetSensivity(float value)
        {
            // Assigning Slider.value goes through the slider's normal change notification, unlike
            // SetValueWithoutNotify, so listeners attached to it can fire.
            _sensivity.value = value;
        }

        public void SetVolume(float value)
        {
            _volume.value = value;
        }
    }
}
