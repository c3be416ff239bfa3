/*
 * Holds the login popup's bindable state. The CommunityToolkit.Mvvm source generator turns each
 * [ObservableProperty] field into a public property named without the underscore and with a
 * capital first letter (_username gives Username), and that property raises PropertyChanged when
 * its value changes. Colours, the picture and the two commands start as null, and the texts start
 * as empty strings, so anything the caller does not set stays blank. SafeCloseModal lets a command
 * close its own popup without popping a different popup that lies on top of it.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Pages;
using Mopups.Services;

namespace Mopups.PreBaked.PopupPages.Login
{
    /// <summary>
    /// What LoginPopupPage binds. The popup's caller sets the commands of its two buttons.
    /// </summary>
    public partial class LoginViewModel : ObservableObject
    {
        [ObservableProperty]
        private Color? _mainPopupColour;

        [ObservableProperty]
        private double _widthRequest;

        [ObservableProperty]
        private double _heightRequest;

        [ObservableProperty]
        private ImageSource? _pictureSource;

        [ObservableProperty]
        private string _username = "";

        [ObservableProperty]
        private string _password = "";

        [ObservableProperty]
        private string _usernamePlaceholder = "";

        [ObservableProperty]
        private Color? _usernamePlaceholderColour;

        [ObservableProperty]
        private Color? _usernameTextColour;

        [ObservableProperty]
        private Color? _usernameBackgroundColour;

        [ObservableProperty]
        private string _passwordPlaceholder = "";

        [ObservableProperty]
        private Color? _passwordPlaceholderColour;

        [ObservableProperty]
        private Color? _passwordTextColour;

        [ObservableProperty]
        private Color? _passwordBackgroundColour;

        [ObservableProperty]
        private Color? _leftButtonColour;

        [ObservableProperty]
        private Color? _leftButtonTextColour;

        [ObservableProperty]
        private string _leftButtonText = "";

        [ObservableProperty]
        private ICommand? _leftButtonCommand;

        [ObservableProperty]
        private Color? _rightButtonColour;

        [ObservableProperty]
        private Color? _rightButtonTextColour;

        [ObservableProperty]
        private string _rightButtonText = "";

        [ObservableProperty]
        private ICommand? _rightButtonCommand;

        /// <summary>
        /// Pops the top popup when it is a TPopupType, and leaves the popup stack alone otherwise.
        /// </summary>
        public Task SafeCloseModal<TPopupType>() where TPopupType : PopupPage
        {
            // LastOrDefault gives null when no popup is shown, and null fails the type test, so an
            // empty stack is left alone rather than PopAsync being called on it.
            if (MopupService.Instance.PopupStack.LastOrDefault() is TPopupType)
                return MopupService.Instance.PopAsync();

            // A completed task lets callers await the method the same way in both cases.
            return Task.CompletedTask;
        }
    }
}
