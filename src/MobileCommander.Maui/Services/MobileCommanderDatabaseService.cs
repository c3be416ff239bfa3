using MobileCommander.Maui.Database;

namespace MobileCommander.Maui.Services;

/// <summary>
/// Holds the app's one MobileCommanderDatabase, which MauiProgram also hands to the pages.
/// </summary>
public static class MobileCommanderDatabaseService
{
    /// <summary>
    /// A static field, so it is created once, when the class is first used.
    /// </summary>
    public static MobileCommanderDatabase Instance = new();
}
