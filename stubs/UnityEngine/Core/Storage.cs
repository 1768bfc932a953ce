// Stand-in for the Unity engine core (UnityEngine): PlayerPrefs, Application and SystemInfo, kept under the folder GAME_DATA_PATH; only the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static partial class Application
    {
        internal static string DataRoot
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "GameData");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string persistentDataPath { get { var p = Path.Combine(DataRoot, "persistent"); Directory.CreateDirectory(p); return p; } }
        /// <summary>
        /// Fixed values here and below. Unity reports the real platform and application identifier.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.unity.standin";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// The URL is only recorded in a list and nothing is opened, while Unity hands it to the
        /// system.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.OpenedUrls.Add(url);
        /// <summary>
        /// Only a flag is set here and the process keeps running, unlike Unity, where the player
        /// shuts down.
        /// </summary>
        public static void Quit() => EngineHost.s_quit = true;
    }

    public static partial class SystemInfo
    {
        /// <summary>
        /// Fixed device values, unlike Unity, which reads them from the hardware.
        /// </summary>
        public static string deviceModel => "Stand-in Device";
        public static string operatingSystem => "Android OS 10 / API-29";
        public static int systemMemorySize => 4096;
    }

    // Every change is written at once to PlayerPrefs.json in the data folder.
    public partial class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string s_file;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.DataRoot, "PlayerPrefs.json");
                if (s_values == null || s_file != file)
                {
                    s_file = file;
                    s_values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>() : new Dictionary<string, string>();
                }
                return s_values;
            }
        }
        internal static void Reload() { s_values = null; }
        static void Set(string key, string v) { Values[key] = v; Save(); }
        static string Get(string key, char type) => Values.TryGetValue(key, out var v) && v.Length > 0 && v[0] == type ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save()
        {
            var v = Values;
            File.WriteAllText(s_file, JsonConvert.SerializeObject(v, Formatting.Indented));
        }
    }
}
