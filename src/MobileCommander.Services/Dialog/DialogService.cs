/*
 * Shows an alert through the current application's main page, passing the title ahead of the
 * message to DisplayAlert.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace MobileCommander.Services.Dialog
{
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel) =>
            Application.Current.MainPage.DisplayAlert(title, message, buttonLabel);
    }
}
