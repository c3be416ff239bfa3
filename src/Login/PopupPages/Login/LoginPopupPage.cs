/*
 * A popup page that keeps its view model in BindingContext, reached through the ViewModel property
 * and the get and set methods; closing it by the back button or a background tap first asks the
 * view model to close this page type, then returns the base popup result.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Primitives;
using Mopups.PreBaked.Interfaces;
using Microsoft.Maui.Graphics.Text;
using Mopups.Animations;

namespace Mopups.PreBaked.PopupPages.Login
{
    public partial class LoginPopupPage : global::Mopups.Pages.PopupPage,
    Mopups.PreBaked.Interfaces.IGenericViewModel<Mopups.PreBaked.PopupPages.Login.LoginViewModel>
    {
        public Mopups.PreBaked.PopupPages.Login.LoginViewModel ViewModel
        {
            // The as cast yields null when BindingContext is unset or holds another type.
            get { return BindingContext as Mopups.PreBaked.PopupPages.Login.LoginViewModel; }
            set { BindingContext = value; }
        }
        /// <summary>
        /// Initializes a new instance of the LoginPopupPage class.
        /// </summary>
        public LoginPopupPage()
        {
            // Builds the controls declared in the page's XAML.
            this.InitializeComponent();
        }

        public Mopups.PreBaked.PopupPages.Login.LoginViewModel GetViewModel()
        {
            return this.ViewModel;
        }

        public void SetViewModel(Mopups.PreBaked.PopupPages.Login.LoginViewModel viewModel)
        {
            this.ViewModel = viewModel;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // The view model's close request runs before the base handler decides whether the
            // press is handled.
            this.ViewModel.SafeCloseModal<LoginPopupPage>();

            return base.OnBackButtonPressed();
        }

        protected override bool OnBackgroundClicked()
        {
            // Mirrors the back button path, so both dismissal routes go through the view model.
            this.ViewModel.SafeCloseModal<LoginPopupPage>();

            return base.OnBackgroundClicked();
        }

    }
}
