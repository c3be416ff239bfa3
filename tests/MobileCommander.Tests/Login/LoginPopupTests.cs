/*
 * Pushes a login popup onto the shared MopupService stack and checks three things: the popup keeps
 * the view model it was given, the back key removes it, and a tap outside it removes it. It also
 * checks that SafeCloseModal for the login type leaves a popup of another type on top.
 */
using Mopups.Pages;
using Mopups.PreBaked.PopupPages.Login;
using Mopups.Services;

namespace MobileCommander.Tests.Login;

public class LoginPopupTests
{
    /// <summary>
    /// Setting the button texts lets the tests check that GetViewModel returns the model that was
    /// passed to SetViewModel.
    /// </summary>
    private static async Task<LoginPopupPage> PushLoginPopup()
    {
        var popup = new LoginPopupPage();
        popup.SetViewModel(new LoginViewModel { LeftButtonText = "Sign up", RightButtonText = "Log in" });
        await MopupService.Instance.PushAsync(popup);
        return popup;
    }

    [Fact]
    public async Task Login_popup_holds_its_view_model_and_closes_on_back_key_and_background_tap()
    {
        var popup = await PushLoginPopup();
        Assert.Equal("Log in", popup.GetViewModel().RightButtonText);
        // [^1] is the last entry of the stack, which is the topmost popup.
        Assert.Same(popup, MopupService.Instance.PopupStack[^1]);

        popup.SendBackButtonPressed();
        Assert.DoesNotContain(popup, MopupService.Instance.PopupStack);

        // A new popup is pushed because the back key removed the first one.
        popup = await PushLoginPopup();
        popup.SendBackgroundClick();
        Assert.DoesNotContain(popup, MopupService.Instance.PopupStack);
    }

    [Fact]
    public async Task SafeCloseModal_leaves_a_popup_of_another_type()
    {
        var popup = await PushLoginPopup();
        var other = new PopupPage();
        await MopupService.Instance.PushAsync(other);

        // The plain PopupPage was pushed last, so it must still be the topmost popup afterwards.
        await popup.GetViewModel().SafeCloseModal<LoginPopupPage>();

        Assert.Same(other, MopupService.Instance.PopupStack[^1]);
        await MopupService.Instance.PopAsync();
        await MopupService.Instance.PopAsync();
    }
}
