// Stand-in for Mopups, a plain one: a popup page is a page that the phone's back key or a tap on its background
// reaches (SendBackButtonPressed, SendBackgroundClick); MopupService keeps the stack of popups shown.
using Microsoft.Maui.Controls;
using Mopups.Pages;

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        // A tap on the page's background
        public void SendBackgroundClick()
        {
            OnBackgroundClicked();
        }

        protected virtual bool OnBackgroundClicked()
        {
            return false;
        }
    }
}

namespace Mopups.Services
{
    public class MopupService
    {
        private readonly List<PopupPage> _popupStack = [];

        public static MopupService Instance { get; } = new();

        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            _popupStack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page = _popupStack[^1];
            _popupStack.RemoveAt(_popupStack.Count - 1);
            page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}

namespace Mopups.Animations
{
    public class ScaleAnimation { }
}
