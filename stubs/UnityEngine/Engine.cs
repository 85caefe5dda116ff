// Stand-in for the Unity engine: Resources, JSON, logging, PlayerPrefs, scenes and the leaderboard,
// written from how the scripts, the example and the tests call them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The stand-in's own: the host places an asset under a Resources path, as the game's Resources folders do.</summary>
        public static void Place(string path, Object asset)
        {
            (asset as GameObject)?.LeaveScene();
            assets[path] = asset;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>Every asset of type T placed under the folder.</summary>
        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.Where(pair => pair.Key.StartsWith(path + "/")).Select(pair => pair.Value).OfType<T>().ToArray();

        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class JsonUtility
    {
        /// <summary>Sets the public and [SerializeField] fields that the JSON names, as the engine fills an asset from its file.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            foreach (var property in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                for (var type = objectToOverwrite.GetType(); type != null; type = type.BaseType)
                {
                    var field = type.GetField(property.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (field != null && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        field.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType));
                        break;
                    }
                }
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    /// <summary>Kept in a file under the user's application-data folder, so they last from one run to the next.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UnityEngineStandIn", "PlayerPrefs.json");

        static readonly Dictionary<string, string> values = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        static string Get(string key) => values.TryGetValue(key, out var value) ? value : null;

        static void Set(string key, IFormattable value) => SetString(key, value.ToString(null, CultureInfo.InvariantCulture));

        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key), out var value) ? value : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetFloat(string key, float value) => Set(key, value);

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public static class Social
    {
        /// <summary>The leaderboard stand-in: each score sent, by board.</summary>
        public static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.TryGetValue(board, out var list))
                scores[board] = list = new List<long>();
            list.Add(score);
            callback(true);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The stand-in's own: the scene asked for last, for the host to read; no scene is loaded.</summary>
        public static string requested { get; set; }

        public static void LoadScene(string sceneName) => requested = sceneName;
    }
}
