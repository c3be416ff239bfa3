/*
 * Defines asynchronous permission requests and showing a titled notification message.
 */
using System.Threading.Tasks;

namespace MobileCommander.Services
{
    public interface INotificationService
    {
        Task<bool> RequestPermissionAsync();

        void ShowNotification(string title, string message);
    }
}
