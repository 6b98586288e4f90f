/*
 * Holds the player's volume, sensitivity, language, vibration and cell-shader choices in one
 * serializable object stored under "Settings.All". The constructor loads this object, or creates
 * defaults, and pushes each value to the audio mixer, input, localization and graphics systems.
 * The setters and toggles change the object immediately, but nothing is persisted until Save is
 * called.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Joys;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using DG.Tweening;
using Setting.ScriptableObject;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace Setting.Models
{
    public class GameSettings
    {
        private readonly IDataService _data;
        private readonly AudioMixer _mixer;
        private readonly JoysPlayer _joys;
        private readonly ILocalizationLanguage _localization;
        private readonly GraphicsSetting _graphicsSetting;

        private InnerSettings _settings;

        public GameSettings(IDataService data, AudioMixer mixer, JoysPlayerSettings joysSettings, ILocalizationLanguage localization, GraphicsSetting graphicsSetting)
        {
            _data = data;
            _mixer = mixer;
            _joys = joysSettings.Joys;
            _localization = localization;
            _graphicsSetting = graphicsSetting;
            Load();
        }

        public float Volume
        {
            get => _settings.Volume;
            set
            {
                _settings.Volume = value;
                // Converts the linear value to decibels and clamps it to [-80, 20]; for example, 1
                // gives about 8 dB, 0.4 gives 0 dB, and 0 gives negative infinity, which clamps to
                // -80. The mixer must expose a parameter named "Volume".
                _mixer.SetFloat(nameof(Volume), Mathf.Clamp(Mathf.Log10(value * 2.5f) * 20, -80, 20));
            }
        }

        public float Sensitivity
        {
            get => _settings.Sensitivity;
            set
            {
                _settings.Sensitivity = value;
                _joys.Sensitivity = value;
            }
        }

        public Language Language
        {
            get => (Language)_settings.Language;
            set
            {
                _settings.Language = (int)value;
                _localization.CurrentLanguage = value;
            }
        }
        
        public bool Vibration => _settings.Vibration;

        public bool Graphics => _settings.CellShader;

        public void Save()
        {
            _data.SetObject("Settings.All", _settings);
            _data.Save();
        }

        private void Load()
        {
            _settings = _data.GetObject<InnerSettings>("Settings.All");
            // If nothing has been saved yet, defaults are used, with the language taken from the
            // localization service's current setting.
            if (_settings == null)
            {
                _settings = new InnerSettings
                {
                    Language = (int)_localization.CurrentLanguage
                };
            }
            // These self-assignments run the setters, so the loaded values reach the input, mixer
            // and localization systems.
            Sensitivity = Sensitivity;
            Volume = Volume;
            Language = Language;
            // Sets the volume on the mixer a second time after 0.01 s; the final argument makes
            // the delay ignore Time.timeScale.
            DOVirtual.DelayedCall(0.01f, () =>
            {
                Volume = Volume;
            }, true);
            SetGraphics(true);
        }

        private void SetGraphics(bool set)
        {
            // The stored cell-shader choice is applied only in the scene named "Game"; any other
            // scene, or a call with false, turns it off.
            if (set && SceneManager.GetActiveScene().name == "Game")
            {
                _graphicsSetting.SetGraphics(_settings.CellShader);
            }
            else
            {
                _graphicsSetting.SetGraphics(false);
            }
        }
        
        public void NextLanguage()
        {
            _localization.NextLanguage();
            // Reads the language back from the localization service, because that service decides
            // which language comes next.
            _settings.Language = (int) _localization.CurrentLanguage;
        }

        public bool SetVibration()
        {
            // Flips the flag and returns its new value.
            return _settings.Vibration = !_settings.Vibration;
        }
        
        public bool SetGraphics()
        {
            _settings.CellShader = !_settings.CellShader;
            _graphicsSetting.SetGraphics(_settings.CellShader);
            return _settings.CellShader;
        }
        
        public void HandleVibration()
        {
            if (_settings.Vibration)
                UnityEngine.Handheld.Vibrate();
        }

        [Serializable]
        private class InnerSettings
        {
            public bool Vibration;
            public int  Language;
            public float Volume = 1;
            public float Sensitivity = 1;
            public bool CellShader = true;
        }
    }
}
