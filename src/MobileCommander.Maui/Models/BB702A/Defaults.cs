/*
 * Shared constants for the BB702A pages: power and music-option colors as hex strings, the default
 * sleep swing speed and timer, delay lengths in milliseconds, and connection status texts.
 */
namespace MobileCommander.Maui.Models.BB702A;

public static class Defaults
{
    /// <summary>
    /// Dark and light mode share the same value for each power color.
    /// </summary>
    public const string ColorPowerOffDarkMode = "#DE231D";
    public const string ColorPowerOffLightMode = "#DE231D";
    public const string ColorPowerOnDarkMode = "#34EB4F";
    public const string ColorPowerOnLightMode = "#34EB4F";
    public const string DefaultSelectedMusicOptionColor = "#1D8ADE";
    public const string DefaultNotSelectedMusicOptionColor = "#5d5c5b";
    public const int DefaultSleepSwingSpeed = 2;
    public const int DefaultSleepTimer = 15;
    /// <summary>
    /// The delays are in milliseconds, so SleepFiveSeconds is 5000 and SleepTenthOfASecond is 100.
    /// </summary>
    public const int SleepFiveSeconds = 5000;
    public const int SleepOneSecond = 1000;
    public const int SleepTenthOfASecond = 100;
    public const int SleepThreeSeconds = 3000;
    public const int SleepTwoSeconds = 2000;
    public const string TextDefaultProductName = "Unknown";
    public const string TextStatusConnect = "Connect";
    public const string TextStatusConnected = "Connected";
    public const string TextStatusConnecting = "Connecting...";
    /// <summary>
    /// The disconnected status shows the same text as TextStatusConnect, so the button offers to
    /// connect again.
    /// </summary>
    public const string TextStatusDisconnected = "Connect";
    public const string TextStatusDisconnecting = "Disconnecting...";
    public const string TextStatusReconnecting = "Reconnecting...";
    public const string TextStatusRescan = "Rescan";
    public const string TextStatusScanning = "Scanning ...";
}
