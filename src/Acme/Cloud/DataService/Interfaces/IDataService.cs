/*
 * Contract for typed key-value player data: a presence check, a get and set pair per type,
 * deletion, and a Save call.
 */
namespace Acme.Cloud.DataService.Interfaces
{
    public interface IDataService
    {
        bool Has(string key);
        /// <summary>
        /// Only the int getter takes a caller-chosen default for a missing key.
        /// </summary>
        int GetInt(string key, int defaultValue = 0);
        void SetInt(string key, int value);
        long GetLong(string key);
        void SetLong(string key, long value);
        float GetFloat(string key);
        void SetFloat(string key, float value);
        bool GetBool(string key);
        void SetBool(string key, bool value);
        string GetString(string key);
        void SetString(string key, string value);
        T GetObject<T>(string key);
        void SetObject<T>(string key, T value);
        void Delete(string key);
        void Save();
    }
}
