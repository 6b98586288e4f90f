// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): key/values kept in playerprefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _file;

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (_values == null || file != _file)
                {
                    _file = file;
                    _values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return _values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) ? System.Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) ? System.Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) ? v?.ToString() : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            string json = JsonConvert.SerializeObject(Values);
            File.WriteAllText(_file, json);
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }
    }
}
