/*
 * Defines an awaitable alert taking the message, title and button label.
 */
using System.Threading.Tasks;

namespace MobileCommander.Services.Dialog
{
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);
    }
}
