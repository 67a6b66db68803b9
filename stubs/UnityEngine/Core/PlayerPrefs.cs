// Stand-in for UnityEngine.PlayerPrefs and JsonUtility, written for this project: headless, not Unity.
// PlayerPrefs live in a JSON file in Application.persistentDataPath; JsonUtility hands on to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, float> _values;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, float> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, float>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, float>();
                }
                return _values;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out float v) ? v : defaultValue;

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static void Save()
        {
            if (_values != null) File.WriteAllText(_loadedFrom, JsonSerializer.Serialize(_values));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// With IncludeFields, public fields and public properties are both written, whereas
        /// Unity's JsonUtility writes public and [SerializeField] fields but never properties.
        /// </summary>
        private static JsonSerializerOptions Options(bool pretty) => new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty };

        public static string ToJson(object obj, bool prettyPrint = false) => JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options(false));
    }
}
