/*
 * Stores the notifications flag in Preferences under a fixed key, reading storage afresh on every
 * get.
 */
using Microsoft.Maui.Storage;

namespace MobileCommander.Services.Settings
{
    public class SettingsService : ISettingsService
    {
        private const string NotificationsEnabled = "notifications_enabled";
        /// <summary>
        /// Never assigned, so it stays false, which the getter returns while nothing is stored.
        /// </summary>
        private readonly bool NotificationsEnabledDefault;

        public bool AreNotificationsEnabled
        {
            get => Preferences.Get(NotificationsEnabled, NotificationsEnabledDefault);
            set => Preferences.Set(NotificationsEnabled, value);
        }
    }
}
