/*
 * Holds the current language's texts in a key map read from Data/Localization.<language>.json
 * under the app's base directory, starting with the enum's default value. Setting CurrentLanguage
 * to a different value reloads the map and fires the language-changed signal; NextLanguage cycles
 * through the enum. Lookups join domain and key with a dot and return a fixed placeholder for a
 * missing key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using Newtonsoft.Json;

namespace Acme.Localization.Controllers
{
    public class LocalizationManager : ILocalization, ILocalizationLanguage
    {
        private readonly LocalizationSignal.OnLanguageChanged _onLanguageChanged;
        private Dictionary<string, string> _texts;
        private Language _currentLanguage;

        public LocalizationManager(LocalizationSignal.OnLanguageChanged onLanguageChanged)
        {
            _onLanguageChanged = onLanguageChanged;
            Load();
        }

        public Language CurrentLanguage
        {
            get => _currentLanguage;
            set
            {
                // Assigning the current language again neither reloads nor fires the signal.
                if (value == _currentLanguage)
                {
                    return;
                }

                _currentLanguage = value;
                Load();
                _onLanguageChanged.Fire();
            }
        }

        public void NextLanguage()
        {
            var count = Enum.GetValues(typeof(Language)).Length;
            // E.g. with 3 members, value 2 wraps to 0.
            CurrentLanguage = (Language)(((int)_currentLanguage + 1) % count);
        }

        public string Get(string key)
        {
            return _texts.TryGetValue(key, out var text) ? text : "No Translations";
        }

        public string Get(string domain, string key)
        {
            return Get(domain + "." + key);
        }

        public string GetText(string key, object[] values)
        {
            // string.Format throws FormatException if the text refers to more values than were
            // given.
            return values == null ? Get(key) : string.Format(Get(key), values);
        }

        private void Load()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Data", "Localization." + _currentLanguage + ".json");
            // A missing file leaves an empty map, so every lookup returns the placeholder.
            _texts = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }
    }
}
