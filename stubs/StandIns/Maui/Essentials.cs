// Stand-in for MAUI Essentials on the phone, a plain one. The app's data folder is $MOBILECOMMANDER_APP_DATA (else a
// folder under the user's local data); Preferences are a JSON file in it. MainThread runs the action at once.
// Launcher writes what it opens to the console and keeps it in Launcher.Opened for tests. The device is an
// Android phone, and every permission is granted unless a test sets Permissions.Granted to false.
using System.Text.Json;

namespace Microsoft.Maui.Storage
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                string directory = Environment.GetEnvironmentVariable("MOBILECOMMANDER_APP_DATA")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MobileCommander");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }
    }

    public static class Preferences
    {
        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        private static Dictionary<string, JsonElement> Load()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? []
                : [];
        }

        public static T Get<T>(string key, T defaultValue)
        {
            return Load().TryGetValue(key, out JsonElement value) ? value.Deserialize<T>()! : defaultValue;
        }

        /// <summary>
        /// Takes any JSON-serializable T; MAUI Preferences throw for types outside a fixed simple
        /// set.
        /// </summary>
        public static void Set<T>(string key, T value)
        {
            Dictionary<string, JsonElement> preferences = Load();
            preferences[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(preferences));
        }
    }
}
