using SQLite;

namespace MobileCommander.Maui.Database;

public static class Constants
{
    public const string DatabaseFilename = "MobileCommanderSQLite.db3";

    public const SQLiteOpenFlags Flags =
        // open the database in read/write mode
        SQLiteOpenFlags.ReadWrite |
        // create the database if it doesn't exist
        SQLiteOpenFlags.Create |
        // enable multi-threaded database access
        SQLiteOpenFlags.SharedCache;

    /// <summary>
    /// This is rebuilt on every read and points into the app's own data directory.
    /// </summary>
    public static string DatabasePath =>
        Path.Combine(FileSystem.AppDataDirectory, DatabaseFilename);
}
