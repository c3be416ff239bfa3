/*
 * Builds the Shell and then registers named routes, each mapping a path string to a page type that
 * Shell creates when that route is navigated to. Route segments mirror the settings and product
 * menus, so deeper pages extend their parent's path. Registration happens once, in the
 * constructor, after the XAML is loaded. Two separate page types share the name ProductPage, which
 * is why the product routes qualify their types.
 */
using MobileCommander.Maui.BB702A;
using MobileCommander.Maui.Views.DMT4760B;

namespace MobileCommander.Maui;

public partial class AppShell : Shell
{
	public AppShell()
	{
		InitializeComponent();

		RegisterRoutes();
	}

	void RegisterRoutes()
	{
		// Each path is unique; the same string must be used when navigating to reach that page.
		Routing.RegisterRoute("Main/AppSettings", typeof(AppSettingsPage));
		Routing.RegisterRoute("Main/AppSettings/AccountLogin", typeof(AccountLoginPage));
		Routing.RegisterRoute("Main/AppSettings/AccountLogin/AccountSignUp", typeof(AccountSignUpPage));
        Routing.RegisterRoute("Main/AppSettings/Appearance", typeof(AppearancePage));
        Routing.RegisterRoute("Main/AppSettings/Debug", typeof(DebugPage));
		Routing.RegisterRoute("Main/AppSettings/EmailSupport", typeof(EmailSupportPage));
		Routing.RegisterRoute("Main/AppSettings/ErrorPage", typeof(ErrorPage));
		Routing.RegisterRoute("Main/AppSettings/Notifications", typeof(NotificationsPage));
		Routing.RegisterRoute("Main/AppSettings/ProductRegistration", typeof(ProductRegistrationPage));
		Routing.RegisterRoute("Main/AppSettings/Support", typeof(SupportPage));

		Routing.RegisterRoute("Main/RemoveProduct", typeof(RemoveProductPage));

		Routing.RegisterRoute("Main/SelectProduct", typeof(SelectProductPage));
		Routing.RegisterRoute("Main/SelectProduct/SelectProductModel", typeof(SelectProductModelPage));
        Routing.RegisterRoute("Main/SelectProduct/SelectProductModel/EditProduct", typeof(Views.EditProductPage));

        // These types come from the BB702A namespace. The DMT4760B routes below resolve to
        // Views.DMT4760B types, keeping the two ProductPage types apart.
        Routing.RegisterRoute("Main/BB702A/ProductPage", typeof(MobileCommander.Maui.BB702A.ProductPage));
        Routing.RegisterRoute("Main/BB702A/MusicPage", typeof(MobileCommander.Maui.BB702A.MusicPage));

        Routing.RegisterRoute("Main/DMT4760B/ProductPage", typeof(Views.DMT4760B.ProductPage));
        Routing.RegisterRoute("Main/DMT4760B/CalendarPage", typeof(Views.DMT4760B.CalendarPage));
        Routing.RegisterRoute("Main/DMT4760B/ChartPage", typeof(Views.DMT4760B.ChartPage));
        Routing.RegisterRoute("Main/DMT4760B/CycleSetupPage", typeof(Views.DMT4760B.CycleSetupPage));
        Routing.RegisterRoute("Main/DMT4760B/AddCalendarEventPage", typeof(Views.DMT4760B.AddCalendarEventPage));
    }
}
