// Stand-in for Unity: PlayerPrefs (ints kept in a key=value text file that later runs read), Screen.fullScreen
// and QualitySettings. Not Unity's code.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ?? Load();

        internal static Dictionary<string, int> Load()
        {
            values = new Dictionary<string, int>();
            if (!File.Exists(Host.prefsPath)) return values;
            foreach (var line in File.ReadAllLines(Host.prefsPath))
            {
                int eq = line.LastIndexOf('=');
                if (eq > 0 && int.TryParse(line.Substring(eq + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                    values[line.Substring(0, eq)] = v;
            }
            return values;
        }

        static void Write()
        {
            var dir = Path.GetDirectoryName(Host.prefsPath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllLines(Host.prefsPath, Values.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Each SetInt rewrites the whole prefs file at once in this stub, while Unity keeps
        /// changes in memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Write(); }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Write(); }
        public static void Save() => Write();
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; } = true;
    }

    public static class QualitySettings
    {
        static readonly string[] levels = { "Low", "Medium", "High" };
        static int current = levels.Length - 1;

        public static string[] names => (string[])levels.Clone();
        public static int GetQualityLevel() => current;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) =>
            current = Mathf.Clamp(index, 0, levels.Length - 1);
    }

    public static partial class Host
    {
        internal static string prefsPath = Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.prefs");

        /// <summary>The PlayerPrefs file; setting it reloads the prefs from that file.</summary>
        public static string PrefsPath
        {
            get => prefsPath;
            set { prefsPath = value; PlayerPrefs.Load(); }
        }
    }
}
