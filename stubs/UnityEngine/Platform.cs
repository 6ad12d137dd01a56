// Stand-in for the Unity engine (UnityEngine): what the game reads from the device and keeps on it
// (Application, SystemInfo, PlayerPrefs). Written from how the game calls them; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only five of Unity's languages exist in this stub, so a locale for any other language, such
    /// as French, gives Unknown here rather than its own value as in Unity.
    /// </summary>
    public enum SystemLanguage
    {
        ChineseSimplified,
        ChineseTraditional,
        English,
        Italian,
        Unknown
    }

    public static class Application
    {
        /// <summary>
        /// Setting that points persistentDataPath at another folder.
        /// </summary>
        public const string PERSISTENT_DATA_PATH_VARIABLE = "PERSISTENT_DATA_PATH";

        /// <summary>
        /// Both names can be set in this stub, whereas in Unity they are read-only and come from
        /// the player settings.
        /// </summary>
        public static string companyName { get; set; } = "DefaultCompany";
        public static string productName { get; set; } = "Game";

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PERSISTENT_DATA_PATH_VARIABLE);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", companyName, productName);
                }
                return path;
            }
        }

        /// <summary>
        /// From the machine's locale, the first of LC_ALL, LC_MESSAGES and LANG that is set.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string locale = firstSet("LC_ALL", "LC_MESSAGES", "LANG");
                if (locale.StartsWith("zh_CN")) return SystemLanguage.ChineseSimplified;
                if (locale.StartsWith("zh_TW")) return SystemLanguage.ChineseTraditional;
                if (locale.StartsWith("it")) return SystemLanguage.Italian;
                if (locale.StartsWith("en")) return SystemLanguage.English;
                return SystemLanguage.Unknown;
            }
        }

        private static string firstSet(params string[] names)
        {
            foreach (string name in names)
            {
                string value = Environment.GetEnvironmentVariable(name);
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            return string.Empty;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Setting that points at another folder of power supplies than the machine's.
        /// </summary>
        public const string POWER_SUPPLY_PATH_VARIABLE = "POWER_SUPPLY_PATH";

        /// <summary>
        /// The machine's battery from 0 to 1, or -1 where it has none, as Unity reports.
        /// </summary>
        public static float batteryLevel
        {
            get
            {
                string powerSupplies = Environment.GetEnvironmentVariable(POWER_SUPPLY_PATH_VARIABLE) ?? "/sys/class/power_supply";
                if (Directory.Exists(powerSupplies))
                {
                    foreach (string supply in Directory.GetDirectories(powerSupplies, "BAT*"))
                    {
                        string capacity = Path.Combine(supply, "capacity");
                        int percent;
                        if (File.Exists(capacity) && int.TryParse(File.ReadAllText(capacity).Trim(), out percent))
                        {
                            return percent / 100f;
                        }
                    }
                }
                return -1;
            }
        }

        public static string deviceModel
        {
            get
            {
                const string productName = "/sys/class/dmi/id/product_name";
                try
                {
                    if (File.Exists(productName))
                    {
                        string model = File.ReadAllText(productName).Trim();
                        if (model.Length > 0)
                        {
                            return model;
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                return Environment.MachineName;
            }
        }
    }

    /// <summary>
    /// Strings kept in a file under Application.persistentDataPath; Save writes it, as Unity does on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> m_values;
        private static string m_loadedFrom;

        private static string filePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, string> values
        {
            get
            {
                string path = filePath;
                if (m_values == null || m_loadedFrom != path)
                {
                    m_loadedFrom = path;
                    m_values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return m_values;
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) { values[key] = value; }

        public static void DeleteKey(string key) { values.Remove(key); }

        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            Dictionary<string, string> current = values;
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, JsonSerializer.Serialize(current));
        }
    }
}
