/*
 * Exposes one read-write flag for whether notifications are enabled.
 */
namespace MobileCommander.Services.Settings
{
    public interface ISettingsService
    {
        bool AreNotificationsEnabled { get; set; }
    }
}
