// The login popup library in use: push a LoginPopupPage holding a LoginViewModel, show what it binds,
// then press the phone's back key, which closes it.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.PreBaked.PopupPages.Login;
using Mopups.Services;

var popup = new LoginPopupPage();
// The right button's command reads the view model through popup only when it runs, so it prints
// whatever Username holds at that moment rather than its value now.
popup.SetViewModel(new LoginViewModel
{
    MainPopupColour = Colors.DarkSlateGray,
    PictureSource = "dorsalix_logo.png",
    UsernamePlaceholder = "Email",
    PasswordPlaceholder = "Password",
    LeftButtonText = "Sign up",
    RightButtonText = "Log in",
    LeftButtonCommand = new Command(() => Console.WriteLine("Sign up pressed")),
    RightButtonCommand = new Command(() => Console.WriteLine($"Log in as {popup.GetViewModel().Username}")),
});
await MopupService.Instance.PushAsync(popup);

LoginViewModel viewModel = popup.GetViewModel();
// With no colour set, ?. makes the hex part print empty instead of throwing.
Console.WriteLine($"Popup: {viewModel.PictureSource}, colour {viewModel.MainPopupColour?.ToHex()}");
Console.WriteLine($"Fields: [{viewModel.UsernamePlaceholder}] [{viewModel.PasswordPlaceholder}]");
Console.WriteLine($"Buttons: [{viewModel.LeftButtonText}] [{viewModel.RightButtonText}]");
viewModel.Username = "parent@example.com";
viewModel.RightButtonCommand!.Execute(null);
// Taken after the push so it can be set against the count printed after the back key.
Console.WriteLine($"Popups shown: {MopupService.Instance.PopupStack.Count}");

popup.SendBackButtonPressed();
Console.WriteLine($"Back pressed; popups shown: {MopupService.Instance.PopupStack.Count}");
