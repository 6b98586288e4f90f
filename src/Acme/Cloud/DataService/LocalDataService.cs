/*
 * Keeps every value as a string in one dictionary, loaded from data.json under Unity's persistent
 * data path when that file exists. Typed getters parse with the invariant culture and return a
 * default for missing keys; objects go through Unity's JsonUtility and sit in the map as JSON
 * strings. Setters and Delete change memory only; Save rewrites the whole file as indented JSON,
 * and it also runs when the app quits or loses focus.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Acme.Cloud.DataService.Interfaces;
using Newtonsoft.Json;
using UnityEngine;

namespace Acme.Cloud.DataService
{
    public class LocalDataService : IDataService
    {
        private const string FileName = "data.json";

        private readonly string _path;
        private readonly Dictionary<string, string> _values;

        public LocalDataService()
        {
            _path = Path.Combine(Application.persistentDataPath, FileName);
            _values = File.Exists(_path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path))
                : new Dictionary<string, string>();
            // Setters never touch disk, so these hooks persist changes made since the last
            // explicit Save.
            Application.quitting += Save;
            Application.focusChanged += focused =>
            {
                if (!focused)
                {
                    Save();
                }
            };
        }

        public bool Has(string key)
        {
            return _values.ContainsKey(key);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            // int.Parse throws if the stored text is not an integer, for example a value written
            // by SetFloat under the same key.
            return _values.TryGetValue(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public void SetInt(string key, int value)
        {
            _values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public long GetLong(string key)
        {
            return _values.TryGetValue(key, out var value) ? long.Parse(value, CultureInfo.InvariantCulture) : 0L;
        }

        public void SetLong(string key, long value)
        {
            _values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public float GetFloat(string key)
        {
            return _values.TryGetValue(key, out var value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0f;
        }

        public void SetFloat(string key, float value)
        {
            // The round-trip format lets float.Parse restore exactly the same value.
            _values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        public bool GetBool(string key)
        {
            return _values.TryGetValue(key, out var value) && bool.Parse(value);
        }

        public void SetBool(string key, bool value)
        {
            // Writes True or False, which bool.Parse reads back.
            _values[key] = value.ToString();
        }

        public string GetString(string key)
        {
            return _values.TryGetValue(key, out var value) ? value : null;
        }

        public void SetString(string key, string value)
        {
            _values[key] = value;
        }

        public T GetObject<T>(string key)
        {
            return _values.TryGetValue(key, out var value) ? JsonUtility.FromJson<T>(value) : default(T);
        }

        public void SetObject<T>(string key, T value)
        {
            _values[key] = JsonUtility.ToJson(value);
        }

        public void Delete(string key)
        {
            _values.Remove(key);
        }

        public void Save()
        {
            File.WriteAllText(_path, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }
    }
}
