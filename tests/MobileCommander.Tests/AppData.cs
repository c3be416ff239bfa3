namespace MobileCommander.Tests;

// A fresh, empty app-data folder for the app's files (SQLite, preferences)
public static class AppData
{
    public static string Fresh()
    {
        // Each call gets its own folder named by a new Guid, so one test's files never reach
        // another test. The "N" format gives 32 hex digits with no hyphens.
        string directory = Path.Combine(Path.GetTempPath(), "MobileCommander.Tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(directory);
        // This setting is process-wide, so the latest call wins.
        Environment.SetEnvironmentVariable("MOBILECOMMANDER_APP_DATA", directory);
        return directory;
    }
}
