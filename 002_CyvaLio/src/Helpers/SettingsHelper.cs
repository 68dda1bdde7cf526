using System;
using System.Collections.Generic;
using System.IO;
using CyvaLio.Styles;
using Newtonsoft.Json;

namespace CyvaLio.Helpers
{
    /// <summary>
    /// The user's settings, kept as JSON in the app's local data folder, so they outlive the
    /// process.
    /// </summary>
    public class SettingsHelper
    {
        static readonly object _lock = new object();

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create), "settings.json");

        /// <summary>
        /// The stored value of a key, or fallback when there is none.
        /// </summary>
        internal static T Read<T>(string key, T fallback)
        {
            lock (_lock)
            {
                return Load().TryGetValue(key, out var value) ? JsonConvert.DeserializeObject<T>(value) : fallback;
            }
        }

        internal static void Write(string key, object value)
        {
            lock (_lock)
            {
                var values = Load();
                values[key] = JsonConvert.SerializeObject(value);
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }

        static Dictionary<string, string> Load() =>
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        /// <summary>
        /// From -2 to 2; 0 when never set.
        /// </summary>
        public double GetFontSizeLevel() => Read("FontSizeLevel", 0d);

        /// <summary>
        /// Applies the level to the Fonts sizes, and keeps it unless save is false.
        /// </summary>
        public void SetFontSizeLevel(double level, bool save = true)
        {
            Fonts.SetFontSizeLevel(level);
            if (save)
            {
                Write("FontSizeLevel", level);
            }
        }

        /// <summary>
        /// "LightT" or "DarkT" as stored; "LightT" when never set.
        /// </summary>
        public string GetCurrentTheme() => Read("Theme", "LightT");

        /// <summary>
        /// Keeps the theme; applyColors also switches the palette to it.
        /// </summary>
        public void SetCurrentTheme(string theme, bool applyColors)
        {
            Write("Theme", theme);
            if (applyColors)
            {
                if (theme == "DarkT") Colors.DarkT(); else Colors.LightT();
            }
        }

        public bool IsAutomaticDarkModeEnabled() => Read("AutomaticDarkMode", false);

        public void SetAutomaticDarkMode(bool enable) => Write("AutomaticDarkMode", enable);

        /// <summary>
        /// The automatic dark mode runs from 19:00 to 07:00.
        /// </summary>
        public TimeSpan DarkModeTimeStart => TimeSpan.FromHours(19);

        public TimeSpan DarkModeTimeEnd => TimeSpan.FromHours(7);

        public string GetSavedUser() => Read<string>("SavedUser", null);

        public void SaveUser(string username) => Write("SavedUser", username);
    }
}
