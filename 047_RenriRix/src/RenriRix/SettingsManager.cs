/*
 * Keeps the user's settings as one JSON object in settings.json under the MCC temp path. Each
 * setting's value is itself stored as a JSON string, keyed by the enum name. Every read parses the
 * whole file, and every write reads, changes one key and rewrites the whole file. One static lock
 * serializes both within the process. The Try and OrDefault methods turn exceptions into a logged
 * warning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using RenriRix.Enums;
using RenriRix.Handlers;

namespace RenriRix
{
    /// <summary>
    /// The user's controller settings, kept as JSON in settings.json of the temp folder.
    /// </summary>
    public static class SettingsManager
    {
        /// <summary>
        /// The lock keeps a read-modify-write in SetSetting from interleaving with another call in
        /// the same process.
        /// </summary>
        private static readonly object settingsLock = new object();

        /// <summary>
        /// The path is recomputed on each access from ConfigManager.
        /// </summary>
        private static string FilePath => Path.Combine(ConfigManager.Path.MCCTempPath, "settings.json");

        private static Dictionary<string, string> Read()
        {
            // A missing file, or a file that holds the JSON literal null, gives an empty
            // dictionary.
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public static T GetSettingOrDefault<T>(Setting setting, T defaultValue)
        {
            try
            {
                // Values are double-encoded. SetSetting(s, 5) stores "5", and a string "abc"
                // stores "\"abc\"", so the stored text is deserialized again as T.
                lock (settingsLock)
                    return Read().TryGetValue(setting.ToString(), out var json) ? JsonConvert.DeserializeObject<T>(json) : defaultValue;
            }
            catch (Exception ex)
            {
                // Unreadable files, bad JSON and type mismatches all end here and yield
                // defaultValue.
                ErrorHandler.LogError($"Reading setting {setting} failed. {ex.Message}", ErrorLevel.WARNING);
                return defaultValue;
            }
        }

        /// <summary>The stored value as text; false when the setting is not stored.</summary>
        public static bool TryGetSetting(Setting setting, out string value)
        {
            value = GetSettingOrDefault<string>(setting, null);
            return value != null;
        }

        public static void SetSetting<T>(Setting setting, T value)
        {
            lock (settingsLock)
            {
                var settings = Read();
                // The JSON of value replaces any earlier entry for the same setting.
                settings[setting.ToString()] = JsonConvert.SerializeObject(value);
                // The temp folder may not exist yet; CreateDirectory does nothing when it does.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(settings, Formatting.Indented));
            }
        }

        public static bool TrySetSetting<T>(Setting setting, T value)
        {
            try
            {
                // Any exception from reading, serializing or writing becomes a logged warning and
                // false.
                SetSetting(setting, value);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError($"Saving setting {setting} failed. {ex.Message}", ErrorLevel.WARNING);
                return false;
            }
        }
    }
}
