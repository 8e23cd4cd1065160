// Stand-in for Unity's application services: Application, SystemLanguage, Debug, PlayerPrefs, Screen, QualitySettings, RenderSettings and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }

    public static class Application
    {
        public static bool QuitRequested;

        static Application()
        {
            Engine.Resetting += () =>
            {
                QuitRequested = false;
                systemLanguage = SystemLanguage.English;
                targetFrameRate = -1;
            };
        }

        /// <summary>
        /// This path is relative and can be set, whereas Unity's is read-only and chosen by the
        /// platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = "save";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string productName { get; set; } = "Catapult";
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This only logs the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Open URL: " + url);
        }

        /// <summary>
        /// This only sets QuitRequested, whereas Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
        }

        public static void LoadLevel(int index)
        {
            SceneManagement.SceneManager.LoadScene(index);
        }
    }

    public static class Debug
    {
        public static TextWriter Output { get; set; } = Console.Out;

        public static void Log(object message)
        {
            Output.WriteLine(Text(message));
        }

        /// <summary>
        /// The message goes to the same Output as Log, with no error marking, unlike Unity, which
        /// logs it as an error.
        /// </summary>
        public static void LogError(object message)
        {
            Output.WriteLine(Text(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Output.WriteLine(string.Format(format, args));
        }

        static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        static Store store;
        static string storeFolder;

        static PlayerPrefs()
        {
            Engine.Resetting += () => store = null;
        }

        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store Current
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (store == null || storeFolder != folder)
                {
                    string path = Path.Combine(folder, FileName);
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                    storeFolder = folder;
                }
                return store;
            }
        }

        public static bool HasKey(string key)
        {
            var s = Current;
            return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            DeleteOthers(key);
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Current.ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => Current.floats.TryGetValue(key, out float v) ? v : defaultValue;

        /// <summary>
        /// Each setter writes the whole file at once, whereas Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            DeleteOthers(key);
            Current.ints[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            DeleteOthers(key);
            Current.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            DeleteOthers(key);
            Current.strings[key] = value;
            Save();
        }

        public static void Save()
        {
            var s = Current;
            Directory.CreateDirectory(storeFolder);
            File.WriteAllText(Path.Combine(storeFolder, FileName), JsonSerializer.Serialize(s));
        }

        static void DeleteOthers(string key)
        {
            var s = Current;
            s.ints.Remove(key);
            s.floats.Remove(key);
            s.strings.Remove(key);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class QualitySettings
    {
        static readonly string[] levelNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static readonly float[] levelLodBias = { 0.3f, 0.4f, 0.7f, 1f, 1.5f, 2f };
        const int DefaultLevel = 2;

        static int level = DefaultLevel;

        static QualitySettings()
        {
            Engine.Resetting += () => SetQualityLevel(DefaultLevel);
        }

        public static string[] names => (string[])levelNames.Clone();

        public static float lodBias { get; set; } = levelLodBias[DefaultLevel];

        public static int GetQualityLevel() => level;

        /// <summary>
        /// applyExpensiveChanges is ignored, and the names and lodBias values come from the fixed
        /// tables above, not from project settings as in Unity.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, levelNames.Length - 1);
            lodBias = levelLodBias[level];
        }

        public static void IncreaseLevel(bool applyExpensiveChanges = false)
        {
            SetQualityLevel(level + 1, applyExpensiveChanges);
        }

        public static void DecreaseLevel(bool applyExpensiveChanges = false)
        {
            SetQualityLevel(level - 1, applyExpensiveChanges);
        }
    }

    public static class RenderSettings
    {
        static readonly Color defaultFogColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        static RenderSettings()
        {
            Engine.Resetting += () => fogColor = defaultFogColor;
        }

        public static Color fogColor { get; set; } = defaultFogColor;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Header, Space and Range drop their constructor arguments, whereas Unity's keep them in the
    /// public fields header, height, min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
